using System;
using System.IO;
using ObdeRia;

// ObdeRiaExample.exe gatewayUrl vendorSn vendorKey activationCode: activates a terminal (kept in
// terminal.ini in the working folder), signs it in, then pays, queries and refunds one order.
class Program
{
    static void Main(string[] args)
    {
        TalbeRo_WebPay pay = new TalbeRo_WebPay(args[1], args[2], args[3], args[0]);
        pay.StartupPath = Directory.GetCurrentDirectory() + Path.DirectorySeparatorChar;
        pay.activate();
        pay.Start();

        PayParam param = new PayParam { OrderCode = "EX" + DateTime.Now.ToString("yyyyMMddHHmmss"), Amount = 1250, PayCode = "134567890123456789", Mark = "example" };
        PayResult result;
        pay.PayCreate(param, out result);
        Console.WriteLine("paid:     " + result);

        QueryResult query = pay.QueryCreate(result.Talbero_No, param.OrderCode);
        Console.WriteLine("queried:  " + query.result_code + " " + query.error_message + ", " + query.biz_response.data.total_amount + " fen");

        pay.RefundCreate(param.OrderCode + "R", result.Talbero_No, param.OrderCode, param.type, param.Amount, "example", out result);
        Console.WriteLine("refunded: " + result);
    }
}
