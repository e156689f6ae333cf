/*
 * Exposes MLLP helpers under IL.Common by forwarding each call, arguments unchanged, to the method
 * of the same name in MediII.Common.MLLPHelper.
 */
using MediII.Common;

namespace IL.Common
{
    #region MLLPHelper
    /// <summary>
    /// MLLP处理助手
    /// </summary>
    public class MLLPHelper
    {
        /// <summary>
        /// 放模块结尾
        /// </summary>
        /// <param name="source"></param>
        public static string AddMLLP(string source)
        {
            return MediII.Common.MLLPHelper.AddMLLP(source);
        }

        /// <summary>
        /// 截取MLLP模块
        /// </summary>
        /// <param name="source"></param>
        public static string TrimMLLP(string source, bool trimLeading, bool trimTailing)
        {
            // The two flags pass straight through, so their meaning is whatever the MediII.Common
            // method gives them.
            return MediII.Common.MLLPHelper.TrimMLLP(source, trimLeading, trimTailing);
        }

    }
    #endregion
}
