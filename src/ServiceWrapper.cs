namespace KactusDiscovery
{
    /// <summary>
    /// Builds a WCF session channel of contract T to the application server.
    /// </summary>
    public class ServiceWrapper<T>
    {
        /// <summary>
        /// Opens a channel to net.tcp://{host}:{port}/, the application server's endpoint.
        /// </summary>
        public ServiceWrapper(string host, string port)
        {
            System.ServiceModel.ChannelFactory<T> factory = new System.ServiceModel.ChannelFactory<T>(
                new System.ServiceModel.NetTcpBinding(System.ServiceModel.SecurityMode.None),
                new System.ServiceModel.EndpointAddress("net.tcp://" + host + ":" + port + "/"));
            this.Channel = factory.CreateChannel();
        }

        /// <summary>
        /// The channel to the application server.
        /// </summary>
        public T Channel { get; private set; }
    }
}
