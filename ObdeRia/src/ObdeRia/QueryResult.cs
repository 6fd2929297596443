/*
 * Models a payment query reply as a top-level status with a nested business response and its order
 * record, and converts it implicitly into either a Results or a PayResult. The Results conversion
 * takes code, message and order fields only from biz_response, and attaches an empty ResultData
 * when no order data came back. The PayResult conversion takes success from the business result
 * code but its error fields from the top level. Amounts, times and identifiers stay strings and
 * are copied without parsing.
 */
using System;
using System.Collections.Generic;

namespace ObdeRia
{
    /// <summary>
    /// Top-level envelope: the four plain strings describe the reply as a whole, while biz_response
    /// carries the business outcome, and the two conversions read the two levels differently.
    /// </summary>
    public class QueryResult
    {
        private string _result_code;
        public string result_code
        {
            get
            {
                return _result_code;
            }
            set
            {
                _result_code = value;
            }
        }
        /// <summary>
        /// Copied into PayResult.Error_Code; the Results conversion does not read it.
        /// </summary>
        private string _error_code;
        public string error_code
        {
            get
            {
                return _error_code;
            }
            set
            {
                _error_code = value;

            }
        }

        /// <summary>
        /// Copied into PayResult.Error_Text, whereas Results.msg comes from
        /// biz_response.error_message, so the two conversions can report different messages for the
        /// same reply.
        /// </summary>
        private string _error_message;
        public string error_message
        {
            get
            {
                return _error_message;
            }
            set
            {
                _error_message = value;

            }
        }


        /// <summary>
        /// Neither conversion reads this; PayResult.Result_Text is set to an empty string instead.
        /// </summary>
        private string _result_text;
        public string result_text
        {
            get
            {
                return _result_text;
            }
            set
            {
                _result_text = value;
            }
        }


        /// <summary>
        /// May be null; both conversions use null-conditional access, so a missing business
        /// response gives null code and msg, or isSuccess false, rather than an exception.
        /// </summary>
        Biz_Response _biz_response;
        public Biz_Response biz_response
        {
            get { return _biz_response; }
            set { _biz_response = value; }
        }


        /// <summary>
        /// Builds a Results with code and msg from biz_response and a fresh ResultData, so data is
        /// never null. Ten order fields are then copied under new names: for example sn becomes
        /// order_sn, finish_time becomes ctime, total_amount becomes total_fee and net_amount
        /// becomes origin_fee. Only the nested members are null-checked, so a null result argument
        /// throws on the first access.
        /// </summary>
        public static implicit operator Results(QueryResult result)
        {
            Results res = new Results();
            res.code = result.biz_response?.result_code;
            res.msg =result.biz_response?.error_message;
            res.data = new ResultData();
            // When biz_response or its data is null, the method returns here with every ResultData
            // property unset; past this check both are non-null, so the lines below dereference
            // them directly.
            if (result.biz_response?.data == null) return res;
            res.data.order_sn = result.biz_response.data.sn;
            res.data.Operator = result.biz_response.data._operator;
            res.data.status = result.biz_response.data.status;
            res.data.ctime =result.biz_response.data.finish_time;
            res.data.total_fee=result.biz_response.data.total_amount;
            res.data.origin_fee = result.biz_response.data.net_amount;
            res.data.trade_no = result.biz_response.data.trade_no;
            res.data.pay_way = result.biz_response.data.payway;
            res.data.sub_pay_way = result.biz_response.data.sub_payway;
            res.data.subject = result.biz_response.data.subject;
            return res;
        }
        public static implicit operator PayResult(QueryResult result)
        {
            PayResult payresult = new PayResult();
            // Upper-casing first lets success, Success and SUCCESS all count, while a null code or
            // null biz_response becomes an empty string and gives false; this line sits outside
            // the try block, so a null result argument throws here.
            payresult.isSuccess = (result.biz_response?.result_code ?? "").ToUpper().Equals("SUCCESS");
            // Any exception from the assignments below is discarded, and the PayResult is returned
            // with whatever was set before it.
            try
            {
                
                // Both identifiers are null when biz_response or its data is missing.
                payresult.Talbero_No = result.biz_response?.data?.sn;
                payresult.Order_No = result.biz_response?.data?.client_sn;
                // These three are always empty strings and are not taken from the reply.
                payresult.Pay_No ="";
                payresult.Code_Path = "";
                // Unlike the Results conversion, the error fields come from the top-level reply,
                // not from biz_response.
                payresult.Error_Code = result.error_code;
                payresult.Error_Text = result.error_message;
                payresult.Result_Text = "";
            }
            catch { }

            return payresult;
        }
    }

