/*
 * Finds this machine's MAC address and IPv4 address and keeps each in a static field for later
 * calls. The MAC lookup tries three sources in order, each reached only when the one before it
 * throws: a WMI query of network adapter configurations, nbtstat output for the address from
 * GetIP, and the ipconfig /all listing. A value stays cached only if it is not null or blank, so a
 * lookup that finds nothing runs again on the next call.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Management;

namespace IL.Common
{
    /// <summary>
    /// 网络助手
    /// </summary>
    public class NetHelper
    {
        /// <summary>
        /// Cached result; null or whitespace means not yet found.
        /// </summary>
        private static string _MacAddr;

        /// <summary>
        /// 获取Mac地址
        /// </summary>
        public static string GetMacAddress()
        {
            if (string.IsNullOrWhiteSpace(_MacAddr))
            {
                string macAddress = string.Empty;
                try
                {
                    ManagementClass mc;
                    ManagementObjectCollection moc;
                    mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
                    moc = mc.GetInstances();
                    // Takes the first adapter whose IPEnabled is true; enumeration order decides
                    // which one wins when several are active.
                    foreach (ManagementObject mo in moc)
                    {
                        if ((bool)mo["IPEnabled"])
                        {
                            macAddress = StrHelepr.Obj2StrTrim(mo["MacAddress"]);
                            break;
                        }
                    }
                    moc = null;
                    mc = null;

                    // WMI gives colon-separated pairs, rejoined here with hyphens, e.g.
                    // 00:1A:2B:3C:4D:5E becomes 00-1A-2B-3C-4D-5E. If no adapter matched, an empty
                    // string is stored, which counts as not cached.
                    _MacAddr = string.Join("-", macAddress.Split(':'));
                }
                catch
                {
                    // Reached on any exception from the WMI query.
                    try
                    {
                        Process proc = new Process();
                        //启动属性
                        proc.StartInfo.CreateNoWindow = true;
                        proc.StartInfo.UseShellExecute = false;
                        proc.StartInfo.RedirectStandardOutput = true;
                        //启动文件
                        proc.StartInfo.FileName = "nbtstat";
                        // GetIP can itself throw, which sends control to the ipconfig branch, or
                        // return null, which runs nbtstat with nothing after -A.
                        proc.StartInfo.Arguments = " -A " + GetIP();

                        //启动进程
                        proc.Start();
                        proc.WaitForExit();
                        string str = proc.StandardOutput.ReadToEnd();
                        proc.Close();
                        //匹配MAC地址
                        if (Regex.IsMatch(str, @"MAC\s*Address\s*=\s*(([0-9a-zA-Z]{2}-)*[0-9a-zA-Z]{2})", RegexOptions.IgnoreCase))//匹配带横杠，例如40-E2-30-4A-8E-vB
                        {
                            // Group 1 holds the hyphenated pairs after "MAC Address =". When the
                            // output has no match, nothing is stored and nothing throws, so
                            // ipconfig is not tried and the method returns null.
                            _MacAddr = Regex.Match(str, @"MAC\s*Address\s*=\s*(([0-9a-zA-Z]{2}-)*[0-9a-zA-Z]{2})", RegexOptions.IgnoreCase).Groups[1].Value;
                        }
                    }
                    catch
                    {
                        // Reached when starting or reading nbtstat throws.
                        try
                        {
                            Process proc = new Process();
                            //启动属性
                            proc.StartInfo.CreateNoWindow = true;
                            proc.StartInfo.UseShellExecute = false;
                            proc.StartInfo.RedirectStandardOutput = true;
                            //启动文件
                            proc.StartInfo.FileName = "ipconfig";
                            proc.StartInfo.Arguments = "/all";

                            //启动进程
                            proc.Start();
                            // Read to the end before waiting, so that a listing longer than the pipe
                            // holds cannot block the process.
                            string str = proc.StandardOutput.ReadToEnd();
                            proc.WaitForExit();
                            proc.Close();
                            //匹配MAC地址
                            if (Regex.IsMatch(str, @"(([0-9a-zA-Z]{2}-)*[0-9a-zA-Z]{2})\r\r\n\s*DHCP\s*Enabled\s*(\s*.\s*)*", RegexOptions.IgnoreCase))//匹配带横杠，例如40-E2-30-4A-8E-vB
                            {
                                // Takes the hyphenated pairs on the line before a "DHCP Enabled"
                                // line; the pattern needs the literal \r\r\n sequence between
                                // them, so output with plain \r\n breaks does not match.
                                _MacAddr = Regex.Match(str, @"(([0-9a-zA-Z]{2}-)*[0-9a-zA-Z]{2})\r\r\n\s*DHCP\s*Enabled\s*(\s*.\s*)*", RegexOptions.IgnoreCase).Groups[1].Value;
                            }
                        }
                        catch
                        {
                            // Only when all three sources throw is this placeholder cached; being
                            // non-blank, it stops further lookups.
                            _MacAddr = "unknow";
                        }
                    }
                }
            }
            return _MacAddr;
        }

        /// <summary>
        /// Cached result; null or whitespace means not yet found.
        /// </summary>
        private static string _IP;

        /// <summary>
        /// 获取机器IP(注:这地方要注意：如果第一网卡没有连接，竟然是fe80开头的ipv6的地址)
        /// </summary>
        public static string GetIP()
        {
            if (string.IsNullOrWhiteSpace(_IP))
            {
                // Resolves the host's own name through DNS; an exception here reaches the caller,
                // unlike the guarded steps in GetMacAddress.
                IPHostEntry ipEntry = Dns.GetHostEntry(Dns.GetHostName());
                for (int i = 0; i != ipEntry.AddressList.Length; i++)
                {
                    // Only IPv4 addresses qualify, so the first InterNetwork entry is chosen; with
                    // none, _IP stays null and the lookup repeats on the next call.
                    if (ipEntry.AddressList[i].AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    {
                        _IP = StrHelepr.Obj2StrTrim(ipEntry.AddressList[i]);
                        break;
                    }
                }
            }
            return _IP;
        }
    }
}
