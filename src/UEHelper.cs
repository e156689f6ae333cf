/*
 * Builds queries for a model type from a SELECT prefix held in that type's public static SelectStr
 * field. The prefix is cached under the type's full name in a shared dictionary. The list and
 * model methods append the caller's condition and run the SQL through DBExecuteSqlStringAccessor,
 * so the query is logged.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Reflection;
using IL.Common;

namespace IL.Common
{
    public class UEHelper
    {
        public static IDictionary<string, string> StaticSql = new ConcurrentDictionary<string, string>();
        /// <summary>
        /// Lock object guarding the check-and-add in GetSelectStr.
        /// </summary>
        public static object o = new object();
        /// <summary>
        /// 由静态变量方法获取Select语句字段
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static string GetSelectStr<T>()
            where T : new()
        {
            Type type = typeof(T);
            string fullname = type.FullName;
            // Double-checked: the unlocked check skips reflection once a type is cached, the check
            // under the lock stops a second add, and the empty catch swallows any duplicate-key
            // exception from Add.
            if (!StaticSql.Keys.Contains(fullname))
            {
                FieldInfo fieldInfo = type.GetField("SelectStr");
                if (fieldInfo.IsStatic)
                {
                    var value = StrHelepr.ObjToStrTrim(fieldInfo.GetValue(null));
                    lock (o)
                    {
                        if (!StaticSql.Keys.Contains(fullname))
                        {
                            try
                            {
                                StaticSql.Add(fullname, value);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
            return StaticSql[fullname];
        }

        public static IList<T> GetList<T>(Database ctx, string condition)
            where T : new()
        {
            string sql = GetSelectStr<T>();
            // The condition is concatenated directly, so it must bring its own leading space and
            // keyword, for example " where Id=1".
            sql += condition;
            return ctx.DBExecuteSqlStringAccessor<T>(sql).ToList();
        }

        public static IList<T> GetList<T>(Database ctx, string condition, string orderbyStr)
            where T : new()
        {
            string sql = GetSelectStr<T>();
            sql += condition;
            if (!string.IsNullOrWhiteSpace(orderbyStr))
            {
                // A null, empty or whitespace orderbyStr adds no ORDER BY clause.
                sql = sql + " order by  " + orderbyStr;
            }
            return ctx.DBExecuteSqlStringAccessor<T>(sql).ToList();
        }

        public static T GetModel<T>(Database ctx, string condition)
            where T : new()
        {
            string sql = GetSelectStr<T>();
            sql += condition;
            // Returns the first mapped row, or default(T) when no rows come back; all rows are
            // still read and mapped first.
            return ctx.DBExecuteSqlStringAccessor<T>(sql).FirstOrDefault();
        }
    }
}
