/*
 * Tests the web payment clients and IniFiles against a Gateway run in-process on a loopback port.
 * GatewayFixture starts one gateway for the whole test class, and through FUBEI_API_URL it points
 * FubeiSDK at the gateway's /fubei path. TalbeRo_WebPay reaches the gateway through the url passed
 * to it, and Caibo_WebPay through Api_Domain. Each WebPayTests instance gets its own temp folder
 * for ini files. Large amounts (1200.00, 1500.00) take the gateway's waiting paths, and refunds
 * are checked against what remains refundable on the order.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using FubeiOpenApiDemo.Api.Request;
using FubeiOpenApiDemo.Api.Response;
using Newtonsoft.Json;
using ObdeRia;
using PayGateway;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The stand-in gateway on a free port of 127.0.0.1; the Fubei SDK stand-in is pointed at it.
    /// </summary>
    public class GatewayFixture : IDisposable
    {
        /// <summary>
        /// The gateway is built with these credentials; clients built with the same values pass
        /// signing, and "wrong" as key or secret gives a signature error.
        /// </summary>
        public const string VendorSn = "V-100", VendorKey = "vendor-key", CaiboApp = "cb-app", CaiboKey = "cb-key",
            FubeiApp = "fb-app", FubeiSecret = "fb-secret";
        public readonly string Url;
        readonly Gateway gateway;

        public GatewayFixture()
        {
            // Binding port 0 lets the OS choose a free port; the probe is stopped so the gateway
            // can bind that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            gateway = new Gateway(port, VendorSn, VendorKey, CaiboApp, CaiboKey, FubeiApp, FubeiSecret);
            gateway.Start();
            Url = "http://127.0.0.1:" + port;
            // Environment variables are process-wide, so this setting holds for every test in the
            // process.
            Environment.SetEnvironmentVariable("FUBEI_API_URL", Url + "/fubei");
        }

        public void Dispose()
        {
            // Runs once, after all tests in the class, and stops the shared gateway.
            gateway.Stop();
        }
    }

    public class WebPayTests : IClassFixture<GatewayFixture>
    {
        const string Code = "134567890123456789";
        readonly string url;
        /// <summary>
        /// Ends with a separator, so file names are appended directly, as in folder +
        /// "terminal.ini".
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "pay-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

        public WebPayTests(GatewayFixture fixture)
        {
            url = fixture.Url;
            Directory.CreateDirectory(folder);
        }

        static string No()
        {
            // "N" plus 12 hex digits of a GUID makes a fresh order number for every call.
            return "N" + Guid.NewGuid().ToString("N").Substring(0, 12);
        }

        static PayReq FubeiPay(string amount, string code)
        {
            return new PayReq { orderNo = No(), realAmt = amount, payerAccount = code };
        }

        [Fact]
        public void FubeiPaysAndPollsUntilPaid()
        {
            FubeiSDK sdk = new FubeiSDK(GatewayFixture.FubeiApp, GatewayFixture.FubeiSecret);
            Result result;
            PayReq small = FubeiPay("12.50", Code);
            Assert.True(sdk.OrderPay(small, out result));
            // On success, return_code carries the order number back.
            Assert.Equal(small.orderNo, result.return_code);

            PayReq large = FubeiPay("1200.00", Code);
            // The large amount also ends in success with its own order number.
            Assert.True(sdk.OrderPay(large, out result));
            Assert.Equal(large.orderNo, result.return_code);

            Assert.False(sdk.OrderPay(FubeiPay("12.50", "12345"), out result));
            // The error text includes the rejected code.
            Assert.Equal("条码错误: 12345", result.err_msg);

            Assert.False(new FubeiSDK(GatewayFixture.FubeiApp, "wrong").OrderPay(FubeiPay("12.50", Code), out result));
            Assert.Equal("签名错误", result.err_msg);

            // JSON fields use snake_case: merchant_id maps to MerchantId. GoodsDetailEntity writes
            // cost_price as 0 and keeps goods_detail as null rather than leaving it out.
            Assert.Equal(1182910, JsonConvert.DeserializeObject<AOrderPayResultEntity>("{\"merchant_id\":1182910}").MerchantId);
            Assert.Equal("{\"cost_price\":0,\"receipt_id\":\"R1\",\"goods_detail\":null}", JsonConvert.SerializeObject(new GoodsDetailEntity { ReceiptId = "R1" }));
        }

        [Fact]
        public void FubeiRefundsUpToThePaidAmount()
        {
            FubeiSDK sdk = new FubeiSDK(GatewayFixture.FubeiApp, GatewayFixture.FubeiSecret);
            Result result;
            PayReq small = FubeiPay("20.00", Code);
            sdk.OrderPay(small, out result);
            Assert.True(sdk.Refund(small.orderNo, No(), 15m, out result));
            Assert.Equal(small.orderNo, result.return_code);
            // Of the 20.00 paid, 15 has been refunded and 5.00 remains, so 5.01 is refused with
            // the amount in the message.
            Assert.False(sdk.Refund(small.orderNo, No(), 5.01m, out result));
            Assert.Equal("退款金额超过可退金额: 5.01", result.err_msg);

            PayReq large = FubeiPay("1500.00", Code);
            sdk.OrderPay(large, out result);
            Assert.True(sdk.Refund(large.orderNo, No(), 1500m, out result));
            Assert.Equal(large.orderNo, result.return_code);
        }

        TalbeRo_WebPay Terminal()
        {
            // activate must come before Start; it writes the terminal's keys to terminal.ini under
            // StartupPath.
            TalbeRo_WebPay pay = new TalbeRo_WebPay(GatewayFixture.VendorSn, GatewayFixture.VendorKey, "ACT-1", url) { StartupPath = folder };
            pay.activate();
            pay.Start();
            return pay;
        }

        static PayParam Param(long amount, string code)
        {
            // Amount is in hundredths: 1250 is reported as total_amount "1250", and the refund
            // error for 1251 shows 12.51.
            return new PayParam { OrderCode = No(), Amount = amount, PayCode = code, Mark = "苹果", Operator = "op1" };
        }

        [Fact]
        public void TerminalIsActivatedIntoIniAndSignsIn()
        {
            TalbeRo_WebPay pay = new TalbeRo_WebPay(GatewayFixture.VendorSn, GatewayFixture.VendorKey, "ACT-1", url) { StartupPath = folder };
            Terminal terminal = pay.activate();
            IniFiles ini = new IniFiles(folder + "terminal.ini");
            // activate stores terminal_sn and terminal_key under the Terminal section.
            Assert.Equal(terminal.terminal_sn, ini.IniReadvalue("Terminal", "terminal_sn"));
            Assert.Equal(terminal.terminal_key, ini.IniReadvalue("Terminal", "terminal_key"));

            pay.Start();
            PayResult result;
            Assert.True(pay.PayCreate(Param(100, Code), out result));
            Assert.True(result.isSuccess);

            var refused = new TalbeRo_WebPay(GatewayFixture.VendorSn, GatewayFixture.VendorKey, "", url) { StartupPath = folder };
            // An empty activation code makes activate throw a plain Exception carrying the
            // gateway's message.
            Assert.Equal("激活码错误", Assert.Throws<Exception>(() => refused.activate()).Message);
        }

        [Fact]
        public void WebPayPaysQueriesRefundsAndCancels()
        {
            TalbeRo_WebPay pay = Terminal();
            PayParam param = Param(1250, Code);
            PayResult result;
            Assert.True(pay.PayCreate(param, out result));
            Assert.True(result.isSuccess);
            Assert.Equal(param.OrderCode, result.Order_No);
            string sn = result.Talbero_No;

            // The lookup takes the terminal's order sn (Talbero_No) and the local order code.
            // QueryResult converts implicitly to both Results and PayResult.
            QueryResult query = pay.QueryCreate(sn, param.OrderCode);
            Assert.Equal("PAID", query.result_code);
            Assert.Equal("订单支付成功", query.error_message);
            Assert.Equal("1250", query.biz_response.data.total_amount);
            Results results = query;
            Assert.Equal("SUCCESS", results.code);
            Assert.Equal(sn, results.data.order_sn);
            Assert.Equal("苹果", results.data.subject);
            PayResult converted = query;
            Assert.True(converted.isSuccess);
            Assert.Equal(param.OrderCode, converted.Order_No);

            // Errors come back as code, a colon, then text; 1251 exceeds the 1250 paid. The
            // refunds of 250 and 1000 that follow add up to 1250, so the order ends fully
            // refunded.
            Assert.False(pay.RefundCreate(No(), sn, param.OrderCode, PayType.ALIPAY, 1251, "op1", out result));
            Assert.Equal("REFUND_AMT_NOT_EQUAL_TOTAL:退款金额超过可退金额: 12.51", result.Error_Text);
            Assert.True(pay.RefundCreate(No(), sn, param.OrderCode, PayType.ALIPAY, 250, "op1", out result));
            Assert.True(result.isSuccess);
            Assert.True(pay.RefundCreate(No(), sn, param.OrderCode, PayType.ALIPAY, 1000, "op1", out result));
            Assert.True(result.isSuccess);
            Assert.Equal("已成功全额退款", pay.QueryCreate(sn, param.OrderCode).error_message);

            // An empty sn with an unknown order converts to a failed PayResult, and to a Results
            // with no code.
            QueryResult missing = pay.QueryCreate("", No());
            PayResult missingResult = missing;
            Assert.False(missingResult.isSuccess);
            Results missingResults = missing;
            Assert.Null(missingResults.code);
            // Without data, the conversions still copy error_code and error_message into
            // PayResult, and biz_response.result_code into Results.code.
            QueryResult noData = Comm.Deserialize<QueryResult>("{\"error_code\":\"UPAY_ORDER_NOT_EXIST\",\"error_message\":\"订单不存在\",\"biz_response\":{\"result_code\":\"FAIL\"}}");
            PayResult noDataResult = noData;
            Assert.Equal("UPAY_ORDER_NOT_EXIST", noDataResult.Error_Code);
            Assert.Equal("订单不存在", noDataResult.Error_Text);
            Results noDataResults = noData;
            Assert.Equal("FAIL", noDataResults.code);

            PayParam other = Param(300, Code);
            pay.PayCreate(other, out result);
            // Cancel uses the sn and order code returned by PayCreate; an empty sn with an unknown
            // order fails.
            Assert.True(pay.Cancel(result.Talbero_No, other.OrderCode, out result));
            Assert.True(result.isSuccess);
            Assert.False(pay.Cancel("", No(), out result));
        }

        [Fact]
        public void WebPayLargeChargeWaitsAndBadCodeIsRefused()
        {
            TalbeRo_WebPay pay = Terminal();
            PayParam param = Param(150000, Code);
            PayResult result;
            // 150000 is 1500.00: PayCreate returns true but isSuccess is false with the
            // not-finished text, and a later query by order code alone shows PAID.
            Assert.True(pay.PayCreate(param, out result));
            Assert.False(result.isSuccess);
            Assert.Equal("支付未完成", result.Error_Text);
            Assert.Equal("PAID", pay.QueryCreate("", param.OrderCode).result_code);

            Assert.False(pay.PayCreate(Param(100, "6228"), out result));
            Assert.Equal("INVALID_BARCODE:条码错误: 6228", result.Error_Text);
        }

        [Fact]
        public void SecondGatewayPaysQueriesRefundsAndCancels()
        {
            // Requests go to Api_Domain, which points at the gateway's /caibo path.
            Caibo_WebPay pay = new Caibo_WebPay(GatewayFixture.CaiboApp, GatewayFixture.CaiboKey, "op1") { Api_Domain = url + "/caibo" };
            // Unlike PayParam, the amount here is a decimal string.
            Caibo_PayParam param = new Caibo_PayParam { billNo = No(), barcode = Code, amount = "12.50", subject = "香蕉" };
            PayResult result;
            Assert.True(pay.PayCreate(param, out result));
            Assert.Equal(param.billNo, result.Order_No);

            QueryResult query = pay.QueryCreate(new Caibo_QueryParam { billNo = param.billNo });
            Assert.Equal("PAY_SUC", query.result_code);
            Assert.Equal("12.50", query.biz_response.data.total_amount);

            var refund = new Caibo_RefundParam { local_order_no = param.billNo, local_refund_no = No() };
            // With no amount given, the whole order is refunded, so a second refund finds 0.00
            // left.
            Assert.True(pay.RefundCreate(refund, out result));
            Assert.True(result.isSuccess);
            Assert.False(pay.RefundCreate(refund, out result));
            Assert.Equal("退款金额超过可退金额: 0.00", result.Error_Text);

            Caibo_PayParam waiting = new Caibo_PayParam { billNo = No(), barcode = Code, amount = "1500.00", subject = "整箱" };
            // 1500.00 makes PayCreate return false with WAIT_PAY. Voucher holds the gateway's
            // number (cbNo), which the query uses and which then reports the order as paid.
            Assert.False(pay.PayCreate(waiting, out result));
            Assert.Equal("WAIT_PAY", result.Error_Code);
            query = pay.QueryCreate(new Caibo_QueryParam { cbNo = result.Voucher });
            Assert.Equal("订单支付成功", query.error_message);
            Assert.True(pay.CancelCreate(new Caibo_CancelParam { local_order_no = waiting.billNo }, out result));
            Assert.True(result.isSuccess);

            Caibo_PayParam large = new Caibo_PayParam { billNo = No(), barcode = Code, amount = "1200.00", subject = "整箱" };
            pay.PayCreate(large, out result);
            pay.QueryCreate(new Caibo_QueryParam { billNo = large.billNo });
            // The 1200.00 order is paid and queried, yet its refund is refused.
            Assert.False(pay.RefundCreate(new Caibo_RefundParam { local_order_no = large.billNo, local_refund_no = No() }, out result));
            Assert.False(result.isSuccess);

            // A wrong key fails signing even on a cancel.
            Assert.False(new Caibo_WebPay(GatewayFixture.CaiboApp, "wrong", "op1") { Api_Domain = url + "/caibo" }
                .CancelCreate(new Caibo_CancelParam { local_order_no = param.billNo }, out result));
            Assert.Equal("签名错误", result.Error_Text);
        }

        [Fact]
        public void IniValuesAreWrittenAndReadBack()
        {
            // The path is passed with backslashes in place of forward slashes.
            IniFiles ini = new IniFiles(folder.Replace('/', '\\') + "till.ini");
            ini.IniWritevalue("Terminal", "terminal_sn", "T-1");
            ini.IniWritevalue("Shop", "name", "一号店");
            // Writing a key again replaces its value; a missing key or section reads back as an
            // empty string, and non-ASCII values come back unchanged.
            ini.IniWritevalue("Terminal", "terminal_sn", "T-2");
            Assert.Equal("T-2", ini.IniReadvalue("Terminal", "terminal_sn"));
            Assert.Equal("一号店", ini.IniReadvalue("Shop", "name"));
            Assert.Equal("", ini.IniReadvalue("Shop", "missing"));
            Assert.Equal("", ini.IniReadvalue("Nowhere", "name"));
        }
    }
}
