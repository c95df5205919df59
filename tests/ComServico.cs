using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using plugins;
using prefeitura;
using Xunit;

namespace tests
{
    /// <summary>
    /// Environment.CurrentDirectory is shared by the whole process, so tests that change it at the
    /// same time would write into each other's folders.
    /// </summary>
    [CollectionDefinition("diretorio", DisableParallelization = true)]
    public class Diretorio
    {
    }

    /// <summary>
    /// Each test gets the city service stand-in on a free port and a fresh working directory.
    /// </summary>
    [Collection("diretorio")]
    public abstract class ComServico : IDisposable
    {
        protected readonly IPluginSolucao plugin = new plugin_saomigueldoscampos();
        protected readonly ServicoImportacao servico;
        readonly string anterior = Environment.CurrentDirectory;
        readonly string pasta = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        protected ComServico()
        {
            servico = new ServicoImportacao(PortaLivre(), "usuario", "senha");
            servico.Iniciar();
            Directory.CreateDirectory(pasta);
            Environment.CurrentDirectory = pasta;
        }

        protected static int PortaLivre()
        {
            var escuta = new TcpListener(IPAddress.Loopback, 0);
            escuta.Start();
            int porta = ((IPEndPoint)escuta.LocalEndpoint).Port;
            escuta.Stop();
            return porta;
        }

        protected string Enviar(nfsetipos.BeltaroEnviarLoteRpsEnvio envio, string url = null)
        {
            string resposta = "";
            plugin.BeltaroEnviarLoteRps(envio, url ?? servico.Url, null, ref resposta);
            return resposta;
        }

        /// <summary>
        /// A relative path resolves under the temporary working directory: lotes, then the CNPJ
        /// folder, then the file.
        /// </summary>
        protected static string Lote(string arquivo)
        {
            return Path.Combine("lotes", Pedidos.Cnpj, arquivo);
        }

        public void Dispose()
        {
            // The old directory is restored first, since Windows won't delete a directory that is
            // still the current one.
            servico.Dispose();
            Environment.CurrentDirectory = anterior;
            Directory.Delete(pasta, true);
        }
    }
}
