namespace KactusDiscovery
{
    /// <summary>
    /// Builds a WCF session channel of contract T to the application server.
    /// </summary>
    public class ServiceWrapper<T>
    {
        /// <summary>
        /// Opens a channel to net.tcp://{valueA}:{valueB}/, where valueA is the application
        /// server's host name and valueB its port.
        /// </summary>
        public ServiceWrapper(string valueA, string valueB)
        {
            System.ServiceModel.ChannelFactory<T> factory = new System.ServiceModel.ChannelFactory<T>(
                new System.ServiceModel.NetTcpBinding(System.ServiceModel.SecurityMode.None),
                new System.ServiceModel.EndpointAddress("net.tcp://" + valueA + ":" + valueB + "/"));
            this.Channel = factory.CreateChannel();
        }

        /// <summary>
        /// The channel to the application server.
        /// </summary>
        public T Channel { get; private set; }
    }
}
