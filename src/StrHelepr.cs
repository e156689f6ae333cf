/*
 * Converts a value to a string, treating null and DBNull as empty; the two trimmed variants do the
 * same and then strip surrounding whitespace.
 */
using System;
using IL.Common;

namespace IL.Common
{
	public class StrHelepr
	{
		public static string ObjToStr(object obj)
		{
			if (null == obj || obj == System.DBNull.Value)
			{
				return String.Empty;
			}
			else
				return obj.ToString();
		}
		public static string Obj2StrTrim(object obj)
		{
			return ObjToStr(obj).Trim();
		}

		public static string ObjToStrTrim(object obj)
		{
			return ObjToStr(obj).Trim();
		}

	}
}
