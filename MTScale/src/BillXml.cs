/*
 * Builds the XML files in the xml folder under the current directory that describe a scale task.
 * task.xml names DeviceList.xml, the device list names Command1.xml, and the command names
 * Data1.xml, which holds the item rows. CreateTaskXml also sets the shared TaskID, which
 * MTscale.SendScale uses to submit and poll the same task, so it has to run before sending.
 * CheckResult later reduces taskResult.xml to "1", an error message or the raw status.
 */
using System;
using System.Text;
using System.IO;
using System.Xml;
using System.Data;
using System.Security;
namespace MTScale
{
    public class BillXml
    {
        /// <summary>
        /// Holds the ID of the task most recently built by CreateTaskXml and stays empty until
        /// then. MTscale.SendScale reads it, so both sides refer to the same task.
        /// </summary>
        public static string TaskID = "";
        /// <summary>
        /// Creates an element with no namespace, sets its text through InnerText, which escapes
        /// markup characters when saved, and appends it as the last child of parentNode.
        /// </summary>
        public static void CreateNode(XmlDocument xmlDoc, XmlNode parentNode, string name, string value)
        {
            XmlNode node = xmlDoc.CreateNode(XmlNodeType.Element, name, "");
            node.InnerText = value;
            parentNode.AppendChild(node);
        }
        /// <summary>
        /// 生成任务XML文件
        /// </summary>
        public static void CreateTaskXml()
        {
          
            string fileName = Environment.CurrentDirectory + @"\xml\task.xml";
            if (File.Exists(fileName)) File.Delete(fileName);
            // Common.GetTaskID also advances the counter in info.txt, so each call produces a new
            // ID.
            TaskID = Common.GetTaskID();
            XmlDocument doc = new XmlDocument();
            XmlNode node = doc.CreateXmlDeclaration("1.0", "utf-8", "");
            doc.AppendChild(node);
            XmlNode root = doc.CreateElement("MTTask");
            doc.AppendChild(root);
            CreateNode(doc, root, "TaskID", TaskID);
            CreateNode(doc, root, "TaskType", "0");
            CreateNode(doc, root, "DataFile", "DeviceList.xml");
            // Any save failure is passed on to the caller.
            try { doc.Save(fileName); }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// 生成DeviceList.xml
        /// </summary>
        public static void CreateDeviceXml(String IP, String Port, String Type, String ID, String No)
        {
            string fileName = Environment.CurrentDirectory + @"\xml\devicelist.xml";
          
            // IP, Port, ID and No are placed into the markup as given. The scale type, network
            // connection, two decimal digits, enabled flag and Command1.xml reference are fixed.
            string buf = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Devices>" +
                          "<Scale>" +
                          "<DeviceID>" + ID + "</DeviceID>" +
                          "<ScaleNo>" + No + "</ScaleNo>" +
                              "<ScaleType>bCom</ScaleType>" +
                              "<ConnectType>Network</ConnectType>" +
                              "<ConnectParams>" +
                                "<NetworkParams Port=\"" + Port + "\" Address=\"" + IP + "\"/>" +
                              "</ConnectParams>" +
                              "<DecimalDigits>2</DecimalDigits>" +
                              "<Enabled>true</Enabled>" +
                              "<DataFile>Command1.xml</DataFile>" +
                          "</Scale>" +
                          "</Devices>";

            // WriteAllText replaces any existing file and writes UTF-8 without a byte order mark,
            // which matches the declaration.
            File.WriteAllText(fileName, buf); 
        }

        /// <summary>
        /// 得到发送结果(成功返回1，错误返回错误信息
        /// </summary>
        public static string CheckResult()
        {
            // Expects taskResult.xml with an MTTaskResult/TaskStatus node, otherwise a
            // NullReferenceException follows. "Error" is matched exactly and returns the
            // ErrorMessage text. "Complete" in any case returns "1". Any other status, such as
            // "Running", is returned unchanged.
            string fileName = Environment.CurrentDirectory + @"\xml\taskResult.xml"; 
            XmlDocument doc = new XmlDocument();
            doc.Load(fileName);
            XmlNode nodeStatus = doc.SelectSingleNode("/MTTaskResult/TaskStatus");
            String status = nodeStatus.InnerText;
            if (status.Equals("Error"))
            {
                return doc.SelectSingleNode("/MTTaskResult/ErrorMessage").InnerText;
            }
            else if (status.ToLower().Equals("complete")) return "1";
            else return status;
        }

        // 传入一个DataTable，生成Data.xml
        public static void CreateDataXml(DataTable dt)
        {
            string fileName = Environment.CurrentDirectory + @"\xml\Data1.xml";
            StringBuilder buf = new StringBuilder();
            buf.Append(@"<?xml version=""1.0"" encoding=""UTF-8""?>");
            buf.Append("<Data>");
            DataRow dr;
            // Only rows whose IsStorage is 1 become items. An empty selection still yields an
            // empty Data element.
            DataRow[] drs = dt.Select("IsStorage=1");
            for (int i = 0; i < drs.Length; i++)
            {
                dr = drs[i];
                buf.Append("<Item>");
                // SecurityElement.Escape turns <, >, &, quotes and apostrophes into entities so
                // cell values cannot break the markup. Column isuse feeds PLU, FNumber the
                // alternative ID, prmc the item name and lsj the price, which is written as CNY
                // per KGM with label format 1.
                buf.Append("<PLU>" + SecurityElement.Escape(dr["isuse"].ToString()) + "</PLU>");
                buf.Append("<AlternativeItemIDs><AlternativeItemID>" + SecurityElement.Escape(dr["FNumber"].ToString()) + "</AlternativeItemID></AlternativeItemIDs>");
                buf.Append("<Descriptions><Description Index=\"0\" Type=\"ItemName\" Language=\"zho\" ID=\"0\">" + SecurityElement.Escape(dr["prmc"].ToString()) + "</Description><Description Type=\"ExtraText\" Language=\"zho\" ID=\"1\"/></Descriptions>");
                buf.Append("<ItemPrices><ItemPrice Index=\"0\" Currency=\"CNY\" Quantity=\"0\" DiscountFlag=\"false\" PriceOverrideFlag=\"false\" UnitDes=\"\" UnitOfMeasureCode=\"KGM\">" + SecurityElement.Escape(dr["lsj"].ToString()) + "</ItemPrice></ItemPrices>");
                buf.Append("<LabelFormats><LabelFormatID Index=\"0\">1</LabelFormatID></LabelFormats>");
                buf.Append("</Item>");
            }
            buf.Append("</Data>");
            File.WriteAllText(fileName, buf.ToString());
        }

        /// <summary>
        /// Writes a single Update command for Item data that points at Data1.xml with ClearData
        /// false. Each call gets a fresh GUID as CommandID.
        /// </summary>
        public static void CreateCommandXml()
        {
            string fileName = Environment.CurrentDirectory + @"\xml\Command1.xml";
           
            StringBuilder buf = new StringBuilder();
            buf.Append(@"<?xml version=""1.0"" encoding=""UTF-8""?>");
            buf.Append("<Commands>");
            buf.Append("<Command>");
            buf.Append("<CommandText>Item</CommandText>");
            buf.Append("<CommandID>" + Guid.NewGuid().ToString() + "</CommandID>");
            buf.Append("<Control>Update</Control>");
            buf.Append("<ClearData>false</ClearData>");
            buf.Append("<DataFile>Data1.xml</DataFile>");
            buf.Append("</Command>");
            buf.Append("</Commands>");
            File.WriteAllText(fileName, buf.ToString());
        }
    }
}
