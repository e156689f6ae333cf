// One short example: IL.Common called as a program of the HL7 interface calls it.
// Usage: IL.Common.Example.exe <visitNo> <empCode>
using System;
using System.Configuration;
using System.IO;
using System.Xml;
using Microsoft.Practices.EnterpriseLibrary.Data;
using MySqlConnector;

namespace IL.Common.Example
{
    public class SendMessage
    {
        /// <summary>
        /// The three properties match the selected column names, so a row read back fills each of
        /// them by name.
        /// </summary>
        public static string SelectStr = "SELECT ScanID,MessageType,SendTime FROM HL7_SendMessage ";
        public string ScanID { get; set; }
        public string MessageType { get; set; }
        public DateTime SendTime { get; set; }
    }

    static class Program
    {
        static void Main(string[] args)
        {
            // Both arguments are optional; with none given, the run queries visit V0001 for
            // employee 001.
            string visitNo = args.Length > 0 ? args[0] : "V0001";
            string empCode = args.Length > 1 ? args[1] : "001";
            Console.WriteLine("GUID:      " + GUIDHelper.NewGUID());
            Console.WriteLine("Random ID: " + GUIDHelper.GetRandomID());

            var xml = new OperateXmlUtil();
            string head = xml.GetMsgHead("QueryVisit", "CERT01");
            string body = xml.GetMsgBody(visitNo);
            string answer = new WebService().TestInterface(head, body);
            string code = null, result = null;
            // isSuccess fills code and result through the refs from the service's answer, and they
            // feed the ACK below.
            bool success = xml.isSuccess(answer, ref code, ref result);
            Console.WriteLine("Service:   success {0}, {1}: {2}", success, code, result);

            string msgID = GUIDHelper.NewGUID();
            // An empty error text makes SetACK write MSA|AA; on failure the service's result text
            // goes in as the error, giving MSA|AE. msgID is both the acknowledged ID here and the
            // ScanID of the row saved below.
            string ack = MessageHelper.SetACK("ACK", "Q01", "ACK", "IL", "HOSP", "HIS", "HOSP", msgID, success ? "" : result);
            string framed = MLLPHelper.AddMLLP(ack);
            // ACK segments end with CR, so they are shown joined by slashes on one console line.
            Console.WriteLine("ACK:       " + ack.TrimEnd('\r').Replace("\r", " / "));
            // The frame adds one start character and two end characters, so framed.Length is
            // ack.Length + 3, and trimming both ends must give the ACK back.
            Console.WriteLine("MLLP:      {0} bytes framed, trimmed back to the ACK: {1}", framed.Length, MLLPHelper.TrimMLLP(framed, true, true) == ack);

            var db = new Database(ConfigurationManager.ConnectionStrings["IL.Common"].ConnectionString, MySqlConnectorFactory.Instance);
            MessageHelper.SaveSendMsg(db, msgID, "QueryVisit", head, body, answer);
            // Reads back the newest row, which is the one just saved unless another writer saved
            // later.
            SendMessage saved = UEHelper.GetModel<SendMessage>(db, " ORDER BY SendTime DESC LIMIT 1");
            Console.WriteLine("Saved:     {0} {1} at {2:yyyy-MM-dd HH:mm:ss.fff}", saved.ScanID, saved.MessageType, saved.SendTime);

            string path = xml.GetConfigPath("Ward", "01");
            XmlNode employee = xml.GetSiteNode("Ward", "01", empCode);
            // GetChildNode gives the employee's LastVisit node, and SetNodeValue stores the visit
            // number in it and writes the file at path.
            xml.SetNodeValue(path, OperateXmlUtil.GetChildNode(path, employee, "LastVisit"), visitNo);
            Console.WriteLine("Site file: {0}: {1}", path, employee.OuterXml);

            Console.WriteLine("IP:        " + NetHelper.GetIP());
            Console.WriteLine("MAC:       " + NetHelper.GetMacAddress());

            LogHelper.LogInfo("example ran for visit " + visitNo, LogCatagories.General);
            // The same path the log writer builds from appSettings LogFile, relative to the
            // application folder.
            Console.WriteLine("Logged to: " + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["LogFile"]));
        }
    }
}
