// Stand-in for the host program's shared library: the log, the host's standard replies and the
// generic helpers that the plug-in calls.
using System;
using System.Linq;

namespace nfsecomum
{
    public static class Log
    {
        public static void WriteLine(string texto)
        {
            Console.Error.WriteLine(texto);
        }
    }

    public static class Rotinas
    {
        /// <summary>
        /// The host's standard reply for an operation that a plug-in does not offer.
        /// </summary>
        public static string OperacaoNaoImplementada(string operacao)
        {
            return "<ListaMensagemRetorno xmlns=\"http://www.abrasf.org.br/nfse.xsd\"><MensagemRetorno>" +
                "<Codigo>E999</Codigo><Mensagem>Operacao " + operacao + " nao implementada para este municipio</Mensagem>" +
                "</MensagemRetorno></ListaMensagemRetorno>";
        }
    }
}

namespace Funcoes
{
    public static class FunGenericas
    {
        /// <summary>
        /// The NFS-e number's digits without leading zeros: "000000000000007" gives "7".
        /// </summary>
        public static string retornaNumeroNfse(string numero)
        {
            string digitos = new string(numero.Where(char.IsDigit).ToArray()).TrimStart('0');
            return digitos == "" ? "0" : digitos;
        }
    }
}
