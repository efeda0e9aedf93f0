using System.ServiceModel;

namespace KactusDiscovery
{
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string servidor, string puerto)
        {
            // The service path is the contract's type name without its first letter: IKGnPakacWCF
            // gives /KGnPakacWCF, where KactusServer listens.
            string servicio = typeof(T).Name.Substring(1);
            EndpointAddress direccion = new EndpointAddress("net.tcp://" + servidor + ":" + puerto + "/" + servicio);
            ChannelFactory<T> fabrica = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), direccion);
            Channel = fabrica.CreateChannel();
        }
    }
}
