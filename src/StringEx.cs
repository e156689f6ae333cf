/*
 * String helpers that take a tail or a fixed slice, or delete listed substrings; each returns an
 * empty string for null or empty input.
 */
using System;
using System.Linq;

namespace IL.Common
{
    //扩展String
    public static class StringEx
    {

        /// <summary>
        /// 截取字符串末尾的subLength个字符
        /// </summary>
        /// <param name="str"></param>
        /// <param name="subLength"></param>
        /// <returns></returns>
        public static string SubLastLength(this string str, int subLength)
        {
            if (string.IsNullOrEmpty(str))
                return string.Empty;
            // "abcdef" with subLength 3 gives "def"; a string no longer than subLength comes back
            // whole.
            if (str.Length > subLength)
            {
                return str.Substring(str.Length - subLength, subLength);
            }
            return str;
        }

        /// <summary>
        /// 截断字符串，长度为length时从start开始，截取subLength个字符
        /// </summary>
        /// <param name="str"></param>
        /// <param name="length"></param>
        /// <param name="start"></param>
        /// <param name="subLength"></param>
        /// <returns></returns>
        public static string SubLength(this string str, int length,int start, int subLength)
        {
            if (string.IsNullOrEmpty(str))
                return string.Empty;
            // The slice is taken only when the length matches exactly: "ABCDEFGH" with length 8,
            // start 2 and subLength 3 gives "CDE", and any other length returns the input
            // unchanged.
            if (str.Length == length)
            {
                return str.Substring(start, subLength);
            }
            return str;
        }


        /// <summary>
        /// 关键字替换，全部替换成空
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static string KeyWordReplace(this string s)
        {
            // Removes every space, carriage return, tab and line feed.
            return StrReplaceStrToEmpty(s, " |\r|\t|\n");
        }


        /// <summary>
        /// 替换掉海量字符串
        /// </summary>
        /// <param name="s"></param>
        /// <param name="oldStr"></param>
        /// <returns></returns>
        public static string StrReplaceStrToEmpty(this string s, string oldStr)
        {
            if (string.IsNullOrEmpty(s))
                return string.Empty;
            // Pieces are removed one after another in list order. An empty piece, as from a
            // doubled or trailing "|", makes String.Replace throw ArgumentException.
            var oldstrs = oldStr.Split("|".ToCharArray());
            oldstrs.ToList().ForEach(o => { s = s.Replace(o, string.Empty); });
            return s;
        }
    }
}
