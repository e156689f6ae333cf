using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Xunit;

namespace IL.Common.Tests
{
    public class NetHelperTests
    {
        [Fact]
        public void IPAndMacOfThisMachine()
        {
            string ip = NetHelper.GetIP();
            NetworkInterface adapter = NetworkInterface.GetAllNetworkInterfaces().First(n => n.GetIPProperties().UnicastAddresses
                .Any(a => a.Address.AddressFamily == AddressFamily.InterNetwork && a.Address.ToString() == ip));
            string mac = string.Join("-", adapter.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2")));
            Assert.Equal(mac, NetHelper.GetMacAddress());
        }
    }
}
