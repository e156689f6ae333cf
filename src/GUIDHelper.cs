namespace IL.Common
{
    /// <summary>
    /// GUID助手
    /// </summary>
    public class GUIDHelper
    {
        /// <summary>
        /// 获取GUID 32位无-格式新GUID
        /// </summary>
        public static string NewGUID()
        {
            // Forwards to the MediII implementation, so the ID format is defined there.
            return MediII.Common.GUIDHelper.NewGUID();
        }

        /// <summary>
        /// 获取19位随机数字字符串
        /// </summary>
        public static string GetRandomID()
        {
            // Forwards to MediII, so length and format come from that library.
            return MediII.Common.GUIDHelper.GetRandomID();
        }
    }
}
