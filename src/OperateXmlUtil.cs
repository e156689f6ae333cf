/*
 * Reads and writes per-site XML files and XML strings, keeping one element per employee under a
 * Root element and building message head and body fragments. Instance methods share one lazily
 * created XmlDocument that each reading method reloads, so a node returned by one call belongs to
 * that shared document and should be used before the next loading call replaces its contents.
 * Files sit under the relative folder REC, one per site, each holding a Root element with one
 * Emp+empCode child per employee. Most methods catch every exception and return null or false
 * instead.
 */
using System;
using System.Xml;
using System.IO;
using MediII.Common;

///三方服务端的Demo接口,XML处理的Demo实例
namespace IL.Common
{
    /// <summary>
    /// 读写XMLl类
    /// </summary>
    public class OperateXmlUtil
    {
        /// <summary>
        /// Backing field for xmlDoc, the document shared by instance methods.
        /// </summary>
        private XmlDocument _xmlDoc;
        /// <summary>
        /// Relative, so it resolves against the process's current directory.
        /// </summary>
        private string DefaultPath = "REC"; //设置配置文件默认读取位置


        public OperateXmlUtil()
        {
        }

        /// <summary>
        /// 定义一个私密类型的XmlDocument对象,并将其以属性的形式暴露出来
        /// </summary>
        private XmlDocument xmlDoc
        {
            get
            {
                if (_xmlDoc == null)
                {
                    _xmlDoc = new XmlDocument();
                    // A null XmlResolver keeps the document from fetching external DTDs or
                    // entities while loading.
                    _xmlDoc.XmlResolver = null;
                }
                return _xmlDoc;
            }
            set { _xmlDoc = value; }
        }

        /// <summary>
        /// 根据给出的siteName,siteNo,empCode获取定位到的XML节点
        /// </summary>
        /// <param name="siteName">地点信息</param>
        /// <param name="siteNo">地点编号</param>
        /// <param name="empCode">用户工号</param>
        public XmlNode GetSiteNode(string siteName, string siteNo, string empCode)
        {
            try
            {
                // Path is folder/siteName+siteNo.xml, e.g. siteName "A" and siteNo "01" give
                // REC/A01.xml, with the separator of the system it runs on.
                string filePath = Path.Combine(DefaultPath, string.Format("{0}{1}.xml", siteName, siteNo));
                //文件不存在汇创建根节点并创建该员工的子节点
                if (!File.Exists(filePath))
                {
                    // The folder must exist first, since CreateConfigFile does not create it and
                    // would return false.
                    if (!Directory.Exists(DefaultPath))
                        Directory.CreateDirectory(DefaultPath);
                    // The result is not checked; if creation fails, the load below throws and the
                    // method returns null.
                    CreateConfigFile(filePath);
                    XmlNode _oroot = GetRootNode(filePath);
                    // Writes the employee element into the new file at once, e.g. empCode "007"
                    // adds <Emp007> under Root.
                    InsertNode(filePath, _oroot, "Emp" + empCode, string.Empty);
                }

                // GetRootNode loads the file again, so oroot comes from that second load.
                xmlDoc.Load(filePath);
                XmlNode oroot = GetRootNode(filePath);
                // The element name acts as a relative XPath, so only Root's direct children are
                // searched.
                XmlNode empNode = oroot.SelectSingleNode("Emp" + empCode);
                if (empNode == null)
                {
                    // InsertNode saves the shared document back to filePath before the node is
                    // looked up again.
                    InsertNode(filePath, oroot, "Emp" + empCode, string.Empty);
                    empNode = oroot.SelectSingleNode("Emp" + empCode);
                }
                return empNode;
            }
            catch
            {
                // Any failure, such as an unreadable file or an empCode that cannot form an
                // element name, gives null.
                return null;
            }

        }

