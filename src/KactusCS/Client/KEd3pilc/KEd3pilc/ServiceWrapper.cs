using System.ServiceModel;

namespace KactusDiscovery
{
    public class ServiceWrapper<T>
    {
        public ServiceWrapper(string servidor, string servicio)
        {
            // The server endpoint must use this same binding, NetTcpBinding with
            // SecurityMode.None.
            var factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), "net.tcp://" + servidor + "/" + servicio);
            Channel = factory.CreateChannel();
        }

        public T Channel { get; }
    }
}
