// Stand-in for Plugin.Connectivity (package Xam.Plugin.Connectivity): the device's connection state, connected
// unless the device program or a test says otherwise.
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        /// <summary>
        /// The connection state the device reports; set by the device program or a test.
        /// </summary>
        public static bool IsConnected { get; set; } = true;

        public static IConnectivity Current { get; } = new DeviceConnectivity();

        class DeviceConnectivity : IConnectivity
        {
            public bool IsConnected => CrossConnectivity.IsConnected;
        }
    }
}
