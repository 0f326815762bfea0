// Stand-in for Xam.Plugin.Connectivity (not served): only the members the app calls.
// IsConnected tells whether this machine has a network interface up; ModoAviao, which the
// launcher and tests switch as airplane mode would, takes every network down.
using Plugin.Connectivity.Abstractions;
using System.Linq;
using System.Net.NetworkInformation;

namespace Plugin.Connectivity.Abstractions
{
    public interface IConnectivity
    {
        bool IsConnected { get; }
    }
}

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static IConnectivity Current { get; } = new Conectividade();

        public static bool ModoAviao { get; set; }
    }

    class Conectividade : IConnectivity
    {
        public bool IsConnected
        {
            get
            {
                return !CrossConnectivity.ModoAviao
                    && NetworkInterface.GetAllNetworkInterfaces().Any(rede => rede.OperationalStatus != OperationalStatus.Down);
            }
        }
    }
}
