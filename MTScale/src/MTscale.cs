/*
 * Wraps MTScaleAPI.dll from the dll folder through P/Invoke with ANSI strings. SendScale submits
 * Task.xml under BillXml.TaskID, polls QueryTask until the status is Complete or Error, and then
 * returns the raw TaskResult.xml. GetScaleList starts getScaleList.xml under a fresh task ID and
 * returns a single query response. Strings from QueryTask come back as pointers so they can be
 * copied before being released with Free.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml;
using System.IO;
namespace MTScale
{
   public class MTscale
    {
        [DllImport(@"dll\MTScaleAPI.dll", EntryPoint = "ExecuteTaskInString", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        static extern String ExecuteTaskInString(String szTaskID, String szInput, [MarshalAs(UnmanagedType.Bool)]Boolean bSynch);
        [DllImport(@"dll\MTScaleAPI.dll", EntryPoint = "ExecuteTaskInFile", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern bool ExecuteTaskInFile(String szTaskID, String szInputFile, String szOutputFile, bool bSynch);
        /// <summary>
        /// Returns a native buffer that the caller must copy and then release with Free.
        /// </summary>
        [DllImport(@"dll\MTScaleAPI.dll", EntryPoint = "QueryTask", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        static extern IntPtr QueryTask(String szInput);
        [DllImport(@"dll\MTScaleAPI.dll", EntryPoint = "CancelTask", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        static extern String CancelTask(String szInput);
        [DllImport(@"dll\MTScaleAPI.dll", EntryPoint = "Free", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        static extern void Free(IntPtr p);
        [DllImport(@"dll\MTScaleAPI.dll", EntryPoint = "Release", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        static extern void Release();

        public static string GetScaleList(String szInput)
        {
            // Taking an ID also advances the info.txt counter.
            string id= Common.GetTaskID();
            string redata = "";

            Boolean reresult = ExecuteTaskInFile(id, System.Environment.CurrentDirectory + @"\xml\getScaleList.xml", System.Environment.CurrentDirectory + @"\xml\TaskResult.xml", false);
            // Queries once, right after an asynchronous start, so the reply reflects whatever
            // state the task is in at that moment.
            IntPtr pvalue = QueryTask(id);
            redata = Marshal.PtrToStringAnsi(pvalue);
            Free(pvalue);
            return redata;
        }

        /// <summary>
        /// 发送数据（做成同步）
        /// </summary>
        public static string SendScale()
        {
            string Path = System.Environment.CurrentDirectory;
            string xmlOut = Path + @"\xml\TaskResult.xml";
            // Removes an earlier result so that it cannot be read back as this task's output.
            if (File.Exists(xmlOut)) File.Delete(xmlOut);
            // Expects BillXml.CreateTaskXml to have run first so that TaskID matches the task in
            // Task.xml.
            bool reresult = ExecuteTaskInFile(BillXml.TaskID, Path + @"\xml\Task.xml", xmlOut, false);
            if (!reresult)
            {
                 return "Call ExecuteTaskInFile Error";
               
             }
            string requestXml = "<MTTask><TaskID>" + BillXml.TaskID + "</TaskID><TaskType>98</TaskType></MTTask>";
            // Polls with no delay until TaskStatus is Complete or Error in any case. Replies
            // without MTTaskResult or TaskStatus keep the loop going, and a reply that is not
            // well-formed makes LoadXml throw.
            while (true)
            {
                IntPtr pvalue = QueryTask(requestXml);
                // The string must be copied before Free releases the native buffer it points into.
                String xml = Marshal.PtrToStringAnsi(pvalue);//从地址中把返回值读出来
                Free(pvalue);//释放内存
            
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(xml);
               
                if (doc.SelectSingleNode("MTTaskResult") != null)
                {
                    if (doc.SelectSingleNode("MTTaskResult").SelectSingleNode("TaskStatus") != null)
                        {
                            if ((doc.SelectSingleNode("MTTaskResult").SelectSingleNode("TaskStatus").InnerText.Equals("Complete", StringComparison.OrdinalIgnoreCase)) ||
                                (doc.SelectSingleNode("MTTaskResult").SelectSingleNode("TaskStatus").InnerText.Equals("Error", StringComparison.OrdinalIgnoreCase))
                                )
                            {
                                break;
                            }
                        }
                }
            }
            string resultXml = "";
            // Returns the whole result file unparsed, so Error outcomes also reach the caller as
            // XML.
            using (var streamToRead = new StreamReader(xmlOut))
             {
                resultXml = streamToRead.ReadToEnd();
                streamToRead.Close();
            }
            return resultXml;
        }
    }
}
