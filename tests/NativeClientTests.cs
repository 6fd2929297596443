/*
 * Drives the cashier clients XPaySDK and XLFObdeRia and the swipe client MPaySDK through whole
 * payment flows, asserting on the result objects each client keeps after a call. A client must be
 * given an account and have Start called before its pay, query, refund and approval calls succeed;
 * before that, every call fails with the same login message. No gives each order a fresh number,
 * Element reads one field back out of a request's XML, and Eventually waits for work the client's
 * timer does on another thread. The timer tests cut the timer to one 10 ms tick and wait for a
 * query of the last paid order.
 */
using System;
using System.Threading;
using System.Xml;
using ObdeRia;
using Xunit;

namespace Tests
{
    public class NativeClientTests
    {
        /// <summary>
        /// Payer code shared by every payment; the gateway accepts it, while "6228" is refused as a
        /// bad code.
        /// </summary>
        const string Code = "134567890123456789";

        static string No()
        {
            // "C" plus the first 12 hex digits of a GUID gives a 13-character order number, so
            // orders in one test or across runs never share a number.
            return "C" + Guid.NewGuid().ToString("N").Substring(0, 12);
        }

        static bool Eventually(Func<bool> done)
        {
            // Checks up to 100 times, 50 ms apart (about 5 s), and stops early once the condition
            // holds.
            for (int i = 0; i < 100 && !done(); i++) Thread.Sleep(50);
            // One last check after the loop, so a condition that turns true during the final sleep
            // still counts.
            return done();
        }

        static string Element(string xml, string name)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            // The path is relative to the document, so the root element must be named data; a
            // missing element makes InnerText throw. LoadXml would also fail on unescaped & or <,
            // so a matching InnerText shows that ToXml escaped those characters.
            return doc.SelectSingleNode("data/" + name).InnerText;
        }

        [Fact]
        public void CashierClientPaysQueriesAndRefundsAfterLogin()
        {
            XPaySDK sdk = new XPaySDK("cashier1", "pw");
            Result result;
            PayReq req = new PayReq { orderNo = No(), realAmt = "150", payerAccount = Code };
            // Each operation is tried before Start, and each one fails with the same message; the
            // Valid checks below use an empty XLoginRet and give one message per operation
            // instead.
            Assert.False(sdk.PayCreate(req, out result));
            Assert.Equal("还未登录", result.err_msg);
            Assert.False(sdk.QueryCreate(req.orderNo, out result));
            Assert.Equal("还未登录", result.err_msg);
            Assert.False(sdk.RefundCreate(req.orderNo, "", out result));
            Assert.Equal("还未登录", result.err_msg);
            Assert.False(sdk.RefundApproval(new ApprovalReq(), out result));
            Assert.Equal("还未登录", result.err_msg);
            Assert.Equal("还未登录，不能进行查询。", new PayCheckReq(new XLoginRet()).Valid().err_msg);
            Assert.Equal("还未登录，不能进行退款。", new RefundReq(new XLoginRet()).Valid().err_msg);
            // A PayReq built from an empty login still serializes, and writes goodsDetailList as
            // an empty element.
            Assert.Equal("", Element(new PayReq(new XLoginRet()).ToXml(), "goodsDetailList"));

            // Start logs in; from here the results are kept in payResults, QueryResults and
            // RefundResults.
            sdk.Start();
            Assert.True(sdk.PayCreate(req, out result));
            Assert.Equal("150", sdk.payResults.orderInfo.order.totalAmt);
            Assert.True(sdk.QueryCreate(req.orderNo, out result));
            Assert.Equal("2", sdk.QueryResults.orderInfo.order.status);
            Assert.True(sdk.RefundCreate(req.orderNo, "退货", out result));
            // A refund request alone leaves approveStatus at "99"; the order's status changes from
            // "2" to "-1" only after the approval below.
            Assert.Equal("99", sdk.RefundResults.refundInfo.approveStatus);

            RefundReq refundReq = new RefundReq { orderNo = req.orderNo, rmk = "退<货>&换" };
            Assert.Equal("退<货>&换", Element(refundReq.ToXml(), "rmk"));
            // The approval ties the paid order to the new order number that RefundCreate returned.
            ApprovalReq approval = new ApprovalReq { account = "manager", password = "1", oldOrderNo = req.orderNo, newOrderNo = sdk.RefundResults.refundInfo.newOrderNo };
            Assert.Equal("a&<1>", Element(new ApprovalReq { account = "manager", password = "a&<1>" }.ToXml(), "password"));
            Assert.True(sdk.RefundApproval(approval, out result));
            // Approving the same pair a second time is refused.
            Assert.False(sdk.RefundApproval(approval, out result));
            sdk.QueryCreate(req.orderNo, out result);
            Assert.Equal("-1", sdk.QueryResults.orderInfo.order.status);

            Assert.False(sdk.QueryCreate(No(), out result));
            // An order number the gateway never saw gives err_code 10003 from this client.
            Assert.Equal("10003", result.err_code);

            // An empty account does not log in, so later calls return the login message rather
            // than throwing.
            XPaySDK refused = new XPaySDK("", "pw");
            refused.Start();
            Assert.False(refused.PayCreate(new PayReq { orderNo = No(), realAmt = "1", payerAccount = Code }, out result));
            Assert.Equal("还未登录", result.err_msg);

            // An account with & and a password with < and > still log in, so the login request
            // escapes them.
            XPaySDK marked = new XPaySDK("店长&1", "<pw>");
            marked.Start();
            Assert.True(marked.PayCreate(new PayReq { orderNo = No(), realAmt = "1", payerAccount = Code }, out result));
        }

