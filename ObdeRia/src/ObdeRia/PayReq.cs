/*
 * Models payment and payment-status query requests, and their replies, in two parallel sets: one
 * filled from an XLoginRet and one, suffixed 20, filled from an XLoginRet20. A request is built
 * from a login result, which copies the session credentials and merchant identity. The caller then
 * sets the per-order fields such as order number, amount and payer code. Valid checks the required
 * fields in a fixed order and stops at the first gap. ToXml renders the fields as a flat XML
 * string under a data root. Reply objects start out failed with empty strings and convert
 * implicitly to Result, carrying over only the status and error fields.
 */
using System;
using System.Collections.Generic;
using System.Security;

namespace ObdeRia
{
    /// <summary>
    /// Payment request for the first login family. setValue fills the login-derived fields; the
    /// caller must set orderNo, realAmt and payerAccount before Valid will pass. Every value,
    /// amounts included, is held as a string and sent as written.
    /// </summary>
    public class PayReq
    {
        string codeName_var;
        public string codeName
        {
            get { return codeName_var; }
            set { codeName_var = value; }
        }

        string partnerKey_var;
        public string partnerKey
        {
            get { return partnerKey_var; }
            set { partnerKey_var = value; }
        }


        string operatorNo_var;
        public string operatorNo
        {
            get { return operatorNo_var; }
            set { operatorNo_var = value; }
        }

        string operatorCn_var;
        public string operatorCn
        {
            get { return operatorCn_var; }
            set { operatorCn_var = value; }
        }

        string orderNo_var;
        public string orderNo
        {
            get { return orderNo_var; }
            set { orderNo_var = value; }
        }

        string merchantId_var;
        public string merchantId
        {
            get { return merchantId_var; }
            set { merchantId_var = value; }
        }

        string departmentNo_var;
        public string departmentNo
        {
            get { return departmentNo_var; }
            set { departmentNo_var = value; }
        }

        string departmentName_var;
        public string departmentName
        {
            get { return departmentName_var; }
            set { departmentName_var = value; }
        }

        /// <summary>
        /// Amount as text. Valid only checks that it is non-empty, and ToXml sends it unchanged, so
        /// "abc" would pass both.
        /// </summary>
        string realAmt_var;
        public string realAmt
        {
            get { return realAmt_var; }
            set { realAmt_var = value; }
        }

        /// <summary>
        /// Set by the caller. When it is missing, Valid reports it as the payment code.
        /// </summary>
        string payerAccount_var;
        public string payerAccount
        {
            get { return payerAccount_var; }
            set { payerAccount_var = value; }
        }

        string terminalNo_var;
        public string terminalNo
        {
            get { return terminalNo_var; }
            set { terminalNo_var = value; }
        }

        /// <summary>
        /// Goods lines written inside goodsDetailList. ToXml reads Count without a null check, so
        /// this list must stay non-null; both constructors create an empty one.
        /// </summary>
        List<goodsDetail> goodsDetailList_var;
        public List<goodsDetail> goodsDetailList
        {
            get { return goodsDetailList_var; }
            set { goodsDetailList_var = value; }
        }


