/*
 * Turns a bit string of 5-minute slots into a space-separated list of HH:mm times, one for each
 * "1", with a trailing space.
 */
using System;
using System.Linq;
using System.Text;
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace IL.Common
{
	///<summary>
	/// 转换功能类
	///</summary>
    public class UsageConvert
    {
        /// <summary>
        /// 将用BIT位表示的时间点转换为时间
        /// </summary>
        /// <param name="TimePoint"></param>
        /// <returns></returns>
        public static string ConvertUsageTimePoint(string TimePoint)
        {
            // Only the time of day is printed, so the starting date never shows in the output.
            DateTime startTime = new DateTime(2999, 1, 1, 0, 0, 0);

            string[] TimePoints = string.Format("{0}0", TimePoint).Split('1');
            StringBuilder sb = new StringBuilder();

            // A "1" at zero-based position p gives (p+1)*5 minutes. For example, "0101" splits
            // into three pieces of length 1, and the loop adds 10 and then 10 more minutes, giving
            // "00:10 00:20 ".
            for (int i = 0; i < TimePoints.Length - 1; i++)
            {
                int startLen = TimePoints[i].Length + 1;

                startTime = startTime.AddMinutes(startLen * 5);
                sb.Append(startTime.ToString("HH:mm") + " ");
            }

            return sb.ToString();
        }
    }
}