    /// <summary>
    /// Business part of the reply; the conversions read result_code, error_message and data from
    /// it, but not error_code.
    /// </summary>
    public class Biz_Response
    {
        private string _result_code;
        public string result_code
        {
            get
            {
                return _result_code;
            }
            set
            {
                _result_code = value;
            }
        }
        private string _error_code;

        public string error_code
        {
            get
            {
                return _error_code;
            }
            set
            {
                _error_code = value;

            }
        }

        private string _error_message;

        public string error_message
        {
            get
            {
                return _error_message;
            }
            set
            {
                _error_message = value;

            }
        }


        /// <summary>
        /// Null when the reply carries no order record, in which case the Results conversion stops
        /// early.
        /// </summary>
        private Data _data;
        public Data data
        {
            get { return _data; }
            set { _data = value; }
        }
    }

    /// <summary>
    /// Order record returned by a query; every value, including amounts and times, is a string
    /// passed on without parsing or validation.
    /// </summary>
    public class Data
    {
        //收钱吧订单号
        private string _sn;
        public string sn
        {
            get
            {
                return _sn;
            }
            set
            {
                _sn = value;
            }
        }
        //商户订单号
        private string _client_sn;
        public string client_sn
        {
            get
            {
                return _client_sn;
            }
            set
            {
                _client_sn = value;
            }
        }

        //商户交易流水
        private string _client_tsn;
        public string client_tsn
        {
            get
            {
                return _client_tsn;
            }
            set
            {
                _client_tsn = value;
            }
        }

        //支付渠道交易号
        private string _trade_no;
        public string trade_no
        {
            get { return _trade_no; }
            set { _trade_no = value; }
        }

        //交易完成时间
        private string _finish_time;
        public string finish_time
        {
            get
            {
                return _finish_time;
            }
            set
            {
                _finish_time = value;
            }
        }

        //支付渠道完成时间
        private string _channel_finish_time;
        public string channel_finish_time
        {
            get
            {
                return _channel_finish_time;
            }
            set
            {
                _channel_finish_time = value;
            }
        }

        //交易状态
        private string _status;
        public string status
        {
            get
            {
                return _status;
            }
            set
            {
                _status = value;
            }
        }

        //订单业务状态
        private string _order_status;
        public string order_status
        {
            get
            {
                return _order_status;
            }
            set
            {
                _order_status = value;
            }
        }


        //支付主渠道
        private string _payway;
        public string payway
        {
            get
            {
                return _payway;
            }
            set
            {
                _payway = value;
            }
        }
        //	B扫C/B扫C来源
        private string _sub_payway;
        public string sub_payway
        {
            get
            {
                return _sub_payway;
            }
            set
            {
                _sub_payway = value;
            }
        }

        //支付渠道用户UID
        private string _payer_uid;
        public string payer_uid
        {
            get
            {
                return _payer_uid;
            }
            set
            {
                _payer_uid = value;
            }
        }

        //支付渠道用户名称
        private string _payer_login;
        public string payer_login
        {
            get
            {
                return _payer_login;
            }
            set
            {
                _payer_login = value;
            }
        }

        //交易金额
        private string _total_amount;
        public string total_amount
        {
            get
            {
                return _total_amount;
            }
            set
            {
                _total_amount = value;
            }
        }

        //实收金额
        private string _net_amount;
        public string net_amount
        {
            get
            {
                return _net_amount;
            }
            set
            {
                _net_amount = value;
            }
        }

        //订单标题
        private string _subject;
        public string subject
        {
            get
            {
                return _subject;
            }
            set
            {
                _subject = value;
            }
        }

        //操作人
        private string _operatorName;
        /// <summary>
        /// The public property is named _operator and its backing field is _operatorName; the
        /// Results conversion copies it into ResultData.Operator.
        /// </summary>
        public string _operator
        {
            get
            {
                return _operatorName;
            }
            set
            {
                _operatorName = value;
            }
        }
       
         //交易描述
        private string _description;
        public string description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
            }
        }

       
        /// <summary>
        /// May be null; neither conversion reads the payment breakdown.
        /// </summary>
        private List<Payment_List> _payment_list;
        public List<Payment_List> payment_list
        {
            get { return _payment_list; }
            set { _payment_list = value; }
        }
    }

    /// <summary>
    /// One component of a payment, with its type and amount as strings; nothing in these files
    /// reads it.
    /// </summary>
    public class Payment_List
    {
        //		支付类型
        private string _type;
        public string type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }

        //支付金额
        private string _amount_total;
        public string amount_total
        {
            get
            {
                return _amount_total;
            }
            set
            {
                _amount_total = value;
            }
        }
    }
}
