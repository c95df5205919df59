/*
 * Checks the plug-in's mapping between the host's nfsetipos types and the city schema types
 * aliased as nfse in both directions, plus its version and URL answers. The plug-in is called
 * directly, with no service or working directory, so the class doesn't derive from ComServico.
 * Requests come from Pedidos, and single fields are changed to reach each branch of the
 * conversion.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using nfse = nfse_saomigueldoscampos;
using plugins;
using Xunit;

namespace tests
{
    public class ConversaoTests
    {
        readonly plugin_saomigueldoscampos plugin = new plugin_saomigueldoscampos();

        /// <summary>
        /// Every test here that uses it builds a lot of a single RPS or reads its first RPS.
        /// </summary>
        static nfse.tcInfDeclaracaoPrestacaoServico Primeiro(nfse.EnviarLoteRpsEnvio envio)
        {
            return envio.LoteRps.ListaRps[0].InfDeclaracaoPrestacaoServico;
        }

        [Fact]
        public void ConverteEnviarLoteRpsEnvio_copia_lote_de_dois_rps()
        {
            // The default lot has two RPS, 000045 and 000046, for provider Pedidos.Cnpj.
            var lote = plugin.ConverteEnviarLoteRpsEnvio(Pedidos.Lote()).LoteRps;

            Assert.Equal(nfse.ItemChoiceType.Cnpj, lote.CpfCnpj.ItemElementName);
            Assert.Equal(Pedidos.Cnpj, lote.CpfCnpj.Item);
            Assert.Equal(2, lote.ListaRps.Length);
            // The second RPS is checked so that conversion is shown to cover every element of
            // ListaRps, not only the first.
            var inf = lote.ListaRps[1].InfDeclaracaoPrestacaoServico;
            // The number keeps its leading zeros; only protocol and file names drop them.
            Assert.Equal("000046", inf.Rps.IdentificacaoRps.Numero);
            Assert.Equal(nfse.ItemChoiceType.Cpf, inf.Tomador.IdentificacaoTomador.CpfCnpj.ItemElementName);
            // The host sends the code as "0107", which maps to the enum member Item0107.
            Assert.Equal(nfse.tsItemListaServico.Item0107, inf.Servico.ItemListaServico);
            // Pedidos fills Uf in lower case as "pr"; the converted value is the enum member PR.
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

        [Theory]
        [InlineData(1, true)]
        [InlineData(6, true)]
        [InlineData(7, true)]
        [InlineData(3, false)]
        public void MunicipioIncidencia_so_para_exigibilidade_1_6_e_7(sbyte exigibilidade, bool incluido)
        {
            // One RPS numbered 45, so the serialized text has a single service to look at.
            var pedido = Pedidos.Lote("senha", "45");
            pedido.EnviarLoteRpsEnvio.LoteRps.ListaRps[0].InfDeclaracaoPrestacaoServico.Servico.ExigibilidadeISS = exigibilidade;
            var xml = new StringWriter();

            // The check is done on serialized XML because the element must be left out, not just
            // empty, for the other values.
            new XmlSerializer(typeof(nfse.EnviarLoteRpsEnvio)).Serialize(xml, plugin.ConverteEnviarLoteRpsEnvio(pedido));

            // 4119608 is the service's CodigoMunicipio from Pedidos, copied to MunicipioIncidencia
            // only for exigibility 1, 6 or 7.
            Assert.Equal(incluido, xml.ToString().Contains("<MunicipioIncidencia>4119608</MunicipioIncidencia>"));
        }

        [Fact]
        public void CodigoPais_vazio_vira_1058()
        {
            var pedido = Pedidos.Lote();
            // An empty country code on the service is replaced by 1058, the same value Pedidos
            // sets by default.
            pedido.EnviarLoteRpsEnvio.LoteRps.ListaRps[0].InfDeclaracaoPrestacaoServico.Servico.CodigoPais = "";

            Assert.Equal("1058", Primeiro(plugin.ConverteEnviarLoteRpsEnvio(pedido)).Servico.CodigoPais);
        }

        [Fact]
        public void Exportacao_com_endereco_leva_o_pais_do_complemento()
        {
            var pedido = Pedidos.Lote();
            // With exigibility 4 the country comes from the matching ComplementoServicos entry,
            // "0132", not from the service's own "1058".
            pedido.EnviarLoteRpsEnvio.LoteRps.ListaRps[0].InfDeclaracaoPrestacaoServico.Servico.ExigibilidadeISS = 4;

            Assert.Equal("0132", Primeiro(plugin.ConverteEnviarLoteRpsEnvio(pedido)).Servico.CodigoPais);
        }

        [Fact]
        public void Codigos_desconhecidos_caem_no_padrao()
        {
            // An unknown UF gives DF, and an item code with no match, as "0301" here, gives
            // Item0101, while a known code maps to its own member.
            Assert.Equal(nfse.tsUf.DF, plugin.SelecionaUF("XX"));
            Assert.Equal(nfse.tsItemListaServico.Item0107, plugin.RetornaItemListaServico("0107"));
            Assert.Equal(nfse.tsItemListaServico.Item0101, plugin.RetornaItemListaServico("0301"));
        }

        /// <summary>
        /// Reverse direction: a city answer is turned into the host's type, which should carry
        /// versao "2.00" and copy the fields shown.
        /// </summary>
        [Fact]
        public void Resposta_com_ListaNfse_leva_a_nfse()
        {
            var identificacao = new nfse.tcIdentificacaoRps { Numero = "000045", Serie = "A", Tipo = 1 };
            var inf = new nfse.tcInfNfse
            {
                Numero = "7",
                CodigoVerificacao = "ABC",
                DataEmissao = new DateTime(2026, 12, 1, 10, 30, 0),
                DeclaracaoPrestacaoServico = new nfse.tcDeclaracaoPrestacaoServico
                {
                    InfDeclaracaoPrestacaoServico = new nfse.tcInfDeclaracaoPrestacaoServico
                    {
                        Rps = new nfse.tcInfRps { IdentificacaoRps = identificacao, DataEmissao = new DateTime(2026, 12, 1), Status = 1 },
                        Competencia = new DateTime(2026, 11, 1),
                    }
                }
            };
            var lista = new nfse.ConsultarLoteRpsRespostaListaNfse { CompNfse = new[] { new nfse.tcCompNfse { Nfse = new nfse.tcNfse { InfNfse = inf } } } };

            var resposta = plugin.ConverteConsultarLoteRpsResposta(new nfse.ConsultarLoteRpsResposta { Situacao = 4, Item = lista });

            // Item is typed object, so the list of NFS-e has to be cast to the host's ListaNfse
            // type.
            var nfseConvertida = ((nfsetipos.ConsultarLoteRpsRespostaListaNfse)resposta.Item).CompNfse[0].Nfse;
            Assert.Equal("2.00", nfseConvertida.versao);
            Assert.Equal("7", nfseConvertida.InfNfse.Numero);
            Assert.Equal("ABC", nfseConvertida.InfNfse.CodigoVerificacao);
            Assert.Equal(new DateTime(2026, 12, 1, 10, 30, 0), nfseConvertida.InfNfse.DataEmissao);
            var declaracao = nfseConvertida.InfNfse.DeclaracaoPrestacaoServico.InfDeclaracaoPrestacaoServico;
            Assert.Equal(new DateTime(2026, 11, 1), declaracao.Competencia);
            Assert.Equal(new DateTime(2026, 12, 1), declaracao.Rps.DataEmissao);
            Assert.Equal(1, declaracao.Rps.Status);
            Assert.Equal(new[] { "000045", "A", "1" }, new[] { declaracao.Rps.IdentificacaoRps.Numero, declaracao.Rps.IdentificacaoRps.Serie, declaracao.Rps.IdentificacaoRps.Tipo.ToString() });
        }

        [Fact]
        public void Resposta_com_ListaMensagemRetorno_leva_as_mensagens()
        {
            var mensagens = new nfse.ListaMensagemRetorno { MensagemRetorno = new[] { new nfse.tcMensagemRetorno { Codigo = "E97", Mensagem = "nao encontrado", Correcao = "verificar" } } };

            // When Item holds a message list instead of NFS-e, the converted Item is expected to
            // be the host's ListaMensagemRetorno with the same three fields.
            var resposta = plugin.ConverteConsultarNfseRpsResposta(new nfse.ConsultarNfseRpsResposta { Item = mensagens });

            var mensagem = Assert.IsType<nfsetipos.ListaMensagemRetorno>(resposta.Item).MensagemRetorno[0];
            Assert.Equal(new[] { "E97", "nao encontrado", "verificar" }, new[] { mensagem.Codigo, mensagem.Mensagem, mensagem.Correcao });
        }
    }
}
