/*
 * Exercises OperateXmlUtil on site config files, on XML strings and against the live service
 * behind WebService. Each site config test uses a fresh site name so that it starts from a new
 * file. It rereads through new OperateXmlUtil objects, so only what was written to disk is seen.
 * Request and reply tests build the Root head and body XML and read processResultCode and
 * processResult from the answer.
 */
using System.Xml;
using Xunit;

namespace IL.Common.Tests
{
    public class XmlTests
    {
        [Fact]
        public void SiteConfigFile()
        {
            string site = "Site" + GUIDHelper.NewGUID();
            var util = new OperateXmlUtil();
            string path = util.GetConfigPath(site, "01");
            // Asking for an employee the new file lacks adds an element named Emp plus the code.
            XmlNode employee = util.GetSiteNode(site, "01", "001");
            Assert.Equal("Emp001", employee.Name);
            XmlNode printer = OperateXmlUtil.GetChildNode(path, employee, "Printer");
            // Both edits report true and must reach the file, as the fresh reader below checks.
            Assert.True(util.SetNodeValue(path, printer, "P1"));
            Assert.True(util.InsertNodeAttribute(path, printer, "port", "9100"));

            XmlNode reread = new OperateXmlUtil().GetSiteNode(site, "01", "001").SelectSingleNode("Printer");
            Assert.Equal("P1", reread.InnerText);
            Assert.Equal("9100", reread.Attributes["port"].Value);

            // A second code appends Emp002 after Emp001 under the same root.
            Assert.NotNull(new OperateXmlUtil().GetSiteNode(site, "01", "002"));
            XmlNode root = new OperateXmlUtil().GetRootNode(path);
            Assert.Equal(new[] { "Emp001", "Emp002" }, new[] { root.ChildNodes[0].Name, root.ChildNodes[1].Name });
            Assert.Equal("P1", root.SelectSingleNode("Emp001/Printer").InnerText);
        }

        [Fact]
        public void ReadContent()
        {
            var util = new OperateXmlUtil();
            // Without a name, the root must be named root exactly, so Root gives null. Naming the
            // root makes it match, and text that is not XML gives null rather than throwing.
            Assert.Equal("1", util.GetContentRootNode("<root><a>1</a></root>").InnerText);
            Assert.Null(util.GetContentRootNode("<Root><a>1</a></Root>"));
            Assert.Equal("2", util.GetContentRootNode("<Root><a>2</a></Root>", "Root").InnerText);
            Assert.Null(util.GetContentRootNode("not xml", "Root"));

            string content = "<list><p id='1' name='Li'/><p id='2' name='Wang'/></list>";
            // With an attribute name, XpathRead gives that attribute of the first match, or null
            // when nothing matches; without one it gives all matching nodes.
            Assert.Equal("Wang", util.XpathRead(content, "//p[@id='2']", "name"));
            Assert.Null(util.XpathRead(content, "//p[@id='3']", "name"));
            Assert.Equal(2, util.XpathRead(content, "//p").Count);
        }

        [Fact]
        public void RequestXml()
        {
            var util = new OperateXmlUtil();
            var head = new XmlDocument();
            head.LoadXml(util.GetMsgHead("QueryVisit", "CERT1"));
            Assert.Equal("QueryVisit", head.SelectSingleNode("/Root/serverName").InnerText);
            Assert.Equal("XML", head.SelectSingleNode("/Root/format").InnerText);
            Assert.Equal("CERT1", head.SelectSingleNode("/Root/certificate").InnerText);
            Assert.Matches("^[0-9a-f]{32}$", head.SelectSingleNode("/Root/msgNo").InnerText);
            // sendCount starts at 0 and msgNo is a new GUID. The body escapes the visit number, so
            // V<1 is written as V&lt;1.
            Assert.Equal("0", head.SelectSingleNode("/Root/sendCount").InnerText);
            Assert.Equal("<Root><visitNo>V&lt;1</visitNo></Root>", util.GetMsgBody("V<1"));
        }

        [Fact]
        public void IsSuccessOnlyForAA()
        {
            var util = new OperateXmlUtil();
            string code = null, result = null;
            // Only AA counts as success, and code and result are filled from the answer either
            // way.
            Assert.True(util.isSuccess("<root><processResultCode>AA</processResultCode><processResult>ok</processResult></root>", ref code, ref result));
            Assert.Equal("ok", result);
            Assert.False(util.isSuccess("<root><processResultCode>AE</processResultCode><processResult>no visit</processResult></root>", ref code, ref result));
            Assert.Equal("AE", code);
            Assert.Equal("no visit", result);
        }

        [Fact]
        public void CallTheService()
        {
            var util = new OperateXmlUtil();
            string answer = new WebService().TestInterface(util.GetMsgHead("QueryVisit", "CERT1"), util.GetMsgBody("V2026"));
            string code = null, result = null;
            Assert.True(util.isSuccess(answer, ref code, ref result), result);
            // The service's result echoes the head fields and the visit number it received.
            Assert.Contains("serverName=QueryVisit", result);
            Assert.Contains("certificate=CERT1", result);
            Assert.Contains("visitNo=V2026", result);

            // A head without serverName is answered with AE and a result that names the missing
            // field.
            answer = new WebService().TestInterface("<Root><format>XML</format></Root>", util.GetMsgBody("V2026"));
            Assert.False(util.isSuccess(answer, ref code, ref result));
            Assert.Equal("AE", code);
            Assert.Contains("serverName", result);
        }
    }
}