        /// <summary>
        /// Gives terminalNo an empty-string default and creates an empty goods list. The login
        /// constructor chains here, so both construction paths share these defaults.
        /// </summary>
        public PayReq()
        {
            terminalNo = "";
            goodsDetailList = new List<goodsDetail>();
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the goods list exists even when
        /// setValue returns early.
        /// </summary>
        public PayReq(XLoginRet LoginRet) : this()
        {
            setValue(LoginRet);
        }
        
        /// <summary>
        /// Copies the session fields from a login result. If logininfo is null, nothing is copied;
        /// on a fresh instance partnerKey stays null, and Valid then reports that the user is not
        /// logged in. LoginRet must be non-null, and so must commoninfo once logininfo is present.
        /// </summary>
        public void setValue(XLoginRet LoginRet)
        {
           
            if (LoginRet.logininfo == null)
                return;

            
            // codeName takes the department number, the same value assigned to departmentNo below.
            codeName = LoginRet.logininfo.commoninfo.departmentNo;
            partnerKey = LoginRet.logininfo.partnerKey;
            operatorNo = LoginRet.logininfo.commoninfo.operatorNo;
            operatorCn = LoginRet.logininfo.commoninfo.operatorCn;
            merchantId = LoginRet.logininfo.commoninfo.merchantId;
            departmentNo = LoginRet.logininfo.commoninfo.departmentNo;
            departmentName = LoginRet.logininfo.commoninfo.departmentName;
        }

        /// <summary>
        /// Builds the request XML by string concatenation, passing every value through
        /// SecurityElement.Escape so characters such as &lt; and &amp; become entities. A null
        /// field yields an empty element, because Escape returns null for null input and
        /// concatenation treats null as empty. ToXml does not call Valid, so it serializes whatever
        /// is currently set.
        /// </summary>
        public string ToXml()
        {
            // The codeName element is filled from departmentNo, not from the codeName property, so
            // assigning codeName directly does not change the output.
            string xml = "<?xml version=\"1.0\" encoding=\"utf-8\"?><data>"
            + "<codeName>" + SecurityElement.Escape(departmentNo) + "</codeName>"
            + "<partnerKey>" + SecurityElement.Escape(partnerKey) + "</partnerKey>" 
            + "<operatorNo>" + SecurityElement.Escape(operatorNo) + "</operatorNo>"
            + "<operatorCn>" + SecurityElement.Escape(operatorCn) + "</operatorCn>"
            + "<orderNo>" + SecurityElement.Escape(orderNo) + "</orderNo>"
            + "<merchantId>" + SecurityElement.Escape(merchantId) + "</merchantId>"
            + "<departmentNo>" + SecurityElement.Escape(departmentNo) + "</departmentNo>"
            + "<departmentName>" + SecurityElement.Escape(departmentName) + "</departmentName>"
            + "<realAmt>" + SecurityElement.Escape(realAmt) + "</realAmt>"
            + "<payerAccount>" + SecurityElement.Escape(payerAccount) + "</payerAccount>"
            + "<terminalNo>" + SecurityElement.Escape(terminalNo) + "</terminalNo>";

            // An empty list is written as a single self-closing goodsDetailList element.
            if (goodsDetailList.Count == 0)
                xml = xml + "<goodsDetailList/>";
            else
            {
                xml = xml + "<goodsDetailList>";
                // Each item's four elements are appended as siblings directly inside
                // goodsDetailList, with no wrapper per item. Two items produce goods_id,
                // goods_name, quantity, price, goods_id, goods_name, quantity, price in that
                // order.
                foreach (goodsDetail node in goodsDetailList)
                {
                    xml = xml + "<goods_id>" + SecurityElement.Escape(node.goods_id) + "</goods_id>"
                        + "<goods_name>" + SecurityElement.Escape(node.goods_name) + "</goods_name>"
                        + "<quantity>" + SecurityElement.Escape(node.quantity) + "</quantity>"
                        + "<price>" + SecurityElement.Escape(node.price) + "</price>";
                }
                xml = xml + "</goodsDetailList>";
            }
            
            xml = xml + "</data>";

            return xml;
        }

        /// <summary>
        /// Checks partnerKey, orderNo, realAmt and payerAccount in that order and returns at the
        /// first one that is null or empty, with a Chinese message naming the problem. A missing
        /// partnerKey is reported as not being logged in. On success, err_msg keeps the empty
        /// string set by the PayRet constructor.
        /// </summary>
        public PayRet Valid()
        {
            // A new PayRet starts with Success false, so it is set true here and each failed check
            // sets it back.
            PayRet ret=new PayRet();
            ret.Success = true;

            if (string.IsNullOrEmpty(partnerKey))
            {
                ret.err_msg = "还未登录，不能进行支付。";
                ret.Success = false;
                return ret;
            }
            if (string.IsNullOrEmpty(orderNo))
            {
                ret.err_msg = "订单号不能为空";
                ret.Success = false;
                return ret;
            }
            if (string.IsNullOrEmpty(realAmt))
            {
                ret.err_msg = "金额不能为空";
                ret.Success = false;
                return ret;
            }
            if (string.IsNullOrEmpty(payerAccount))
            {
                ret.err_msg = "支付码不能为空";
                ret.Success = false;
                return ret;
            }

            return ret;
        }
    }

    /// <summary>
    /// Payment request for the 20 login family. It carries appId, key and merchantCode from the
    /// login plus a random string. The caller sets outTradeNo, totalAmount and authCode.
    /// </summary>
    public class PayReq20
    {
        string appId_var;
        public string appId
        {
            get { return appId_var; }
            set { appId_var = value; }
        }

