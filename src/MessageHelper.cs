/*
 * Builds reply messages through MediII.Common and records outgoing messages as rows of the
 * HL7_SendMessage table.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data;

namespace IL.Common
{
    /// <summary>
    /// 医护消息助手
    /// </summary>
    public class MessageHelper
    {


        /// <summary>
        /// 获取回应消息
        /// </summary>
        public static string SetACK(string messageType, string trriggerEvent, string messageStruct, string sendingApplication, string sendingFaclity,
                                            string receiveApplication, string receiveFacility, string oldMessageID, string errMSG = "", dynamic ack = null, Action<object> action = null)
        {
            // Every argument, including the optional ack object and callback, is forwarded
            // unchanged and in the same order.
            return MediII.Common.MessageHelper.SetACK(
                messageType,
trriggerEvent,
 messageStruct,
 sendingApplication,
 sendingFaclity,
 receiveApplication ,
 receiveFacility ,
 oldMessageID,
 errMSG ,
 ack ,
action );
        }

        /// <summary>
        /// 保存消息到数据库
        /// </summary>
        public static void SaveSendMsg(Database ctx, string msgID, string msgType, string msgHeader, string msgBody, string msgContent)
        {
            // Each call inserts a new row with a fresh GUID key, so saving the same msgID twice
            // gives two rows; SendTime comes from the database server's clock through GETDATE().
            string sql = "INSERT HL7_SendMessage(ID,ScanID,MessageType,SendTime,TaskStatus,RepeatTimes,MsgContent,ReplyContent) values(@ID,@ScanID,@MessageType,GETDATE(),@TaskStatus,@RepeatTimes,@MsgContent,@ReplyContent)";
            System.Data.Common.DbCommand cmd = ctx.GetSqlStringCommand(sql);
            ctx.AddInParameter(cmd, "ID", DbType.String, GUIDHelper.NewGUID());
            ctx.AddInParameter(cmd, "ScanID", DbType.String, msgID);
            ctx.AddInParameter(cmd, "MessageType", DbType.String, msgType);
            // A new row starts with TaskStatus 0 and RepeatTimes 0.
            ctx.AddInParameter(cmd, "TaskStatus", DbType.Int32, 0);
            ctx.AddInParameter(cmd, "RepeatTimes", DbType.Int32, 0);
            ctx.AddInParameter(cmd, "MsgContent", DbType.String, msgContent);
            // ReplyContent holds header and body joined with no separator, e.g. "H" and "B" give
            // "HB", while msgContent goes to MsgContent.
            ctx.AddInParameter(cmd, "ReplyContent", DbType.String, msgHeader + msgBody);
            // Runs at once on the given Database; any exception propagates to the caller.
            ctx.ExecuteNonQuery(cmd);
        }
    }
}
