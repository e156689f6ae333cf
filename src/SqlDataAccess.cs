/*
 * Wraps Enterprise Library Database calls so that each SQL execution is logged. The SQL is logged
 * before the call. If the call throws, the SQL is logged again with the exception and rethrown
 * with bare throw. Command creation and parameter adding pass straight through with no logging.
 * Successful calls are logged only when the LogSql app setting is on, but errors are logged
 * regardless. For DbCommand calls the log holds declare and select lines for each parameter, the
 * connection string without password keys, the command text, and the calling type, line and method
 * from the stack. The region of older functions repeats the same wrappers as plain static methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;//xml
using System.Xml.XPath;
using System.Xml.Serialization;
using System.Data.Common;
using System.Data;
using System.Configuration;
using System.Diagnostics;
using System.Data.SqlClient;
using System.Text;
using System.Reflection;
using IL.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace IL.Common
{
	/// <summary>
	/// 数据库访问器
	/// </summary>
	public static class SqlDataAccess
	{
		/// <summary>
		/// 由SQL语句获取数据操作命令
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="query"></param>
		/// <returns></returns>
		public static DbCommand DBGetSqlStringCommand(this Database ctx, string query)
		{
			// Pure pass-through with no logging; the command is logged only when one of the
			// executing methods below runs it.
			return ctx.GetSqlStringCommand(query);
		}

		/// <summary>
		/// 执行无返回值命令
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="cmd"></param>
		/// <returns></returns>
		public static int DBExecuteNonQuery(this Database ctx, DbCommand cmd)
		{
			try
			{
				// The command is logged before it runs. If execution throws, the catch logs it
				// again with the exception, and bare throw keeps the original stack trace.
				SqlLog(cmd);
				return ctx.ExecuteNonQuery(cmd);
			}
			catch (Exception exp)
			{
				SqlLog(cmd, exp);
				throw;
			}
		}

		/// <summary>
		/// 添加输入参数到命令
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="cmd"></param>
		/// <param name="name"></param>
		/// <param name="dbType"></param>
		/// <param name="value"></param>
		public static void DBAddInParameter(this Database ctx, DbCommand cmd, string name, DbType dbType, object value)
		{
			ctx.AddInParameter(cmd, name, dbType, value);
		}

		/// <summary>
		/// 执行获取标量值命令
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="cmd"></param>
		/// <returns></returns>
		public static object DBExecuteScalar(this Database ctx, DbCommand cmd)
		{
			try
			{
				SqlLog(cmd);
				return ctx.ExecuteScalar(cmd);
			}
			catch (Exception exp)
			{
				SqlLog(cmd, exp);
				throw;
			}
		}

		/// <summary>
		/// 执行通用的数据命令获取数据读取器
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="cmd"></param>
		/// <returns></returns>
		public static IDataReader DBExecuteReader(this Database ctx, DbCommand cmd)
		{
			try
			{
				SqlLog(cmd);
				// The reader is returned open and the caller must close it. Errors raised while
				// the caller reads rows happen outside this try and are not logged here.
				return ctx.ExecuteReader(cmd);
			}
			catch (Exception exp)
			{
				SqlLog(cmd, exp);
				throw;
			}
		}

		/// <summary>
		/// 执行一个查询语句并返回标量，使用默认参数
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="cmdType"></param>
		/// <param name="cmdText"></param>
		/// <returns></returns>
		public static object DBExecuteScalar(this Database ctx, CommandType cmdType, string cmdText)
		{
			try
			{
				// This string overload logs only the raw text, with no parameter script, caller
				// description or connection string.
				SqlLog(cmdText);
				return ctx.ExecuteScalar(cmdType, cmdText);
			}
			catch (Exception exp)
			{
				SqlLog(cmdText, exp);
				throw;
			}
		}

		/// <summary>
		/// 执行查询结果并反回一个数据访问器
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="ctx"></param>
		/// <param name="sql"></param>
		/// <returns></returns>
		public static IEnumerable<T> DBExecuteSqlStringAccessor<T>(this Database ctx, string sql)
			where T : new()
		{
			try
			{
				SqlLog(sql);
				// ToList runs the enumeration inside the try, so failures while rows are read and
				// mapped are also logged and rethrown here.
				return ctx.ExecuteSqlStringAccessor<T>(sql).ToList();
			}
			catch (Exception exp)
			{
				SqlLog(sql, exp);
				throw;
			}
		}

        /// <summary>
        /// 执行与数据源关联的命令，并以 <see cref="System.Data.DataSet"/> 对象返回类型化结果。
        /// </summary>
        /// <param name="ctx">执行命令的数据库。</param>
        /// <param name="command">包含要返回的数据的 <see cref="System.Data.Common.DbCommand"/> 对象。</param>
        /// <returns>
        /// 一个类型化的 <see cref="System.Data.DataSet"/>。
        /// </returns>
	    public static DataSet DBExecuteDataSet(this Database ctx, DbCommand command)
	    {
            try
            {
                SqlLog(command);
                return ctx.ExecuteDataSet(command);
            }
            catch (Exception exp)
            {
                SqlLog(command, exp);
                throw;
            }
	    }


        #region 老版本函数

        /// <summary>
		/// 由SQL语句获取数据操作命令
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="query"></param>
		/// <returns></returns>
		public static DbCommand GetSqlStringCommand(Database ctx, string query)
		{
			// Non-extension duplicate of DBGetSqlStringCommand; each method in this region behaves
			// like its DB-prefixed counterpart above.
			return ctx.GetSqlStringCommand(query);
		}

		/// <summary>
		/// 执行无返回值命令
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="cmd"></param>
		/// <returns></returns>
		public static int ExecuteNonQuery(Database ctx, DbCommand cmd)
		{
			try
			{
				SqlLog(cmd);
				return ctx.ExecuteNonQuery(cmd);
			}
			catch (Exception exp)
			{
				SqlLog(cmd, exp);
				throw;
			}
		}

		/// <summary>
		/// 添加输入参数到命令
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="cmd"></param>
		/// <param name="name"></param>
		/// <param name="dbType"></param>
		/// <param name="value"></param>
		public static void AddInParameter(Database ctx, DbCommand cmd, string name, DbType dbType, Object value)
		{
			ctx.AddInParameter(cmd, name, dbType, value);
		}

		/// <summary>
		/// 执行获取标量值命令
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="cmd"></param>
		/// <returns></returns>
		public static Object ExecuteScalar(Database ctx, DbCommand cmd)
		{
			try
			{
				SqlLog(cmd);
				return ctx.ExecuteScalar(cmd);
			}
			catch (Exception exp)
			{
				SqlLog(cmd, exp);
				throw;
			}
		}

		/// <summary>
		/// 执行通用的数据命令获取数据读取器
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="cmd"></param>
		/// <returns></returns>
		public static IDataReader ExecuteReader(Database ctx, DbCommand cmd)
		{
			try
			{
				SqlLog(cmd);
				return ctx.ExecuteReader(cmd);
			}
			catch (Exception exp)
			{
				SqlLog(cmd, exp);
				throw;
			}
		}

		/// <summary>
		/// 执行一个查询语句并返回标量，使用默认参数
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="cmdType"></param>
		/// <param name="cmdText"></param>
		/// <returns></returns>
		public static object ExecuteScalar(Database ctx, CommandType cmdType, string cmdText)
		{
			try
			{
				SqlLog(cmdText);
				return ctx.ExecuteScalar(cmdType, cmdText);
			}
			catch (Exception exp)
			{
				SqlLog(cmdText, exp);
				throw;
			}
			
		}

		/// <summary>
		/// 执行查询结果并反回一个数据访问器
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="ctx"></param>
		/// <param name="sql"></param>
		/// <returns></returns>
		public static IEnumerable<T> ExecuteSqlStringAccessor<T>(Database ctx, string sql)
			where T : new()
		{
			try
			{
				SqlLog(sql);
				return ctx.ExecuteSqlStringAccessor<T>(sql).ToList();
			}
			catch (Exception exp)
			{
				SqlLog(sql, exp);
				throw;
			}
		}
		#endregion  老版本函数

	    #region SqlLog

		/// <summary>
		/// Logs a successful call's SQL only when the LogSql setting, trimmed, equals exactly "1".
		/// A missing key gives an empty string and leaves logging off.
		/// </summary>
		private static void SqlLog(string sql)
		{
            try
            {
                string logSql = StrHelepr.Obj2StrTrim(ConfigurationManager.AppSettings["LogSql"]);
                if (logSql == "1")
                {
                    LogHelper.LogInfo("记录SQL消息", LogCatagories.SQL);
                    LogHelper.LogInfo(sql, LogCatagories.SQL);
                }
            }
            catch (Exception ex)
            {
                // A failure while reading the setting or logging is caught and sent to the log and
                // the console instead of being rethrown, so the query itself still goes ahead.
                LogHelper.LogError(ex, LogCatagories.SQL);
                Console.WriteLine(ex.Message);
            }
			

		}

		/// <summary>
		/// Error path: writes a heading, the SQL text and the exception, without checking the
		/// LogSql setting.
		/// </summary>
		private static void SqlLog(string sql, Exception ex)
		{
		    try
		    {
                LogHelper.LogError("SQL消息错误", LogCatagories.SQL);
                LogHelper.LogError(sql, LogCatagories.SQL);
                LogHelper.LogError(ex, LogCatagories.SQL);
		    }
		    catch (Exception exp)
		    {
		        LogHelper.LogError(exp, LogCatagories.SQL);
                Console.WriteLine(exp.Message);
		    }
			

		}

		/// <summary>
		/// Builds a readable script for a command and passes it to a string overload, which is the
		/// error path when ex is set. The script is built on every call even when LogSql is off,
		/// because the setting is only checked in SqlLog(string).
		/// </summary>
		private static void SqlLog(DbCommand cmd, Exception ex = null)
		{
		    try
		    {
                StackTrace st = new StackTrace(true);
                // Frame 0 is this method, frame 1 the wrapper that called it (such as
                // DBExecuteNonQuery), and frame 2 that wrapper's caller, so the log names the code
                // that ran the SQL. The line number is 0 when no symbol file is available.
                Type t = st.GetFrame(2).GetMethod().DeclaringType;
                int lineNumber = st.GetFrame(2).GetFileLineNumber();
                string methodName = st.GetFrame(2).GetMethod().Name;
                string methodDesc = "typeName:" + t.FullName + " lineNo:" + lineNumber + " sName: " + methodName;

                StringBuilder sb = new StringBuilder();
                if (null != cmd.Parameters)
                {
                    sb.AppendLine();
                    StringBuilder decl = new StringBuilder();
                    StringBuilder select = new StringBuilder();
                    try
                    {
                        // Each parameter is cast to SqlParameter. A parameter of another
                        // provider's type makes the cast throw; the outer catch logs that, and
                        // then no declare or select lines are added.
                        foreach (SqlParameter parameter in cmd.Parameters)
                        {
                            try
                            {
                                // For an Int32 parameter @id with value 5, this adds " declare @id
                                // int " to decl and " select @id=5" to select. A failure on one
                                // parameter is logged and the loop moves on.
                                decl.Append(" declare");
                                // All integer types and Decimal are declared int and their values
                                // are written unquoted. In every branch a null value is written as
                                // the placeholder text.
                                if (parameter.DbType == DbType.Int16 || parameter.DbType == DbType.Int32 ||
                                    parameter.DbType == DbType.Int64 ||
                                    parameter.DbType == DbType.Decimal || parameter.DbType == DbType.UInt16 ||
                                    parameter.DbType == DbType.UInt32 ||
                                    parameter.DbType == DbType.UInt64)
                                {
                                    decl.AppendLine(String.Format(" {0}  int ", parameter.ParameterName));
                                    select.AppendLine(String.Format(" select {0}={1}",
                                        StrHelepr.Obj2StrTrim(parameter.ParameterName), (parameter.Value ?? "无")));
                                }
                                else if (parameter.DbType == DbType.Date)
                                {
                                    decl.AppendLine(String.Format(" {0} date", parameter.ParameterName));
                                    select.AppendLine(String.Format(" select {0}='{1}'",
                                        StrHelepr.Obj2StrTrim(parameter.ParameterName), (parameter.Value ?? "无")));
                                }
                                else if (parameter.DbType == DbType.DateTime || parameter.DbType == DbType.DateTime2)
                                {
                                    decl.AppendLine(String.Format(" {0} datetime ", parameter.ParameterName));
                                    select.AppendLine(String.Format(" select {0}='{1}'",
                                        StrHelepr.Obj2StrTrim(parameter.ParameterName), (parameter.Value ?? "无")));
                                }
                                else
                                {
                                    // Any other type, strings included, is declared varchar(100)
                                    // and its value is written in single quotes.
                                    decl.AppendLine(String.Format(" {0} varchar(100) ", parameter.ParameterName));
                                    select.AppendLine(String.Format(" select {0}='{1}'",
                                        StrHelepr.Obj2StrTrim(parameter.ParameterName), (parameter.Value ?? "无")));
                                }
                            }
                            catch (Exception exp)
                            {
                                LogHelper.LogError(exp, LogCatagories.SQL);
                            }
                        }

                        // All declares are written before all selects, so every variable is
                        // declared before any is assigned.
                        sb.AppendLine(decl.ToString());
                        sb.AppendLine(select.ToString());
                    }
                    catch (Exception exp)
                    {
                        LogHelper.LogError(exp, LogCatagories.SQL);
                    }
                }

                // The Password and Pwd keys are removed before the connection string goes into the
                // log.
                if (null != cmd.Connection) sb.AppendLine("--SQL:" + HidePassword(cmd.Connection.ConnectionString));

                sb.AppendLine(cmd.CommandText);

                // The caller description is inserted at the front so it heads the message, ahead
                // of the parameter script and the command text.
                sb.Insert(0, methodDesc);
                sb.AppendLine();
		        if (null != ex)
		        {
                    SqlLog(sb.ToString(), ex);
                    // The exception is logged here as well as inside SqlLog(string, Exception), so
                    // it appears twice.
                    LogHelper.LogError(ex, LogCatagories.SQL);
                }
		        else
		        {
                    SqlLog(sb.ToString());
                }
		    }
		    catch (Exception exp)
		    {
		        // A failure while building the script is logged and swallowed, so logging does not
		        // stop the database call.
		        LogHelper.LogError(exp, LogCatagories.SQL);
		    }
		}

		/// <summary>
		/// Parses the connection string into key/value pairs, drops the two password keys and
		/// rebuilds the string; all other keys are kept.
		/// </summary>
		private static string HidePassword(string connectionString)
		{
			var builder = new DbConnectionStringBuilder();
			builder.ConnectionString = connectionString;
			builder.Remove("Password");
			builder.Remove("Pwd");
			return builder.ConnectionString;
		}
	    #endregion

	}


}
