using System;

namespace KactusDiscovery
{
    /// <summary>
    /// Builds the session channel to the application server at host and port. The contract
    /// requires a session, which net.tcp gives, and the address ends in the contract's type name.
    /// </summary>
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(String host, String port)
        {
            System.ServiceModel.NetTcpBinding binding = new System.ServiceModel.NetTcpBinding(System.ServiceModel.SecurityMode.None);
            System.ServiceModel.EndpointAddress address = new System.ServiceModel.EndpointAddress("net.tcp://" + host + ":" + port + "/" + typeof(T).Name);
            Channel = new System.ServiceModel.ChannelFactory<T>(binding, address).CreateChannel();
        }
    }
}
