using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Connects to the application server at host and TCP port. Channel is a
    /// session proxy for net.tcp://host:port/KFdFactuWCF, and also an IClientChannel.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string host, string port)
        {
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
            EndpointAddress address = new EndpointAddress("net.tcp://" + host + ":" + port + "/KFdFactuWCF");
            Channel = new ChannelFactory<T>(binding, address).CreateChannel();
        }
    }
}
