// Example host: does the host program's part and no more. It creates the plug-in as
// IPluginSolucao, loads the request file into the matching nfsetipos type, calls the operation with
// the url and the optional certificate file given, and prints resposta.
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;
using nfsetipos;
using plugins;

namespace example
{
    static class Program
    {
        /// <summary>
        /// Returns 0 after printing the plug-in's reply, or 1 from Uso when the arguments don't
        /// fit. For example "enviar lote.xml" reads lote.xml as BeltaroEnviarLoteRpsEnvio and calls
        /// the plug-in with a null url and a null certificate.
        /// </summary>
        static int Main(string[] args)
        {
            // versao and urls may stand alone, and every other operation needs a request file as
            // the second argument. An unknown operation that does have a second argument still
            // ends in Uso, through the default case.
            if (args.Length == 0 || (args.Length < 2 && args[0] != "versao" && args[0] != "urls"))
                return Uso();
            IPluginSolucao plugin = new plugin_saomigueldoscampos();
            string resposta = "";
            string url = args.Length > 2 ? args[2] : null;
            // The certificate is opened before the operation is chosen, so a fourth argument that
            // X509Certificate2 cannot read throws even for versao or urls.
            X509Certificate2 certificado = args.Length > 3 ? new X509Certificate2(args[3]) : null;
            switch (args[0])
            {
                case "versao":
                    plugin.Versao(ref resposta);
                    break;
                case "urls":
                    string producao = "", homologacao = "";
                    plugin.RetornaURLs(ref producao, ref homologacao);
                    // The production URL goes on the first line and the homologation URL on the
                    // second.
                    resposta = producao + Environment.NewLine + homologacao;
                    break;
                case "enviar":
                    plugin.BeltaroEnviarLoteRps(Ler<BeltaroEnviarLoteRpsEnvio>(args[1]), url, certificado, ref resposta);
                    break;
                case "sincrono":
                    // The synchronous send gets the fixed values 1 and 0 for the interface's
                    // tentativas and intervalo parameters.
                    plugin.BeltaroEnviarLoteRpsSincrono(Ler<BeltaroEnviarLoteRpsEnvio>(args[1]), url, certificado, 1, 0, ref resposta);
                    break;
                case "consultarlote":
                    plugin.BeltaroConsultarLoteRps(Ler<BeltaroConsultarLoteRpsEnvio>(args[1]), url, certificado, ref resposta);
                    break;
                case "consultarrps":
                    plugin.BeltaroConsultarNfseRps(Ler<BeltaroConsultarNfseRpsEnvio>(args[1]), url, certificado, ref resposta);
                    break;
                case "consultarnfse":
                    plugin.BeltaroConsultarNfse(Ler<BeltaroConsultarNfseEnvio>(args[1]), url, certificado, ref resposta);
                    break;
                case "cancelar":
                    plugin.BeltaroCancelarNfse(Ler<BeltaroCancelarNfseEnvio>(args[1]), url, certificado, ref resposta);
                    break;
                default:
                    return Uso();
            }
            // Prints whatever the plug-in left in resposta, which is an empty line if the plug-in
            // never touched it.
            Console.WriteLine(resposta);
            return 0;
        }

        /// <summary>
        /// Deserializes the whole file as T. The root element must be the one XmlSerializer expects
        /// for T, or Deserialize throws InvalidOperationException. The stream is closed either way.
        /// </summary>
        static T Ler<T>(string arquivo)
        {
            using (var leitor = File.OpenRead(arquivo))
                return (T)new XmlSerializer(typeof(T)).Deserialize(leitor);
        }

        /// <summary>
        /// Prints the usage to standard error and gives exit code 1.
        /// </summary>
        static int Uso()
        {
            Console.Error.WriteLine("uso: example.exe versao | urls | OPERACAO PEDIDO.xml [URL [CERTIFICADO.pfx|.cer]]");
            Console.Error.WriteLine("OPERACAO: enviar, sincrono, consultarlote, consultarrps, consultarnfse, cancelar");
            return 1;
        }
    }
}
