/*
 * Runs the database helpers against a live MySQL table HL7_SendMessage, reached through connection
 * string IL.Common, so every test shares that table's state. Each test keys its rows by a fresh
 * GUID ScanID, or clears its own UE- rows first, so other runs and tests do not disturb its
 * counts. SaveSendMsg writes the rows, the DB-prefixed calls on Database and the SqlDataAccess
 * calls run commands, and TestLog reads back the log file those calls write. UEHelper builds
 * queries from the properties of the nested SendMessage class.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Linq;
using Microsoft.Practices.EnterpriseLibrary.Data;
using MySqlConnector;
using Xunit;

namespace IL.Common.Tests
{
    public class DatabaseTests
    {
        /// <summary>
        /// Property names match the selected column names, so mapping rows to objects by column
        /// name fills each one; SendTime is nullable so that a NULL column can stay unset.
        /// </summary>
        public class SendMessage
        {
            /// <summary>
            /// Ends with a space so that a WHERE clause can be appended directly, as the callers of
            /// ByScanID do.
            /// </summary>
            public static string SelectStr = "SELECT ID,ScanID,MessageType,SendTime,TaskStatus,RepeatTimes,MsgContent,ReplyContent FROM HL7_SendMessage ";
            public string ID { get; set; }
            public string ScanID { get; set; }
            public string MessageType { get; set; }
            public DateTime? SendTime { get; set; }
            public int TaskStatus { get; set; }
            public int RepeatTimes { get; set; }
            public string MsgContent { get; set; }
            public string ReplyContent { get; set; }
        }

        private readonly Database db = new Database(ConfigurationManager.ConnectionStrings["IL.Common"].ConnectionString, MySqlConnectorFactory.Instance);

        /// <summary>
        /// Builds a text command with its ScanID parameter; callers add any further parameters
        /// before running it.
        /// </summary>
        private DbCommand ByScanID(string sql, string scanID)
        {
            DbCommand cmd = db.DBGetSqlStringCommand(sql);
            db.DBAddInParameter(cmd, "ScanID", DbType.String, scanID);
            return cmd;
        }

        [Fact]
        public void SaveSendMsgAddsOneRowEachTime()
        {
            string msgID = GUIDHelper.NewGUID();
            // Saving the same ScanID twice must give two rows, not one overwritten row.
            MessageHelper.SaveSendMsg(db, msgID, "ADT^A01", "<head/>", "<body/>", "MSH|1");
            MessageHelper.SaveSendMsg(db, msgID, "ADT^A01", "<head/>", "<body/>", "MSH|1");

            DataTable rows = db.DBExecuteDataSet(ByScanID(SendMessage.SelectStr + "WHERE ScanID = @ScanID", msgID)).Tables[0];
            Assert.Equal(2, rows.Rows.Count);
            DataRow row = rows.Rows[0];
            Assert.Equal("ADT^A01", row["MessageType"]);
            // SaveSendMsg stores head and body joined in ReplyContent and its last argument in
            // MsgContent, and TaskStatus and RepeatTimes start at 0.
            Assert.Equal("<head/><body/>", row["ReplyContent"]);
            Assert.Equal("MSH|1", row["MsgContent"]);
            Assert.Equal(0, Convert.ToInt32(row["TaskStatus"]));
            Assert.Equal(0, Convert.ToInt32(row["RepeatTimes"]));
            // Five minutes either way allows for a clock difference between the database server
            // and the test machine.
            Assert.InRange((DateTime)row["SendTime"], DateTime.Now.AddMinutes(-5), DateTime.Now.AddMinutes(5));
            Assert.NotEqual(rows.Rows[0]["ID"], rows.Rows[1]["ID"]);
        }

        [Fact]
        public void SqlAccessRunsAndLogsEachCommand()
        {
            string msgID = GUIDHelper.NewGUID();
            MessageHelper.SaveSendMsg(db, msgID, "ORM^O01", "h", "b", "c");

            DbCommand update = ByScanID("UPDATE HL7_SendMessage SET TaskStatus = @TaskStatus WHERE ScanID = @ScanID", msgID);
            db.DBAddInParameter(update, "TaskStatus", DbType.Int32, 2);
            Assert.Equal(1, db.DBExecuteNonQuery(update));
            // The command's text must appear in the log entry that holds it, so each command that
            // runs is logged.
            Assert.Contains("UPDATE HL7_SendMessage SET TaskStatus", TestLog.Entry("SET TaskStatus = @TaskStatus"));

            Assert.Equal(2, Convert.ToInt32(db.DBExecuteScalar(ByScanID("SELECT TaskStatus FROM HL7_SendMessage WHERE ScanID = @ScanID", msgID))));
            Assert.IsType<DateTime>(db.DBExecuteScalar(CommandType.Text, "SELECT GETDATE()"));
            using (IDataReader reader = db.DBExecuteReader(ByScanID("SELECT MessageType FROM HL7_SendMessage WHERE ScanID = @ScanID", msgID)))
            {
                Assert.True(reader.Read());
                Assert.Equal("ORM^O01", reader.GetString(0));
            }
            Assert.Equal(1, db.DBExecuteDataSet(ByScanID("SELECT ID FROM HL7_SendMessage WHERE ScanID = @ScanID", msgID)).Tables[0].Rows.Count);
            Assert.NotEmpty(db.DBExecuteSqlStringAccessor<SendMessage>(SendMessage.SelectStr));

            // SqlDataAccess takes the Database as its first argument and must give the same
            // results as the DB-prefixed calls.
            Assert.Equal(1, SqlDataAccess.ExecuteNonQuery(db, ByScanID("UPDATE HL7_SendMessage SET RepeatTimes = 1 WHERE ScanID = @ScanID", msgID)));
            Assert.Equal(1, Convert.ToInt32(SqlDataAccess.ExecuteScalar(db, ByScanID("SELECT RepeatTimes FROM HL7_SendMessage WHERE ScanID = @ScanID", msgID))));
            Assert.IsType<DateTime>(SqlDataAccess.ExecuteScalar(db, CommandType.Text, "SELECT GETDATE()"));
            using (IDataReader reader = SqlDataAccess.ExecuteReader(db, ByScanID("SELECT ScanID FROM HL7_SendMessage WHERE ScanID = @ScanID", msgID)))
                Assert.True(reader.Read());
            Assert.NotEmpty(SqlDataAccess.ExecuteSqlStringAccessor<SendMessage>(db, SendMessage.SelectStr));
        }

        [Fact]
        public void AFailingCommandIsLoggedAndRethrown()
        {
            string table = "NoSuchTable" + GUIDHelper.NewGUID();
            // The provider's MySqlException reaches the caller unchanged, after the failure is
            // logged under the SQL category at Verbose severity.
            Assert.Throws<MySqlException>(() => db.DBExecuteNonQuery(db.DBGetSqlStringCommand("DELETE FROM " + table)));
            Assert.Contains("Severity: Verbose", TestLog.Entry("SQL消息错误"));
            Assert.Contains("Category: SQL", TestLog.Entry("DELETE FROM " + table));
            Assert.Throws<MySqlException>(() => db.DBExecuteScalar(CommandType.Text, "SELECT * FROM " + table));
            Assert.Contains("ERROR ", TestLog.Entry("SELECT * FROM " + table));
        }

        [Fact]
        public void TypedQueries()
        {
            // Clears rows left by earlier runs, so the counts below see only the two rows saved
            // here.
            db.DBExecuteNonQuery(db.DBGetSqlStringCommand("DELETE FROM HL7_SendMessage WHERE ScanID LIKE 'UE-%'"));
            MessageHelper.SaveSendMsg(db, "UE-1", "UE", "h1", "b1", "first");
            MessageHelper.SaveSendMsg(db, "UE-2", "UE", "h2", "b2", "second");

            // Expected to equal SelectStr without its trailing space, with the columns in the
            // order of the class's properties.
            Assert.Equal("SELECT ID,ScanID,MessageType,SendTime,TaskStatus,RepeatTimes,MsgContent,ReplyContent FROM HL7_SendMessage", UEHelper.GetSelectStr<SendMessage>());
            Assert.Equal(2, UEHelper.GetList<SendMessage>(db, " WHERE ScanID LIKE 'UE-%'").Count);
            // The third argument is the ORDER BY expression; descending ScanID puts UE-2 first.
            Assert.Equal(new[] { "UE-2", "UE-1" }, UEHelper.GetList<SendMessage>(db, " WHERE ScanID LIKE 'UE-%'", "ScanID DESC").Select(m => m.ScanID));
            SendMessage model = UEHelper.GetModel<SendMessage>(db, " WHERE ScanID = 'UE-1'");
            Assert.Equal("first", model.MsgContent);
            Assert.Equal("h1b1", model.ReplyContent);
            Assert.NotNull(model.SendTime);
            // A query that matches no row gives null rather than an exception.
            Assert.Null(UEHelper.GetModel<SendMessage>(db, " WHERE ScanID = 'UE-3'"));
        }
    }
}
