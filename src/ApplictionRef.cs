/*
 * Holds fixed string codes: one-letter visit types, two-digit SI_ visit codes and sex codes.
 */
namespace IL.Common
{
    public class ApplictionRef
    {
        /// <summary>
        /// 当前就诊
        /// </summary>
        public const string 门诊 = "O";
        /// <summary>
        /// 当前就诊
        /// </summary>
        public const string 急诊 = "E";
        /// <summary>
        /// 当前就诊
        /// </summary>
        public const string 住院 = "I";

        /// <summary>
        /// Two-digit codes, kept apart from the one-letter set above and not mapped to it here.
        /// </summary>
        public const string SI_门诊 = "01";
        public const string SI_急诊 = "04";
        public const string SI_住院 = "05";

        public const string Sex_男 = "1";
        public const string Sex_女 = "2";
        public const string Sex_未知 = "";
    }
}
