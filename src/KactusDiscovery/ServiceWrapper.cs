namespace KactusDiscovery {
	using System.ServiceModel;

	/// <summary>
	/// Opens a session channel of contract T to net.tcp://{valueA}/{valueB}, where valueA is the
	/// server's host:port and valueB its service name.
	/// </summary>
	public class ServiceWrapper<T> {
		public T Channel { get; private set; }

		public ServiceWrapper(string valueA, string valueB) {
			ChannelFactory<T> factory = new ChannelFactory<T>(
				new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://" + valueA + "/" + valueB));
			KnownTypesBehavior.Aplicar(factory.Endpoint.Contract);
			Channel = factory.CreateChannel();
		}
	}
}
