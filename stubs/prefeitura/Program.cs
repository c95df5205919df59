// Stand-in for the city's import web service: `prefeitura.exe PORT LOGIN SENHA` serves
// http://localhost:PORT/webservice/ws_importarnfe_abrasf.php until the process is stopped.
using System;
using System.Threading;

namespace prefeitura
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 3 || !int.TryParse(args[0], out int porta))
            {
                Console.Error.WriteLine("uso: prefeitura.exe PORTA LOGIN SENHA");
                return 1;
            }
            var servico = new ServicoImportacao(porta, args[1], args[2]);
            servico.Iniciar();
            Console.WriteLine("ouvindo em " + servico.Url);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
