/*
 * Makes task IDs from the current date followed by a counter stored in info.txt in the current
 * directory, and advances the counter each time an ID is taken.
 */
using System;
using System.IO;
namespace MTScale
{
    public class Common
    {
        /// <summary>
        /// 算出任务ID
        /// </summary>
        public static string GetTaskID () {
            string id;
            // Parts are not zero-padded. Month 3, day 7 and counter 12 give the year followed by
            // "3712".
            id=DateTime.Now.Year.ToString()+DateTime.Now.Month.ToString()+DateTime.Now.Day.ToString()+GetTaskMaxID();
            SetInfoTxt();
            return id ;
        }
       /// <summary>
       /// 得到Info文本中的最大任务数
       /// </summary>
         private static int GetTaskMaxID() {
            // A missing file is created holding "1".
            if (!File.Exists("info.txt")) CreateInfoTxt();
            string str = File.ReadAllText("info.txt");
            int id;
            try
            {
                id = Int32.Parse(str);
            }
            catch {
                // Content that is not an integer counts as 1.
                id = 1;
            }


            return id;

        }
        private static void CreateInfoTxt() {
            FileInfo info = new FileInfo("info.txt");
            StreamWriter writer = info.CreateText();
            writer.Write('1');
            writer.Close();

        }
        private static void SetInfoTxt()
        {
           
            // Re-reads the counter and stores it plus one, so the next GetTaskID yields the next
            // number.
            int id = GetTaskMaxID();
            File.WriteAllText("info.txt", (id+1).ToString());

        }
    }
}
