using System;
using System.Data;
using System.IO;
using MTScale;

// Writes the download files for the items given as "PLU name price" triples in the working
// folder's xml\, sends them to the scale and prints the result (1 when complete).
class Program
{
    static void Main(string[] args)
    {
        DataTable dt = new DataTable();
        dt.Columns.Add("IsStorage", typeof(int));
        dt.Columns.Add("isuse");
        dt.Columns.Add("FNumber");
        dt.Columns.Add("prmc");
        dt.Columns.Add("lsj");
        for (int i = 0; i + 2 < args.Length; i += 3)
            dt.Rows.Add(1, args[i], "F" + args[i], args[i + 1], args[i + 2]);

        Directory.CreateDirectory("xml");
        BillXml.CreateDeviceXml("127.0.0.1", "3001", "bCom", "1", "1");
        BillXml.CreateDataXml(dt);
        BillXml.CreateCommandXml();
        BillXml.CreateTaskXml();
        MTscale.SendScale();
        Console.WriteLine(BillXml.CheckResult());
    }
}
