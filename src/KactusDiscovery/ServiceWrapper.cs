using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Connects to the application server: valueA is its host, valueB its TCP port. Channel is a
    /// session proxy for net.tcp://valueA:valueB/KFdFactuWCF, and also an IClientChannel.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string valueA, string valueB)
        {
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
            EndpointAddress address = new EndpointAddress("net.tcp://" + valueA + ":" + valueB + "/KFdFactuWCF");
            Channel = new ChannelFactory<T>(binding, address).CreateChannel();
        }
    }
}