        string key_var;
        public string key
        {
            get { return key_var; }
            set { key_var = value; }
        }


        string outTradeNo_var;
        public string outTradeNo
        {
            get { return outTradeNo_var; }
            set { outTradeNo_var = value; }
        }

        string merchantCode_var;
        public string merchantCode
        {
            get { return merchantCode_var; }
            set { merchantCode_var = value; }
        }

        string random_var;
        public string random
        {
            get { return random_var; }
            set { random_var = value; }
        }

        string totalAmount_var;
        public string totalAmount
        {
            get { return totalAmount_var; }
            set { totalAmount_var = value; }
        }

        string authCode_var;
        public string authCode
        {
            get { return authCode_var; }
            set { authCode_var = value; }
        }


        List<goodsDetail> goodsDetailList_var;
        public List<goodsDetail> goodsDetailList
        {
            get { return goodsDetailList_var; }
            set { goodsDetailList_var = value; }
        }


        /// <summary>
        /// Sets outTradeNo to an empty string and creates an empty goods list. The login
        /// constructor does not chain here.
        /// </summary>
        public PayReq20()
        {
            outTradeNo = "";
            goodsDetailList = new List<goodsDetail>();
        }

        /// <summary>
        /// Does not call the parameterless constructor, so outTradeNo starts null and
        /// goodsDetailList ends up null. It is either left at its default when logininfo is null or
        /// cleared by setValue; ToXml copes with the null list.
        /// </summary>
        public PayReq20(XLoginRet20 LoginRet)
        {
            setValue(LoginRet);
        }

        /// <summary>
        /// Copies appId, key and merchantCode from the login result and draws a fresh random value.
        /// It returns without changes when logininfo is null, leaving appId empty so that Valid
        /// reports not logged in.
        /// </summary>
        public void setValue(XLoginRet20 LoginRet)
        {

            if (LoginRet.logininfo == null)
                return;

            // Seeded from the millisecond component of the current time, 0 to 999, so two requests
            // built at the same millisecond value draw the same random string.
            Random rm = new Random(DateTime.Now.Millisecond);

            merchantCode = LoginRet.logininfo.merchantCode;
            appId = LoginRet.logininfo.appId;
            key = LoginRet.logininfo.key;
           
            // Next(0, 3000000) returns 0 through 2999999, written as plain decimal text without
            // padding; for example, 42 becomes "42".
            random = rm.Next(0, 3000000).ToString();
            // Clears the goods list, so a request filled from a login sends an empty
            // goodsDetailList element unless the caller assigns a new list afterwards.
            goodsDetailList = null;

        }

        /// <summary>
        /// Uses the same concatenation scheme as PayReq.ToXml: values are escaped and null fields
        /// become empty elements. Here goods items use the element names goodsId and goodsName
        /// instead of the underscored ones.
        /// </summary>
        public string ToXml()
        {
            string xml = "<?xml version=\"1.0\" encoding=\"utf-8\"?><data>"
            + "<appId>" + SecurityElement.Escape(appId) + "</appId>"
            + "<key>" + SecurityElement.Escape(key) + "</key>"
            + "<outTradeNo>" + SecurityElement.Escape(outTradeNo) + "</outTradeNo>"
            + "<merchantCode>" + SecurityElement.Escape(merchantCode) + "</merchantCode>"
            + "<random>" + SecurityElement.Escape(random) + "</random>"
            + "<totalAmount>" + SecurityElement.Escape(totalAmount) + "</totalAmount>"
            + "<authCode>" + SecurityElement.Escape(authCode) + "</authCode>";

            // Null and empty lists both produce the self-closing element, which covers the null
            // left by setValue and by the login constructor.
            if (goodsDetailList==null ||  goodsDetailList.Count == 0)
                xml = xml + "<goodsDetailList/>";
            else
            {
                xml = xml + "<goodsDetailList>";
                foreach (goodsDetail node in goodsDetailList)
                {
                    xml = xml + "<goodsId>" + SecurityElement.Escape(node.goods_id) + "</goodsId>"
                        + "<goodsName>" + SecurityElement.Escape(node.goods_name) + "</goodsName>"
                        + "<quantity>" + SecurityElement.Escape(node.quantity) + "</quantity>"
                        + "<price>" + SecurityElement.Escape(node.price) + "</price>";
                }
                xml = xml + "</goodsDetailList>";
            }

            xml = xml + "</data>";

            return xml;
        }

