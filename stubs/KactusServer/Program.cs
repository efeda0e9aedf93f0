// Stand-in for the Kactus application server, not it: hosts IKGnPakacWCF over net.tcp so that
// KGnPakac's jobs can run here. Usage: mono KactusServer.exe PORT
using System;
using System.ServiceModel;
using System.Threading;
using KGnPakacBD.ServiceReference;

namespace KactusServer
{
    public static class Program
    {
        public static ServiceHost Iniciar(int puerto)
        {
            ServiceHost host = new ServiceHost(typeof(ServidorKactus));
            host.AddServiceEndpoint(typeof(IKGnPakacWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + puerto + "/KGnPakacWCF");
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            Iniciar(int.Parse(args[0]));
            Console.WriteLine("KactusServer escuchando en net.tcp://localhost:" + args[0] + "/KGnPakacWCF");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
