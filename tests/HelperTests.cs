/*
 * Exercises ObdeRia's helpers: the table that maps return codes to messages, the two log writers,
 * and the reading of XML and JSON answers into typed objects. It also covers both login XML
 * layouts, for success and for refusal. The tests share no state except the pay log file, which
 * sits in a fixed place under the application folder.
 */
using System;
using System.IO;
using System.Web.Script.Serialization;
using ObdeRia;
using Xunit;

namespace Tests
{
    public class HelperTests
    {
        [Fact]
        public void ReturnParamsMapCodesToMessages()
        {
            var table = ReturnParams.GetReturnParams();
            Assert.Equal("条码错误!", table["INVALID_BARCODE"]);
            Assert.Equal("支付成功", table["Pay Success"]);
            // After one caller's copy is edited, a second call still has the key, so edits to a
            // returned table never reach later callers.
            table.Remove("INVALID_BARCODE");
            Assert.True(ReturnParams.GetReturnParams().ContainsKey("INVALID_BARCODE"));
        }

        [Fact]
        public void LogsAppendToRealFiles()
        {
            // A new Guid folder that does not exist yet, so this test also shows that Setlog
            // creates the missing folders.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "logs");
            log.Setlog(dir, "第一行");
            log.Setlog(dir, "second");
            string[] lines = File.ReadAllText(Path.Combine(dir, "log.txt")).Split(new[] { "\r\n" }, StringSplitOptions.None);
            // Two entries, each ending in CRLF, split into three pieces, the last one empty, which
            // proves that every entry ends with a line break.
            Assert.Equal(3, lines.Length);
            Assert.StartsWith("[", lines[0]);
            // Each entry is a bracketed prefix, two spaces, and then the message.
            Assert.EndsWith("]  第一行", lines[0]);
            Assert.EndsWith("]  second", lines[1]);

            // The pay log is a per-day file shared with other runs, so a unique text and Contains
            // are used instead of comparing the whole file.
            string text = "paylog-" + Guid.NewGuid();
            Comm.SetLog(text);
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log", "pay" + DateTime.Now.ToString("yyyyMMdd") + ".txt");
            Assert.Contains(text, File.ReadAllText(file));
        }

        [Fact]
        public void XmlAndJsonAnswersAreRead()
        {
            // Nested elements map onto the nested orderInfo.order object, and totalAmt stays the
            // string "150".
            PayRet pay = Tool.DeserializeToObject<PayRet>("<?xml version=\"1.0\"?><data><return_code>S</return_code>"
                + "<orderInfo><order><orderNo>A1</orderNo><status>0</status><totalAmt>150</totalAmt></order></orderInfo></data>");
            Assert.Equal("S", pay.return_code);
            Assert.Equal("A1", pay.orderInfo.order.orderNo);
            Assert.Equal("150", pay.orderInfo.order.totalAmt);

            Terminal terminal = Comm.Deserialize<Terminal>("{\"terminal_sn\":\"T-1\",\"terminal_key\":\"密钥\"}");
            Assert.Equal("T-1", terminal.terminal_sn);
            Assert.Equal("密钥", terminal.terminal_key);

            // ToString must give JSON that JavaScriptSerializer can read back, including the
            // isSuccess flag set by the constructor.
            PayResult result = new PayResult(true) { Order_No = "B2", Error_Text = "无" };
            var back = new JavaScriptSerializer().Deserialize<PayResult>(result.ToString());
            Assert.True(back.isSuccess);
            Assert.Equal("B2", back.Order_No);
            Assert.Equal("无", back.Error_Text);
        }

        [Fact]
        public void LoginAnswersAreReadForSuccessAndFailure()
        {
            // On success the fields come from loginInfo and its nested commonLoginInfo, which end
            // up in logininfo.commoninfo.
            XLoginRet ok = Comm.GetFromXml("<data><return_code>S</return_code><loginInfo><nowDate>20261218</nowDate>"
                + "<nowDateStr>2026-12-18</nowDateStr><commonLoginInfo><merchantId>m1</merchantId><merchantNo>M01</merchantNo>"
                + "<merchantName>店</merchantName><departmentId>d1</departmentId><departmentNo>D01</departmentNo>"
                + "<departmentName>部</departmentName><operatorId>o1</operatorId><operatorNo>O01</operatorNo>"
                + "<operatorCn>张三</operatorCn></commonLoginInfo><partnerKey>PK</partnerKey></loginInfo></data>");
            Assert.True(ok.Success);
            Assert.Equal("PK", ok.logininfo.partnerKey);
            Assert.Equal("D01", ok.logininfo.commoninfo.departmentNo);
            Assert.Equal("张三", ok.logininfo.commoninfo.operatorCn);

            // On refusal, err_code and err_msg sit directly under data and there is no loginInfo.
            XLoginRet refused = Comm.GetFromXml("<data><return_code>F</return_code><err_code>1001</err_code><err_msg>密码错误</err_msg></data>");
            Assert.False(refused.Success);
            Assert.Equal("1001", refused.err_code);
            Assert.Equal("密码错误", refused.err_msg);

            string[] names = { "merchantCode", "merchantName", "merchantId", "operatorId", "operatorName", "appId", "role", "key",
                "loginTime", "permission", "code", "msg" };
            string info = "";
            // Each element holds its own name plus "-v", so a field that was read from the wrong
            // element would fail its check.
            foreach (string name in names) info += "<" + name + ">" + name + "-v</" + name + ">";
            XLoginRet20 ok20 = Comm.GetFromXml20("<data><return_code>S</return_code><loginInfo>" + info + "</loginInfo></data>");
            Assert.True(ok20.Success);
            Assert.Equal("key-v", ok20.logininfo.key);
            Assert.Equal("msg-v", ok20.logininfo.msg);
            // A refusal without loginInfo still parses, with Success false.
            Assert.False(Comm.GetFromXml20("<data><return_code>F</return_code></data>").Success);
        }
    }
}