        [Fact]
        public void CashierClientTimerQueriesTheLastOrder()
        {
            XPaySDK sdk = new XPaySDK("cashier1", "pw");
            sdk.Start();
            PayReq req = new PayReq { orderNo = No(), realAmt = "99", payerAccount = Code };
            Result result;
            sdk.PayCreate(req, out result);
            // With AutoReset off and a 10 ms interval, the timer fires once; its handler queries
            // the order paid last.
            sdk.timer.AutoReset = false;
            sdk.timer.Interval = 10;
            sdk.timer.Start();
            Assert.True(Eventually(() => sdk.QueryResults != null && sdk.QueryResults.Success));
            Assert.Equal(req.orderNo, sdk.QueryResults.orderInfo.order.orderNo);
        }

        [Fact]
        public void CashierClient20PaysQueriesAndRefundsWhatWasReceived()
        {
            // XLFObdeRia takes PayReq20 (outTradeNo, totalAmount, authCode) and stores its results
            // in payResults20, QueryResults20 and RefundResults20.
            XLFObdeRia client = new XLFObdeRia("cashier2", "pw");
            client.Start();
            PayReq20 req = new PayReq20 { outTradeNo = No(), totalAmount = "880", authCode = Code };
            Result result;
            Assert.True(client.PayCreate(req, out result));
            Assert.Equal("SUCCESS", client.payResults20.orderInfo.order.orderStatus);
            Assert.True(client.QueryCreate(req.outTradeNo, out result));
            Assert.Equal("880", client.QueryResults20.orderInfo.receiptAmount);
            // The query result carries receiptAmount and an order view whose orderNo and realAmt
            // echo outTradeNo and totalAmount.
            PayRet old = client.QueryResults20;
            Assert.Equal(req.outTradeNo, old.orderInfo.order.orderNo);
            Assert.Equal("880", old.orderInfo.order.realAmt);
            Assert.Equal("还未登录，不能进行查询。", new PayCheckReq20(new XLoginRet20()).Valid().err_msg);

            PayResult refund;
            // An empty amount refunds everything received (880). A second refund is refused
            // because nothing is left, and an unknown order gives 10001.
            Assert.True(client.RefundCreate(req.outTradeNo, "", out refund));
            Assert.True(refund.isSuccess);
            Assert.Equal("880", client.RefundResults20.refundInfo.refundAmount);
            Assert.False(client.RefundCreate(req.outTradeNo, "", out refund));
            Assert.Equal("退款金额超过实收金额", refund.Error_Text);
            Assert.False(client.RefundCreate(No(), "", out refund));
            Assert.Equal("10001", refund.Error_Code);

            Assert.False(client.PayCreate(new PayReq20 { outTradeNo = No(), totalAmount = "880", authCode = "6228" }, out result));
            Assert.Equal("付款码不正确", result.err_msg);

            // An empty password also leaves the client logged out.
            XLFObdeRia refused = new XLFObdeRia("cashier2", "");
            refused.Start();
            Assert.False(refused.PayCreate(new PayReq20 { outTradeNo = No(), totalAmount = "1", authCode = Code }, out result));
            Assert.Equal("还未登录", result.err_msg);

            XLFObdeRia marked = new XLFObdeRia("店长&2", "<pw>");
            marked.Start();
            Assert.True(marked.PayCreate(new PayReq20 { outTradeNo = No(), totalAmount = "1", authCode = Code }, out result));
        }

        [Fact]
        public void CashierClient20TimerQueriesTheLastOrder()
        {
            XLFObdeRia client = new XLFObdeRia("cashier2", "pw");
            client.Start();
            PayReq20 req = new PayReq20 { outTradeNo = No(), totalAmount = "5", authCode = Code };
            Result result;
            client.PayCreate(req, out result);
            client.timer.AutoReset = false;
            client.timer.Interval = 10;
            client.timer.Start();
            Assert.True(Eventually(() => client.QueryResults20 != null && client.QueryResults20.Success));
            // This client reports the order number in orderInfo.outTradeNo rather than in
            // order.orderNo.
            Assert.Equal(req.outTradeNo, client.QueryResults20.orderInfo.outTradeNo);
        }

        [Fact]
        public void SwipePayFillsTheResult()
        {
            MPayReq req = new MPayReq { sTransCode = "01", orderNo = No(), payerAccount = Code, realAmt = "150" };
            MResult result;
            // MPaySDK needs neither login nor Start.
            Assert.True(new MPaySDK().PayCreate(req, out result));
            Assert.Equal(MBillState.PAYSUCCESS, result.Status);
            // BillAmount is the amount zero-padded to 12 digits: "150" becomes "000000000150";
            // BillDate is today as yyyyMMdd.
            Assert.Equal("000000000150", result.BillAmount);
            Assert.Equal(req.orderNo, result.BillNo);
            Assert.Equal(Code, result.UserAccount);
            Assert.Equal(DateTime.Now.ToString("yyyyMMdd"), result.BillDate);

            // An amount with a decimal point is refused, and Status becomes PAYFAIL.
            req.realAmt = "12.50";
            Assert.False(new MPaySDK().PayCreate(req, out result));
            Assert.Equal(MBillState.PAYFAIL, result.Status);
        }
    }
}
