using System;
using nfsetipos;

namespace tests
{
    /// <summary>
    /// Builds the host's requests as the host fills them.
    /// </summary>
    static class Pedidos
    {
        public const string Cnpj = "12345678000199";

        public static tcCpfCnpj CpfCnpj(string item, ItemChoiceType tipo = ItemChoiceType.Cnpj)
        {
            return new tcCpfCnpj { Item = item, ItemElementName = tipo };
        }

        public static tcIdentificacaoPrestador Prestador()
        {
            return new tcIdentificacaoPrestador { CpfCnpj = CpfCnpj(Cnpj), InscricaoMunicipal = "1234" };
        }

        /// <summary>
        /// Lote("errada") gives a wrong password; Lote("senha", "45") gives a lot with a single RPS
        /// numbered 45.
        /// </summary>
        public static BeltaroEnviarLoteRpsEnvio Lote(string senha = "senha", params string[] numeros)
        {
            if (numeros.Length == 0)
                numeros = new[] { "000045", "000046" };
            var lista = new tcDeclaracaoPrestacaoServico[numeros.Length];
            var complementos = new ComplementoServico[numeros.Length];
            for (int i = 0; i < numeros.Length; i++)
            {
                lista[i] = new tcDeclaracaoPrestacaoServico { InfDeclaracaoPrestacaoServico = Rps(numeros[i]) };
                // Complements line up with ListaRps by index, one per RPS.
                complementos[i] = new ComplementoServico { Servico = new tcDadosServico { CodigoPais = "0132" } };
            }
            return new BeltaroEnviarLoteRpsEnvio
            {
                EnviarLoteRpsEnvio = new EnviarLoteRpsEnvio
                {
                    LoteRps = new tcLoteRps { Id = "L1", versao = "2.02", NumeroLote = "3", CpfCnpj = CpfCnpj(Cnpj), InscricaoMunicipal = "1234", QuantidadeRps = numeros.Length, ListaRps = lista }
                },
                Credenciais = new Credenciais { Usuario = "usuario", Senha = senha },
                ComplementoLote = new ComplementoLote { DadosPrestador = new tcDadosPrestador { IdentificacaoPrestador = Prestador() } },
                ComplementoServicos = complementos,
            };
        }

        static tcInfDeclaracaoPrestacaoServico Rps(string numero)
        {
            return new tcInfDeclaracaoPrestacaoServico
            {
                Rps = new tcInfRps { IdentificacaoRps = new tcIdentificacaoRps { Numero = numero, Serie = "A", Tipo = 1 }, DataEmissao = new DateTime(2026, 12, 1, 10, 30, 0), Status = 1 },
                Competencia = new DateTime(2026, 12, 1),
                Servico = new tcDadosServico
                {
                    Valores = new tcValoresDeclaracaoServico { ValorServicos = 100m, ValorIss = 5m, ValorIssSpecified = true },
                    IssRetido = 2,
                    ItemListaServico = "0107",
                    Discriminacao = "Suporte",
                    CodigoMunicipio = 4119608,
                    CodigoPais = "1058",
                    ExigibilidadeISS = 1,
                },
                Prestador = Prestador(),
                Tomador = new tcDadosTomador
                {
                    IdentificacaoTomador = new tcIdentificacaoTomador { CpfCnpj = CpfCnpj("12345678909", ItemChoiceType.Cpf) },
                    RazaoSocial = "Tomador",
                    Endereco = new tcEndereco { Endereco = "Rua A", Numero = "10", Bairro = "Centro", CodigoMunicipio = 4119608, CodigoMunicipioSpecified = true, Uf = "pr", Cep = "85000000" },
                },
                OptanteSimplesNacional = 2,
                IncentivoFiscal = 2,
            };
        }
    }
}