        /// <summary>
        /// 创建XML配置文件
        /// <param name="filePath">物理路径</param>
        /// </summary>
        public static bool CreateConfigFile(string filePath)
        {
            // Writes <Root/> with no XML declaration, replacing any file already at filePath,
            // using its own document rather than the shared one.
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                XmlNode root = xmlDoc.CreateElement("Root");
                xmlDoc.AppendChild(root);
                xmlDoc.Save(filePath);
                return true;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// 根据XML文件的物理路径获取XML文件的根节点
        /// </summary>
        /// <param name="filePath">xml文件的物理路径</param>
        /// <returns>xml文件的根节点，类型为XmlNode</returns>
        public XmlNode GetRootNode(string filePath)
        {
            try
            {
                // Loads into the shared document; names are case-sensitive, so only a root named
                // "Root" is found, and a missing file gives null.
                xmlDoc.Load(filePath);
                return xmlDoc.SelectSingleNode("Root");
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 根据body或head的XML信息获取XML的根节点
        /// </summary>
        /// <param name="Content">xml内容</param>
        /// <returns>xml的根节点，类型为XmlNode</returns>
        public XmlNode GetContentRootNode(string Content)
        {
            try
            {
                xmlDoc.LoadXml(Content);
                // Looks for lowercase "root"; a document whose root is "Root" gives null here, and
                // other names need the overload taking RootName.
                return xmlDoc.SelectSingleNode("root");
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 根据body或head的XML信息获取XML的根节点
        /// </summary>
        /// <param name="Content">xml内容</param>
        /// <param name="RootName">根节点名称</param>
        /// <returns>xml的根节点，类型为XmlNode</returns>
        public XmlNode GetContentRootNode(string Content, string RootName)
        {
            try
            {
                xmlDoc.LoadXml(Content);
                return xmlDoc.SelectSingleNode(RootName);
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// 通过该节点路径nodePath和属性名称attrName获取XML文件的特定属性的值
        /// </summary>
        /// <param name="nodePath">节点路径，如//PatientInfo[@cardNo=' + cardNo + ']/prescriptionSn</param>
        /// <param name="attrName">属性名称，如title</param>
        /// <returns>返回特定节点的属性值</returns>
        public string XpathRead(string Content, string nodePath, string attrName)
        {
            try
            {
                xmlDoc.LoadXml(Content);
                // A missing node or attribute raises a NullReferenceException that the catch turns
                // into null, as it does with malformed XML.
                return xmlDoc.SelectSingleNode(nodePath).Attributes[attrName].Value;
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// 通过节点路径nodePath获取XML文件的特定节点
        /// </summary>
        /// <param name="nodePath">节点路径，如/servui,/servui/person</param>
        /// <returns>返回特定对象节点</returns>
        public XmlNodeList XpathRead(string Content, string nodePath)
        {
            try
            {
                xmlDoc.LoadXml(Content);
                // No match returns an empty list, while malformed XML or an invalid path returns
                // null.
                return xmlDoc.SelectNodes(nodePath);
            }
            catch
            {
                return null;
            }
        }


        /// <summary>
        /// 获取XML文件发送的BODY部分
        /// </summary>
        public string GetMsgBody(string visitNo)
        {
            try
            {
                // Builds its own document, not the shared one; InnerText escapes markup, e.g.
                // visitNo "A<1" is stored as A&lt;1, and InnerXml carries no XML declaration.
                XmlDocument xmlDoc = new XmlDocument();
                XmlNode root = xmlDoc.CreateElement("Root");
                XmlElement nodeVisitNo = xmlDoc.CreateElement("visitNo");
                nodeVisitNo.InnerText = visitNo;

                root.AppendChild(nodeVisitNo);
                xmlDoc.AppendChild(root);
                return xmlDoc.InnerXml;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Builds a Root element whose children come in fixed order: serverName from funName,
        /// format XML, an empty callOperator, certificate from cert, local sendTime, msgNo as a
        /// 32-character GUID without hyphens, and sendCount 0.
        /// </summary>
        public string GetMsgHead(string funName, string cert)
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                XmlNode root = xmlDoc.CreateElement("Root");
                XmlElement nodeServerName = xmlDoc.CreateElement("serverName");
                nodeServerName.InnerText = funName;

                XmlElement nodeFormat = xmlDoc.CreateElement("format");
                nodeFormat.InnerText = "XML";

                XmlElement nodeCallOperator = xmlDoc.CreateElement("callOperator");

                XmlElement nodeCertificate = xmlDoc.CreateElement("certificate");
                nodeCertificate.InnerText = cert;

                XmlElement nodeSendTime = xmlDoc.CreateElement("sendTime");
                nodeSendTime.InnerText = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                XmlElement nodeMsgNo = xmlDoc.CreateElement("msgNo");
                nodeMsgNo.InnerText = Guid.NewGuid().ToString("N");

                XmlElement nodeSendCount = xmlDoc.CreateElement("sendCount");
                nodeSendCount.InnerText = "0";

                root.AppendChild(nodeServerName);
                root.AppendChild(nodeFormat);
                root.AppendChild(nodeCallOperator);
                root.AppendChild(nodeCertificate);
                root.AppendChild(nodeSendTime);
                root.AppendChild(nodeMsgNo);
                root.AppendChild(nodeSendCount);
                xmlDoc.AppendChild(root);
                return xmlDoc.InnerXml;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 返回是否成功的结果
        /// </summary>
        public bool isSuccess(string msg, ref string ResultCode, ref string Result)
        {
            // Not wrapped in a try: malformed XML, or a missing processResultCode or processResult
            // element, throws to the caller. If only processResult is missing, ResultCode is
            // already set when the exception occurs.
            xmlDoc.LoadXml(msg);
            // The // search takes the first matching element anywhere in the document.
            XmlNode tmpXN = xmlDoc.SelectSingleNode("//processResultCode");
            ResultCode = tmpXN.InnerText;
            tmpXN = xmlDoc.SelectSingleNode("//processResult");
            Result = tmpXN.InnerText;
            // Only the exact, case-sensitive code AA counts as success; any other, e.g. AE, gives
            // false.
            if (ResultCode == "AA")
                return true;
            else
                return false;
        }

        /// <summary>
        /// 获取物理路径根据site参数
        /// </summary>
        public string GetConfigPath(string siteName, string siteNo)
        {
            // Builds the same path GetSiteNode uses, so both point to the same file for a site.
            return Path.Combine(DefaultPath, string.Format("{0}{1}.xml", siteName, siteNo));
        }


        /// <summary>
        /// 插入节点,存在该节点时赋值
        /// </summary>
        /// <param name="configPath">插入的配置文件的物理路径</param>
        /// <param name="ParentNode">父节点</param>
        /// <param name="nodeName">节点的名称</param>
        /// <param name="value">节点的值</param>
        public static bool InsertNode(string configPath, XmlNode ParentNode, string nodeName, string value)
        {
            try
            {
                // Edits and saves the parent's own document, whichever instance loaded it; a null
                // ParentNode throws and gives false.
                XmlDocument xmlDoc = ParentNode.OwnerDocument;//此处ParentNode为xmlDoc操作的节点
                // nodeName serves both as a relative XPath and as an element name, so it must be
                // valid as each.
                XmlNode node = ParentNode.SelectSingleNode(nodeName);
                if (node != null)
                {
                    // Setting InnerText replaces every child of the existing node, not only its
                    // text.
                    node.InnerText = value;
                    // The whole owner document is saved to configPath, which may differ from the
                    // file it was loaded from.
                    xmlDoc.Save(configPath);
                    return true;
                }
                XmlNode cnode = xmlDoc.CreateElement(nodeName);
                cnode.InnerText = value;
                ParentNode.AppendChild(cnode);
                xmlDoc.Save(configPath);
                return true;
            }
            catch
            {
                return false;
            }

        }


        /// <summary>
        /// 为性节点设属性本值
        /// </summary>
        /// <param name="configPath">文件物理路径</param>
        /// <param name="node">该节点</param>
        /// <param name="value">设置的值</param>
        public bool SetNodeValue(string configPath, XmlNode node, string value)
        {
            try
            {
                // Saves the node's own document, as InsertNode does.
                node.InnerText = value;
                node.OwnerDocument.Save(configPath);
                return true;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// 设置节点属性和值
        /// </summary>
        /// <param name="configPath">节点的物理文件地址</param>
        /// <param name="node">该节点</param>
        /// <param name="attributeName">属性名称</param>
        /// <param name="attributeValue">属性值</param>
        public bool InsertNodeAttribute(string configPath, XmlNode node, string attributeName, string attributeValue)
        {
            try
            {
                // A node that is not an element makes the cast throw, giving false; an existing
                // attribute of the same name is overwritten.
                XmlElement element = (XmlElement)node;
                element.SetAttribute(attributeName, attributeValue);
                node.OwnerDocument.Save(configPath);
                return true;
            }
            catch
            {
                return false;
            }

        }


        /// <summary>
        /// 获取节点,如果该节点存在则返回该节点,如果不存在,则创建节点,再返回,前提是父节点存在
        /// </summary>
        /// <param name="configPath">节点所在的文件的物理路径</param>
        /// <param name="parentNode">该节点的父节点</param>
        /// <param name="childNodeName">该节点的名称</param>
        public static XmlNode GetChildNode(string configPath, XmlNode parentNode, string childNodeName)
        {
            try
            {
                // Only the direct children of parentNode are searched.
                XmlNode returnNode = parentNode.SelectSingleNode(childNodeName);
                if (returnNode == null)
                {
                    // InsertNode's result is ignored; if it fails, the second lookup finds nothing
                    // and null is returned.
                    InsertNode(configPath, parentNode, childNodeName, string.Empty);
                    returnNode = parentNode.SelectSingleNode(childNodeName);
                }
                return returnNode;
            }
            catch
            {
                return null;
            }
        }
    }

}