        /// <summary>
        /// Checks appId, outTradeNo, totalAmount and authCode in that order and returns at the
        /// first null or empty one. A missing appId is reported as not being logged in. key and
        /// merchantCode are not checked.
        /// </summary>
        public PayRet Valid()
        {
            PayRet ret = new PayRet();
            ret.Success = true;

            if (string.IsNullOrEmpty(appId))
            {
                ret.err_msg = "还未登录，不能进行支付。";
                ret.Success = false;
                return ret;
            }
            if (string.IsNullOrEmpty(outTradeNo))
            {
                ret.err_msg = "订单号不能为空";
                ret.Success = false;
                return ret;
            }
            if (string.IsNullOrEmpty(totalAmount))
            {
                ret.err_msg = "金额不能为空";
                ret.Success = false;
                return ret;
            }
            if (string.IsNullOrEmpty(authCode))
            {
                ret.err_msg = "支付码不能为空";
                ret.Success = false;
                return ret;
            }

            return ret;
        }
    }



    /// <summary>
    /// One goods line. Its constructor fills placeholder values (id "1", a test name, quantity "1",
    /// price "0.01"), so any property the caller does not overwrite is sent with these values.
    /// </summary>
    public class goodsDetail
    {
        string goods_id_var;
        public string goods_id
        {
            get { return goods_id_var; }
            set { goods_id_var = value; }
        }

        string goods_name_var;
        public string goods_name
        {
            get { return goods_name_var; }
            set { goods_name_var = value; }
        }

        string quantity_var;
        public string quantity
        {
            get { return quantity_var; }
            set { quantity_var = value; }
        }

        string price_var;
        public string price
        {
            get { return price_var; }
            set { price_var = value; }
        }

        public goodsDetail()
        {
            goods_id = "1";
            goods_name = "测试";
            quantity = "1";
            price = "0.01";
        }
    }

    /// <summary>
    /// Reply for the first family. It starts out failed, with empty status strings and an OrderInfo
    /// holding an empty Order, so on a fresh instance orderInfo.order can be read without null
    /// checks.
    /// </summary>
    public class PayRet
    {
        bool Success_var;
        public bool Success
        {
            get { return Success_var; }
            set { Success_var = value; }
        }

        string return_code_var;
        public string return_code
        {
            get { return return_code_var; }
            set { return_code_var = value; }
        }

        string err_code_var;
        public string err_code
        {
            get { return err_code_var; }
            set { err_code_var = value; }
        }

        string err_msg_var;
        public string err_msg
        {
            get { return err_msg_var; }
            set { err_msg_var = value; }
        }

        OrderInfo orderInfo_var;
        public OrderInfo orderInfo
        {
            get { return orderInfo_var; }
            set { orderInfo_var = value; }
        }

        public PayRet()
        {
            Success = false;

            err_msg= err_code= return_code= "";

            orderInfo = new OrderInfo();
        }

        /// <summary>
        /// Copies Success, return_code, err_code and err_msg into a new Result; orderInfo is not
        /// carried over.
        /// </summary>
        public static implicit operator Result(PayRet result)
        {
            return new Result
            {
                err_code = result.err_code,
                err_msg = result.err_msg,
                return_code = result.return_code,
                Success = result.Success
            };
        }
    }

    /// <summary>
    /// Failure-only reply for the 20 family, with the same status and error fields as PayRet20 but
    /// no order data.
    /// </summary>
    public class PayRetFailed20
    {
        bool Success_var;
        public bool Success
        {
            get { return Success_var; }
            set { Success_var = value; }
        }

        string return_code_var;
        public string return_code
        {
            get { return return_code_var; }
            set { return_code_var = value; }
        }

        string err_code_var;
        public string err_code
        {
            get { return err_code_var; }
            set { err_code_var = value; }
        }

        string err_msg_var;
        public string err_msg
        {
            get { return err_msg_var; }
            set { err_msg_var = value; }
        }

       
        public PayRetFailed20()
        {
            Success = false;

            err_msg = err_code = return_code = "";

         
        }

