/*
 * Tests the MTScale code that builds the scale download files and runs scale tasks. Each test runs
 * with a new temporary folder as the process working folder, because info.txt and the xml folder
 * are read and written relative to it. CreateFiles writes the device list, the item data, the
 * command and the task files in that order, and SendScale and CheckResult then work on those
 * files. The task id counter in info.txt carries the ids from one call to the next.
 */
using System;
using System.Data;
using System.IO;
using System.Xml;
using MTScale;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test runs in its own working folder holding an empty xml folder.
    /// </summary>
    public class MTScaleTests : IDisposable
    {
        /// <summary>
        /// Saved so that Dispose can put the process back in its earlier working folder after each
        /// test.
        /// </summary>
        readonly string previous = Environment.CurrentDirectory;
        readonly string folder = Path.Combine(Path.GetTempPath(), "scale-" + Guid.NewGuid().ToString("N"));

        public MTScaleTests()
        {
            Directory.CreateDirectory(Path.Combine(folder, "xml"));
            Environment.CurrentDirectory = folder;
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = previous;
        }

        XmlDocument Load(string name)
        {
            XmlDocument doc = new XmlDocument();
            // Reads from folder/xml, where the BillXml files end up because folder is the working
            // folder.
            doc.Load(Path.Combine(folder, "xml", name));
            return doc;
        }

        static void CreateFiles()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("IsStorage", typeof(int));
            dt.Columns.Add("isuse");
            dt.Columns.Add("FNumber");
            dt.Columns.Add("prmc");
            dt.Columns.Add("lsj");
            dt.Rows.Add(1, "101", "F-101", "苹果", "12.50");
            // IsStorage 0 keeps row 102 out of Data1.xml, which is why only three items come back.
            dt.Rows.Add(0, "102", "F-102", "停用", "1.00");
            dt.Rows.Add(1, "103", "F-103", "香蕉", "6.80");
            // The < and & in this row must be escaped in the XML and come back unchanged when
            // read.
            dt.Rows.Add(1, "104", "F<104>", "果&蔬", "3.00");
            BillXml.CreateDeviceXml("127.0.0.1", "3001", "bCom", "7", "2");
            BillXml.CreateDataXml(dt);
            BillXml.CreateCommandXml();
            BillXml.CreateTaskXml();
        }

        [Fact]
        public void TaskIdsCountUpInInfoTxt()
        {
            // A task id is the date without zero padding followed by a counter from info.txt.
            string day = DateTime.Now.ToString("yyyyMd");
            string first = Common.GetTaskID();
            string second = Common.GetTaskID();
            Assert.Equal(day + "1", first);
            Assert.Equal(day + "2", second);
            // After handing out 1 and 2 the file holds 3, so info.txt keeps the next number to
            // give.
            Assert.Equal("3", File.ReadAllText(Path.Combine(folder, "info.txt")));
        }

        [Fact]
        public void DownloadFilesHoldWhatTheCallerGave()
        {
            CreateFiles();
            XmlDocument devices = Load("devicelist.xml");
            Assert.Equal("7", devices.SelectSingleNode("/Devices/Scale/DeviceID").InnerText);
            Assert.Equal("2", devices.SelectSingleNode("/Devices/Scale/ScaleNo").InnerText);
            XmlNode network = devices.SelectSingleNode("/Devices/Scale/ConnectParams/NetworkParams");
            Assert.Equal("127.0.0.1", network.Attributes["Address"].Value);
            Assert.Equal("3001", network.Attributes["Port"].Value);

            XmlNodeList items = Load("Data1.xml").SelectNodes("/Data/Item");
            Assert.Equal(3, items.Count);
            Assert.Equal("101", items[0].SelectSingleNode("PLU").InnerText);
            Assert.Equal("F-101", items[0].SelectSingleNode("AlternativeItemIDs/AlternativeItemID").InnerText);
            Assert.Equal("苹果", items[0].SelectSingleNode("Descriptions/Description").InnerText);
            // Item 1 is row 103 because row 102 was left out.
            Assert.Equal("6.80", items[1].SelectSingleNode("ItemPrices/ItemPrice").InnerText);
            Assert.Equal("F<104>", items[2].SelectSingleNode("AlternativeItemIDs/AlternativeItemID").InnerText);
            Assert.Equal("果&蔬", items[2].SelectSingleNode("Descriptions/Description").InnerText);

            Assert.Equal("Data1.xml", Load("Command1.xml").SelectSingleNode("/Commands/Command/DataFile").InnerText);
            XmlDocument task = Load("task.xml");
            // BillXml.TaskID holds the id of the task file written last.
            Assert.Equal(BillXml.TaskID, task.SelectSingleNode("/MTTask/TaskID").InnerText);
            Assert.Equal("DeviceList.xml", task.SelectSingleNode("/MTTask/DataFile").InnerText);
        }

        [Fact]
        public void SendScaleCompletesAndReportsAMissingFile()
        {
            CreateFiles();
            string result = MTscale.SendScale();
            Assert.Contains("<TaskID>" + BillXml.TaskID + "</TaskID>", result);
            Assert.Contains("<TaskStatus>Complete</TaskStatus>", result);
            // CheckResult gives "1" for a completed task and the error text otherwise.
            Assert.Equal("1", BillXml.CheckResult());

            CreateFiles();
            // Without the data file, the task still runs but ends in Error, and its message names
            // the file it could not read.
            File.Delete(Path.Combine(folder, "xml", "Data1.xml"));
            Assert.Contains("<TaskStatus>Error</TaskStatus>", MTscale.SendScale());
            Assert.Equal("Cannot read file: Data1.xml", BillXml.CheckResult());
        }

        [Fact]
        public void ScaleListReturnsTheTaskResult()
        {
            // This file's TaskID is "list", yet the expected answer carries the next id from
            // info.txt, so GetScaleList takes a new task id instead of using the one in the file.
            File.WriteAllText(Path.Combine(folder, "xml", "getScaleList.xml"),
                "<MTTask><TaskID>list</TaskID><TaskType>4</TaskType><DataFile>devicelist.xml</DataFile></MTTask>");
            CreateFiles();
            string id = DateTime.Now.ToString("yyyyMd") + File.ReadAllText(Path.Combine(folder, "info.txt"));
            Assert.Equal("<MTTaskResult><TaskID>" + id + "</TaskID><TaskStatus>Complete</TaskStatus></MTTaskResult>",
                MTscale.GetScaleList(""));
        }
    }
}
