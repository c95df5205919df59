// Stand-in for the city's import web service (ws_importarnfe_abrasf.php), which can't be had here.
// It takes the plug-in's multipart upload (login, senha, arquivo), checks the credentials and the
// ABRASF batch, gives each RPS the next NFS-e number of its provider and answers in JSON text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;

namespace prefeitura
{
    /// <summary>
    /// Iniciar starts the HttpListener and one background thread that answers requests one at a
    /// time: a request to Caminho has its multipart form read by LerFormulario and passed to
    /// Importar, and any other path gets an error JSON. Importar checks login and senha, keeps
    /// arquivo in UltimoArquivo, reads LoteRps in the ABRASF namespace and, under a lock on
    /// ultimaNfse, reserves a run of numbers for each provider CPF or CNPJ. The thread returns once
    /// GetContext throws, as after Dispose closes the listener.
    /// </summary>
    public class ServicoImportacao : IDisposable
    {
        public const string Caminho = "/webservice/ws_importarnfe_abrasf.php";
        const string Abrasf = "http://www.abrasf.org.br/nfse.xsd";

        readonly HttpListener ouvinte = new HttpListener();
        readonly string login;
        readonly string senha;
        readonly Dictionary<string, long> ultimaNfse = new Dictionary<string, long>();

        /// <summary>
        /// The arquivo field of the last upload that passed the credentials.
        /// </summary>
        public string UltimoArquivo { get; private set; }

        public ServicoImportacao(int porta, string login, string senha)
        {
            this.login = login;
            this.senha = senha;
            Url = "http://localhost:" + porta + Caminho;
            ouvinte.Prefixes.Add("http://localhost:" + porta + "/webservice/");
        }

        public string Url { get; }

        public void Iniciar()
        {
            ouvinte.Start();
            new Thread(Ouvir) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            ouvinte.Close();
        }

        void Ouvir()
        {
            while (true)
            {
                HttpListenerContext contexto;
                try
                {
                    contexto = ouvinte.GetContext();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException)
                {
                    return;
                }
                string json = contexto.Request.Url.AbsolutePath == Caminho ? Importar(LerFormulario(contexto.Request)) : Erro("Pagina nao encontrada");
                byte[] corpo = Encoding.UTF8.GetBytes(json);
                contexto.Response.ContentType = "application/json; charset=utf-8";
                contexto.Response.OutputStream.Write(corpo, 0, corpo.Length);
                contexto.Response.Close();
            }
        }

        string Importar(Dictionary<string, string> campos)
        {
            campos.TryGetValue("login", out string loginRecebido);
            campos.TryGetValue("senha", out string senhaRecebida);
            if (loginRecebido != login || senhaRecebida != senha)
                return Erro("Login ou senha invalidos");
            campos.TryGetValue("arquivo", out string arquivo);
            UltimoArquivo = arquivo;

            var documento = new XmlDocument();
            var ns = new XmlNamespaceManager(documento.NameTable);
            ns.AddNamespace("n", Abrasf);
            XmlNode lote = null;
            try
            {
                documento.LoadXml(arquivo ?? "");
                lote = documento.SelectSingleNode("/n:EnviarLoteRpsEnvio/n:LoteRps", ns);
            }
            catch (XmlException)
            {
            }
            XmlNode prestador = lote?.SelectSingleNode("n:CpfCnpj/n:Cnpj | n:CpfCnpj/n:Cpf", ns);
            XmlNodeList listaRps = lote?.SelectNodes("n:ListaRps/n:Rps", ns);
            if (prestador == null || listaRps.Count == 0 || !int.TryParse(lote.SelectSingleNode("n:QuantidadeRps", ns)?.InnerText, out int quantidade))
                return Erro("Arquivo nao e um EnviarLoteRpsEnvio ABRASF");
            if (quantidade != listaRps.Count)
                return Erro("QuantidadeRps " + quantidade + " difere das " + listaRps.Count + " Rps da ListaRps");

            long primeira;
            lock (ultimaNfse)
            {
                ultimaNfse.TryGetValue(prestador.InnerText, out long ultima);
                primeira = ultima + 1;
                ultimaNfse[prestador.InnerText] = ultima + listaRps.Count;
            }
            string rps = listaRps[0].SelectSingleNode("n:InfDeclaracaoPrestacaoServico/n:Rps/n:IdentificacaoRps/n:Numero", ns)?.InnerText ?? "";
            return "{\"status\":\"processado\",\"dados\":{\"nfse\":{\"numero\":" + primeira + ",\"rps\":\"" + Texto(rps) +
                "\"},\"quantidade\":" + listaRps.Count + "}}";
        }

        static string Erro(string mensagem)
        {
            return "{\"status\":\"erro\",\"dados\":\"" + Texto(mensagem) + "\"}";
        }

        static string Texto(string valor)
        {
            return valor.Replace("\\", "\\\\").Replace("\"", "\\\"");
        }

        /// <summary>
        /// The fields of a multipart/form-data body by name; empty for any other body.
        /// </summary>
        static Dictionary<string, string> LerFormulario(HttpListenerRequest pedido)
        {
            var campos = new Dictionary<string, string>();
            Match limite = Regex.Match(pedido.ContentType ?? "", "^multipart/form-data;.*boundary=\"?([^\";]+)");
            if (!limite.Success)
                return campos;
            string corpo = new StreamReader(pedido.InputStream, Encoding.UTF8).ReadToEnd();
            foreach (string parte in corpo.Split(new[] { "--" + limite.Groups[1].Value }, StringSplitOptions.None))
            {
                int fimCabecalho = parte.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                Match nome = fimCabecalho < 0 ? Match.Empty : Regex.Match(parte.Substring(0, fimCabecalho), "name=\"([^\"]*)\"");
                if (!nome.Success)
                    continue;
                string valor = parte.Substring(fimCabecalho + 4);
                campos[nome.Groups[1].Value] = valor.EndsWith("\r\n") ? valor.Substring(0, valor.Length - 2) : valor;
            }
            return campos;
        }
    }
}
