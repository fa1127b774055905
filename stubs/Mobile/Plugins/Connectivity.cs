// Stand-in for Plugin.Connectivity: the phone's connection is the machine's network state.
using System.Linq;
using System.Net.NetworkInformation;

namespace Plugin.Connectivity.Abstractions
{
    /// <summary>
    /// The phone's network connection.
    /// </summary>
    public interface IConnectivity
    {
        bool IsConnected { get; }
    }
}

namespace Plugin.Connectivity
{
    /// <summary>
    /// Entry point of the plugin.
    /// </summary>
    public static class CrossConnectivity
    {
        static readonly Abstractions.IConnectivity current = new ConnectivityImplementation();

        /// <summary>
        /// The phone's connectivity.
        /// </summary>
        public static Abstractions.IConnectivity Current => current;
    }

    /// <summary>
    /// Connectivity read from the machine's network interfaces.
    /// </summary>
    internal class ConnectivityImplementation : Abstractions.IConnectivity
    {
        /// <summary>
        /// True while a network interface other than loopback is up.
        /// </summary>
        public bool IsConnected => NetworkInterface.GetAllNetworkInterfaces()
            .Any(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
    }
}
