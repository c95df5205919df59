using nfsetipos;
using Xunit;

namespace tests
{
    public class ConsultaTests : ComServico
    {
        string ConsultarLote(string protocolo)
        {
            string resposta = "";
            var envio = new BeltaroConsultarLoteRpsEnvio { ConsultarLoteRpsEnvio = new ConsultarLoteRpsEnvio { Prestador = Pedidos.Prestador(), Protocolo = protocolo } };
            plugin.BeltaroConsultarLoteRps(envio, servico.Url, null, ref resposta);
            return resposta;
        }

        string ConsultarRps(string numero)
        {
            string resposta = "";
            var envio = new BeltaroConsultarNfseRpsEnvio
            {
                ConsultarNfseRpsEnvio = new ConsultarNfseRpsEnvio { Prestador = Pedidos.Prestador(), IdentificacaoRps = new tcIdentificacaoRps { Numero = numero, Serie = "A", Tipo = 1 } }
            };
            plugin.BeltaroConsultarNfseRps(envio, servico.Url, null, ref resposta);
            return resposta;
        }

        [Fact]
        public void Consultas_acham_a_nfse_de_um_envio()
        {
            Enviar(Pedidos.Lote());
            string nfse = "";
            // Both ends of the range mean number 1, one of them padded with zeros, so the query
            // should find exactly the NFS-e from this send.
            var faixa = new BeltaroConsultarNfseEnvio
            {
                ConsultarNfseFaixaEnvio = new ConsultarNfseFaixaEnvio { Prestador = Pedidos.Prestador(), Faixa = new ConsultarNfseFaixaEnvioFaixa { NumeroNfseInicial = "1", NumeroNfseFinal = "000000000000001" } }
            };
            plugin.BeltaroConsultarNfse(faixa, servico.Url, null, ref nfse);

            // The protocol is the one EnvioTests expects the send to answer with.
            string lote = ConsultarLote("45.A");
            Assert.Contains("<Situacao>4</Situacao>", lote);
            Assert.Contains("<Numero>1</Numero>", lote);
            // Queried with the leading zeros it was sent with, which the file name drops.
            Assert.Contains("<CompNfse><Nfse><InfNfse><Numero>1</Numero>", ConsultarRps("000045"));
            Assert.Contains("<ListaNfse><CompNfse><Nfse><InfNfse><Numero>1</Numero>", nfse);
            Assert.Contains("<Numero>000045</Numero><Serie>A</Serie><Tipo>1</Tipo>", nfse);
        }

        [Fact]
        public void Protocolo_desconhecido_da_situacao_3_com_E99()
        {
            // No batch was sent in this test, so protocol 99.A has no record.
            string resposta = ConsultarLote("99.A");

            Assert.Contains("<Situacao>3</Situacao>", resposta);
            Assert.Contains("<Codigo>E99</Codigo>", resposta);
        }

        [Fact]
        public void Protocolo_que_sai_de_lotes_e_recusado()
        {
            // Dot-dot segments would climb out of the lotes folder; the protocol is expected to be
            // refused with situation 3 and not read as a path.
            string resposta = ConsultarLote("../../../../x");

            Assert.Contains("<Situacao>3</Situacao>", resposta);
            Assert.Contains("Caminho de arquivo inválido", resposta);
        }

        [Fact]
        public void Rps_desconhecido_da_E97()
        {
            Enviar(Pedidos.Lote());

            Assert.Contains("<Codigo>E97</Codigo>", ConsultarRps("46"));
        }

        [Fact]
        public void Cancelamento_responde_operacao_nao_implementada()
        {
            string resposta = "";
            // An empty request is enough; the answer is a message list that names the operation.
            plugin.BeltaroCancelarNfse(new BeltaroCancelarNfseEnvio(), servico.Url, null, ref resposta);

            Assert.Contains("<ListaMensagemRetorno", resposta);
            Assert.Contains("BeltaroCancelarNfse", resposta);
        }
    }
}
