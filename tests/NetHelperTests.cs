/*
 * Checks NetHelper against this machine's adapters and against a fake ipconfig placed on PATH.
 * NetHelper caches the MAC in the static field _MacAddr, so the second test clears that field
 * before and after and restores PATH. This leaves no fake value or path behind for other tests.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using Xunit;

namespace IL.Common.Tests
{
    public class NetHelperTests
    {
        [Fact]
        public void IPAndMacOfThisMachine()
        {
            string ip = NetHelper.GetIP();
            // Finds the adapter that carries the IPv4 address GetIP chose; its MAC is written as
            // uppercase hex pairs joined by hyphens.
            NetworkInterface adapter = NetworkInterface.GetAllNetworkInterfaces().First(n => n.GetIPProperties().UnicastAddresses
                .Any(a => a.Address.AddressFamily == AddressFamily.InterNetwork && a.Address.ToString() == ip));
            string mac = string.Join("-", adapter.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2")));
            Assert.Equal(mac, NetHelper.GetMacAddress());
        }

        [Fact]
        public void MacFromALongIpconfigListing()
        {
            // No nbtstat on PATH, so the ipconfig fallback runs; its listing is longer than a pipe holds.
            string folder = Path.Combine(Path.GetTempPath(), "ipconfig" + GUIDHelper.NewGUID());
            Directory.CreateDirectory(folder);
            string script = Path.Combine(folder, "ipconfig");
            // Two thousand description lines come before the wanted line, and that line's CR CR LF
            // ending must be trimmed from the MAC.
            File.WriteAllText(script, "#!/bin/sh\ni=0\nwhile [ $i -lt 2000 ]; do echo \"   Description . . . . . . . . . . . : Ethernet adapter $i\"; i=$((i+1)); done\n"
                + "printf '   Physical Address. . . . . . . . . : 0A-0B-0C-0D-0E-0F\\r\\r\\n   DHCP Enabled. . . . . . . . . . . : Yes\\r\\r\\n'\n");
            // The shell script must be made executable to run as ipconfig, which ties this test to
            // Unix.
            Process.Start("/bin/chmod", "+x " + script).WaitForExit();
            FieldInfo cache = typeof(NetHelper).GetField("_MacAddr", BindingFlags.NonPublic | BindingFlags.Static);
            string path = Environment.GetEnvironmentVariable("PATH");
            try
            {
                cache.SetValue(null, null);
                Environment.SetEnvironmentVariable("PATH", folder);
                Task<string> lookup = Task.Run(() => NetHelper.GetMacAddress());
                // Running the lookup on a task with a 20 second limit turns a hang into a failure
                // instead of a stuck test run.
                Assert.True(lookup.Wait(TimeSpan.FromSeconds(20)), "GetMacAddress hangs");
                Assert.Equal("0A-0B-0C-0D-0E-0F", lookup.Result);
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
                cache.SetValue(null, null);
                Directory.Delete(folder, true);
            }
        }
    }
}