        /// <summary>
        /// Builds the PayRet20 through its constructor, so the result holds a fresh empty
        /// OrderInfo20 while the four status fields are copied. This lets a failure be used
        /// wherever a PayRet20 is expected.
        /// </summary>
        public static implicit operator PayRet20(PayRetFailed20 result)
        {
            return new PayRet20
            {
                err_code = result.err_code,
                err_msg = result.err_msg,
                return_code = result.return_code,
                Success = result.Success
            };
        }
    }

    /// <summary>
    /// Reply for the 20 family. It starts failed, with empty strings and an empty Order20 inside
    /// orderInfo.
    /// </summary>
    public class PayRet20
    {
        bool Success_var;
        public bool Success
        {
            get { return Success_var; }
            set { Success_var = value; }
        }

        string return_code_var;
        public string return_code
        {
            get { return return_code_var; }
            set { return_code_var = value; }
        }

        string err_code_var;
        public string err_code
        {
            get { return err_code_var; }
            set { err_code_var = value; }
        }

        string err_msg_var;
        public string err_msg
        {
            get { return err_msg_var; }
            set { err_msg_var = value; }
        }

        OrderInfo20 orderInfo_var;
        public OrderInfo20 orderInfo
        {
            get { return orderInfo_var; }
            set { orderInfo_var = value; }
        }

        public PayRet20()
        {
            Success = false;

            err_msg = err_code = return_code = "";

            orderInfo = new OrderInfo20();
        }

        /// <summary>
        /// Works like the PayRet conversion: the four status fields go into a new Result and the
        /// order data is dropped.
        /// </summary>
        public static implicit operator Result(PayRet20 result)
        {
            return new Result
            {
                err_code = result.err_code,
                err_msg = result.err_msg,
                return_code = result.return_code,
                Success = result.Success
            };
        }
    }

    



    /// <summary>
    /// Wraps a single Order, created in the constructor so that order is non-null until it is
    /// replaced.
    /// </summary>
    public class OrderInfo
    {
        Order order_var;
        public Order order
        {
            get { return order_var; }
            set { order_var = value; }
        }

        public OrderInfo()
        {
            order = new Order();
        }
    }

    /// <summary>
    /// Same arrangement as OrderInfo, holding an Order20 that is created up front.
    /// </summary>
    public class OrderInfo20
    {
        Order20 order_var;
        public Order20 order
        {
            get { return order_var; }
            set { order_var = value; }
        }

        public OrderInfo20()
        {
            order = new Order20();
        }
    }

    /// <summary>
    /// Order fields of a first-family reply, all kept as strings with no parsing. Amounts stay in
    /// whatever text form is assigned, and every value is null until set.
    /// </summary>
    public class Order
    {
        string orderNo_var;
        public string orderNo
        {
            get { return orderNo_var; }
            set { orderNo_var = value; }
        }

        string status_var;
        public string status
        {
            get { return status_var; }
            set { status_var = value; }
        }

        string receiveMethod_var;
        public string receiveMethod
        {
            get { return receiveMethod_var; }
            set { receiveMethod_var = value; }
        }

        string totalAmt_var;
        public string totalAmt
        {
            get { return totalAmt_var; }
            set { totalAmt_var = value; }
        }

        string realAmt_var;
        public string realAmt
        {
            get { return realAmt_var; }
            set { realAmt_var = value; }
        }
    }

    /// <summary>
    /// Order fields of a 20-family reply, again all strings. Nothing here assigns a member, so
    /// every value is null until the code filling the reply sets it.
    /// </summary>
    public class Order20
    {
        string outTradeNo_var;
        public string outTradeNo
        {
            get { return outTradeNo_var; }
            set { outTradeNo_var = value; }
        }

        string transactionId_var;
        public string transactionId
        {
            get { return transactionId_var; }
            set { transactionId_var = value; }
        }

        string outTransactionId_var;
        public string outTransactionId
        {
            get { return outTransactionId_var; }
            set { outTransactionId_var = value; }
        }

        string buyerId_var;
        public string buyerId
        {
            get { return buyerId_var; }
            set { buyerId_var = value; }
        }


        string payType_var;
        public string payType
        {
            get { return payType_var; }
            set { payType_var = value; }
        }

