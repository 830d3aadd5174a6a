// Стоит за сервер приложений (не часть проекта, он много больше вызывающих его): запуск.
using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using Velvotra.Cryptography;
using Velvotra.Cryptography.Providers;
using Velvotra.Transport.Contracts;

namespace Velvotra.ServerStub
{
    /// <summary>
    /// VelvotraServerStub.exe [port=6000] [server=Transport] [data=data.xml]: ITransportService по
    /// BasicHttpBinding на http://127.0.0.1:port/Ellelia/server (адрес сервера из host.xml клиента),
    /// криптография TestXor, данные - файл data.xml рядом с программой.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            string port = Argument(args, "port", "6000");
            string serverName = Argument(args, "server", "Transport");
            string dataFile = Argument(args, "data", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.xml"));

            Start(port, serverName, new TestXorProvider(), new ServerOperations(dataFile));
            Console.WriteLine("Сервер слушает http://127.0.0.1:{0}/Ellelia/{1}", port, serverName);
            Thread.Sleep(Timeout.Infinite);
        }

        public static ServiceHost Start(string port, string serverName, ICryptoProvider crypto, ServerOperations operations)
        {
            var dispatcher = new ServerDispatcher(crypto, request => ServerDispatcher.Call(operations, request));
            var host = new ServiceHost(dispatcher, new Uri("http://127.0.0.1:" + port + "/Ellelia"));
            var binding = new BasicHttpBinding { MaxReceivedMessageSize = 104857600 };
            binding.ReaderQuotas.MaxArrayLength = 104857600;
            host.AddServiceEndpoint(typeof(ITransportService), binding, serverName);
            host.Open();
            return host;
        }

        private static string Argument(string[] args, string name, string defaultValue)
        {
            string arg = args.FirstOrDefault(a => a.StartsWith(name + "="));
            return arg == null ? defaultValue : arg.Substring(name.Length + 1);
        }
    }
}
