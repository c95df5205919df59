using nfse = nfse_saomigueldoscampos;
using plugins;
using Xunit;

namespace tests
{
    public class ConversaoTests
    {
        readonly plugin_saomigueldoscampos plugin = new plugin_saomigueldoscampos();

        [Fact]
        public void ConverteEnviarLoteRpsEnvio_copia_lote_de_dois_rps()
        {
            var lote = plugin.ConverteEnviarLoteRpsEnvio(Pedidos.Lote()).LoteRps;

            Assert.Equal(nfse.ItemChoiceType.Cnpj, lote.CpfCnpj.ItemElementName);
            Assert.Equal(Pedidos.Cnpj, lote.CpfCnpj.Item);
            Assert.Equal(2, lote.ListaRps.Length);
            var inf = lote.ListaRps[1].InfDeclaracaoPrestacaoServico;
            Assert.Equal("000046", inf.Rps.IdentificacaoRps.Numero);
            Assert.Equal(nfse.ItemChoiceType.Cpf, inf.Tomador.IdentificacaoTomador.CpfCnpj.ItemElementName);
            Assert.Equal(nfse.tsItemListaServico.Item0107, inf.Servico.ItemListaServico);
            Assert.Equal(nfse.tsUf.PR, inf.Tomador.Endereco.Uf);
        }

        [Fact]
        public void Versao_e_URLs_pela_interface()
        {
            IPluginSolucao solucao = new plugin_saomigueldoscampos();
            string versao = null, producao = null, homologacao = null;

            solucao.Versao(ref versao);
            solucao.RetornaURLs(ref producao, ref homologacao);

            Assert.Equal("2", versao);
            Assert.EndsWith("/webservice/ws_importarnfe_abrasf.php", producao);
            Assert.EndsWith("/webservice/ws_importarnfe_abrasf.php", homologacao);
            Assert.NotEqual(producao, homologacao);
        }
    }
}
