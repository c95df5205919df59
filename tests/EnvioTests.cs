using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace tests
{
    public class EnvioTests : ComServico
    {
        [Fact]
        public void Envio_grava_o_lote_e_responde_o_protocolo()
        {
            string resposta = Enviar(Pedidos.Lote());

            // Protocol 45.A: the first RPS number 000045 without its zeros, then series A.
            Assert.Contains("<Protocolo>45.A</Protocolo>", resposta);
            Assert.DoesNotContain("ListaMensagemRetorno", resposta);
            Assert.Contains("<LoteRps Id=\"L1\" versao=\"2.02\">", File.ReadAllText(Lote(Pedidos.Cnpj + ".45.A.xml")));
            string[] esperado = { "1", "2026-12-01T10:30:00", "000045", "A", "1" };
            Assert.Equal(esperado, File.ReadAllLines(Lote(Pedidos.Cnpj + ".45.A")));
            Assert.Equal(esperado, File.ReadAllLines(Lote(Pedidos.Cnpj + ".1")));
            Assert.Contains("<CpfCnpj><Cnpj>" + Pedidos.Cnpj + "</Cnpj></CpfCnpj>", servico.UltimoArquivo);
            // The code sent as "0107" reaches the city as 01.07.
            Assert.Contains("<ItemListaServico>01.07</ItemListaServico>", servico.UltimoArquivo);
            Assert.Equal(2, Regex.Matches(servico.UltimoArquivo, "<Rps><InfDeclaracaoPrestacaoServico>").Count);
        }

        [Fact]
        public void Senha_errada_responde_E91_com_a_mensagem_do_servico()
        {
            string resposta = Enviar(Pedidos.Lote("errada"));

            Assert.Contains("<Codigo>E91</Codigo><Mensagem>Erro:Login ou senha invalidos</Mensagem>", resposta);
            Assert.False(File.Exists(Lote(Pedidos.Cnpj + ".45.A")));
        }

        [Fact]
        public void Url_inalcancavel_segue_o_ramo_de_erro()
        {
            // A port found free with nothing listening on it makes the request fail.
            string resposta = Enviar(Pedidos.Lote(), "http://localhost:" + PortaLivre() + prefeitura.ServicoImportacao.Caminho);

            Assert.Contains("<ListaMensagemRetorno>", resposta);
            Assert.DoesNotContain("Protocolo", resposta);
            // The batch XML is still written, so it is saved before sending; the record is not.
            Assert.True(File.Exists(Lote(Pedidos.Cnpj + ".45.A.xml")));
            Assert.False(File.Exists(Lote(Pedidos.Cnpj + ".45.A")));
        }

        [Fact]
        public void Envio_sincrono_envia_o_lote()
        {
            string resposta = "";
            // Same batch as the first test, so the same protocol 45.A is expected.
            plugin.BeltaroEnviarLoteRpsSincrono(Pedidos.Lote(), servico.Url, null, 3, 1000, ref resposta);

            Assert.Contains("<Protocolo>45.A</Protocolo>", resposta);
            Assert.NotNull(servico.UltimoArquivo);
        }
    }
}