        string orderStatus_var;
        public string orderStatus
        {
            get { return orderStatus_var; }
            set { orderStatus_var = value; }
        }

        string totalAmount_var;
        public string totalAmount
        {
            get { return totalAmount_var; }
            set { totalAmount_var = value; }
        }

        string receiptAmount_var;
        public string receiptAmount
        {
            get { return receiptAmount_var; }
            set { receiptAmount_var = value; }
        }

        string buyerPayAmount_var;
        public string buyerPayAmount
        {
            get { return buyerPayAmount_var; }
            set { buyerPayAmount_var = value; }
        }

        string discountAmount_var;
        public string discountAmount
        {
            get { return discountAmount_var; }
            set { discountAmount_var = value; }
        }

        string thirdDiscountableAmount_var;
        public string thirdDiscountableAmount
        {
            get { return thirdDiscountableAmount_var; }
            set { thirdDiscountableAmount_var = value; }
        }

        string merchantFavorAmount_var;
        public string merchantFavorAmount
        {
            get { return merchantFavorAmount_var; }
            set { merchantFavorAmount_var = value; }
        }

        string unDiscountableAmount_var;
        public string unDiscountableAmount
        {
            get { return unDiscountableAmount_var; }
            set { unDiscountableAmount_var = value; }
        }

        string feeAmount_var;
        public string feeAmount
        {
            get { return feeAmount_var; }
            set { feeAmount_var = value; }
        }


        
        string settleAmount_var;
        public string settleAmount
        {
            get { return settleAmount_var; }
            set { settleAmount_var = value; }
        }

        string payTime_var;
        public string payTime
        {
            get { return payTime_var; }
            set { payTime_var = value; }
        }

        string merchantCode_var;
        public string merchantCode
        {
            get { return merchantCode_var; }
            set { merchantCode_var = value; }
        }


        string merchantName_var;
        public string merchantName
        {
            get { return merchantName_var; }
            set { merchantName_var = value; }
        }

        string code_var;
        public string code
        {
            get { return code_var; }
            set { code_var = value; }
        }


        string msg_var;
        public string msg
        {
            get { return msg_var; }
            set { msg_var = value; }
        }

        string random_var;
        public string random
        {
            get { return random_var; }
            set { random_var = value; }
        }

        string sign_var;
        public string sign
        {
            get { return sign_var; }
            set { sign_var = value; }
        }

    }

    /// <summary>
    /// Payment-status query for the first family: login fields come from setValue, plus an orderNo
    /// that the caller supplies.
    /// </summary>
    public class PayCheckReq
    {
        string codeName_var;
        public string codeName
        {
            get { return codeName_var; }
            set { codeName_var = value; }
        }

        string partnerKey_var;
        public string partnerKey
        {
            get { return partnerKey_var; }
            set { partnerKey_var = value; }
        }

        string orderNo_var;
        public string orderNo
        {
            get { return orderNo_var; }
            set { orderNo_var = value; }
        }

        string creatorNo_var;
        public string creatorNo
        {
            get { return creatorNo_var; }
            set { creatorNo_var = value; }
        }

        string creatorCn_var;
        public string creatorCn
        {
            get { return creatorCn_var; }
            set { creatorCn_var = value; }
        }


        /// <summary>
        /// Leaves every field null; setValue or direct assignment fills them.
        /// </summary>
        public PayCheckReq()
        {

        }

        public PayCheckReq(XLoginRet LoginRet)
        {
            setValue(LoginRet);
        }

        /// <summary>
        /// Copies partnerKey, takes the department number as codeName, and maps the login operator
        /// number and name onto creatorNo and creatorCn. It returns without changes when logininfo
        /// is null.
        /// </summary>
        public void setValue(XLoginRet LoginRet)
        {
            if (LoginRet.logininfo == null)
                return;
            partnerKey = LoginRet.logininfo.partnerKey;
            codeName = LoginRet.logininfo.commoninfo.departmentNo;
            creatorNo = LoginRet.logininfo.commoninfo.operatorNo;
            creatorCn = LoginRet.logininfo.commoninfo.operatorCn;
        }

        /// <summary>
        /// Unlike PayReq.ToXml, this method fills the codeName element from the codeName property.
        /// Values are escaped, and nulls become empty elements.
        /// </summary>
        public string ToXml()
        {
            string xml = "<?xml version=\"1.0\" encoding=\"utf-8\"?><data>"
            + "<codeName>" + SecurityElement.Escape(codeName) + "</codeName>"
            + "<partnerKey>" + SecurityElement.Escape(partnerKey) + "</partnerKey>"
            + "<orderNo>" + SecurityElement.Escape(orderNo) + "</orderNo>"
            + "<creatorNo>" + SecurityElement.Escape(creatorNo) + "</creatorNo>"
            + "<creatorCn>" + SecurityElement.Escape(creatorCn) + "</creatorCn>"
            + "</data>";

            return xml;
        }

        /// <summary>
        /// Requires partnerKey, then orderNo. The first null or empty one fails, with a message
        /// saying either that a query cannot be made while not logged in or that the order number
        /// is empty. creatorNo and creatorCn are not checked.
        /// </summary>
        public PayCheckRet Valid()
        {
            PayCheckRet ret = new PayCheckRet();
            ret.Success = true;

            if (string.IsNullOrEmpty(partnerKey))
            {
                ret.err_msg = "还未登录，不能进行查询。";
                ret.Success = false;
                return ret;
            }
            if (string.IsNullOrEmpty(orderNo))
            {
                ret.err_msg = "订单号不能为空。";
                ret.Success = false;
                return ret;
            }

            return ret;
        }
    }

    /// <summary>
    /// Payment-status query for the 20 family: appId, key, merchantCode and a random value from the
    /// login, plus the caller's outTradeNo.
    /// </summary>
    public class PayCheckReq20
    {
        string appId_var;
        public string appId
        {
            get { return appId_var; }
            set { appId_var = value; }
        }


        string key_var;
        public string key
        {
            get { return key_var; }
            set { key_var = value; }
        }

        string outTradeNo_var;
        public string outTradeNo
        {
            get { return outTradeNo_var; }
            set { outTradeNo_var = value; }
        }

        string merchantCode_var;
        public string merchantCode
        {
            get { return merchantCode_var; }
            set { merchantCode_var = value; }
        }

        string random_var;
        public string random
        {
            get { return random_var; }
            set { random_var = value; }
        }

 


        public PayCheckReq20()
        {

        }

        /// <summary>
        /// Like PayReq20, this constructor does not chain to the parameterless one, so outTradeNo
        /// stays null until it is assigned.
        /// </summary>
        public PayCheckReq20(XLoginRet20 LoginRet)
        {
            setValue(LoginRet);
        }

        public void setValue(XLoginRet20 LoginRet)
        {
            if (LoginRet.logininfo == null)
                return;
            appId = LoginRet.logininfo.appId;
            key = LoginRet.logininfo.key;
            merchantCode = LoginRet.logininfo.merchantCode;
            // Same time-seeded draw as PayReq20.setValue, giving 0 to 2999999 as text. random is
            // generated only here, so an instance built with the parameterless constructor sends
            // an empty random element unless random is assigned.
            Random rm = new Random(DateTime.Now.Millisecond);
            random = rm.Next(0, 3000000).ToString();
        }

        public string ToXml()
        {
            string xml = "<?xml version=\"1.0\" encoding=\"utf-8\"?><data>"
            + "<appId>" + SecurityElement.Escape(appId) + "</appId>"
            + "<key>" + SecurityElement.Escape(key) + "</key>"
            + "<outTradeNo>" + SecurityElement.Escape(outTradeNo) + "</outTradeNo>"
            + "<merchantCode>" + SecurityElement.Escape(merchantCode) + "</merchantCode>"
            + "<random>" + SecurityElement.Escape(random) + "</random>" 
            + "</data>";

            return xml;
        }

        /// <summary>
        /// Uses key as the logged-in check, where PayReq20 uses appId, then requires outTradeNo.
        /// The first null or empty field sets the matching message and fails.
        /// </summary>
        public PayCheckRet Valid()
        {
            PayCheckRet ret = new PayCheckRet();
            ret.Success = true;

            if (string.IsNullOrEmpty(key))
            {
                ret.err_msg = "还未登录，不能进行查询。";
                ret.Success = false;
                return ret;
            }
            if (string.IsNullOrEmpty(outTradeNo))
            {
                ret.err_msg = "订单号不能为空。";
                ret.Success = false;
                return ret;
            }
           

            return ret;
        }
    }
}
