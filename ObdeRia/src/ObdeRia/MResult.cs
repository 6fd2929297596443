/*
 * Parses the payment DLL's fixed-width text reply into named fields, then maps its status text to
 * an MBillState and a success flag. GetResult cuts each field at a fixed offset and width, but
 * only when the reply is long enough to hold the whole field, and strips every space from most of
 * them. Fields past the reply's end are not assigned. The status mapping reads the 30-character
 * slice at offset 6, so that slice and the switch must stay in step. An implicit conversion
 * reduces a parsed result to a PayRet.
 */
using System;

namespace ObdeRia
{
    public class MResult
    {
        /// <summary>
        /// Stays None unless GetResult meets one of the six status words in its switch.
        /// </summary>
        public MBillState Status { get; set; }

        /// <summary>
        /// 返回码 0-3字符是返回代码，返回代码用于明确指出处理结果
        /// </summary>
        public string BackCode { get; set; }

        #region response
        /// <summary>
        /// 4-34字符是返回状态描述，是"返回代码"的描述
        /// </summary>
        public string StatuStr { get; set; }

        /// <summary>
        /// 35-134字符是返回描述信息，本次交易的描述
        /// </summary>
        public string Descript { get; set; }

        /// <summary>
        /// 135-142字符是交易日期
        /// </summary>
        public string BillDate { get; set; }

        /// <summary>
        /// 143-148字符是交易时间
        /// </summary>
        public string BillTime { get; set; }

        /// <summary>
        /// 149-160字符是交易金额
        /// </summary>
        public string BillAmount { get; set; }

        /// <summary>
        /// 161-172是抵扣账户款
        /// </summary>
        public string DiscountAmount { get; set; }

        /// <summary>
        /// 173-184是抵扣积分的金额
        /// </summary>
        public string OtherDsicount { get; set; }

        /// <summary>
        /// 185-214字符是卡号
        /// </summary>
        public string UserID { get; set; }

        /// <summary>
        /// 215-314字符是卡号或支付宝账号
        /// </summary>
        public string UserAccount { get; set; }

        /// <summary>
        /// 315-378字符是流水号
        /// </summary>
        public string BillNo { get; set; }
        /// <summary>
        /// 379-634字符是图片url地址
        /// </summary>
        public string QRCodeUrl { get; set; }
        /// <summary>
        /// 635-890字符是二维码明文内容
        /// </summary>
        public string QRContent { get; set; }

        /// <summary>
        /// 891-1146字符是小图片url地址
        /// </summary>
        public string QRCodeSmallUrl { get; set; }

        /// <summary>
        /// 1147位是支付类型0-微信 1-支付宝
        /// </summary>
        public string PayType { get; set; }

        /// <summary>
        /// 1148-1159是备用字段1
        /// </summary>
        public string Backup1 { get; set; }

        /// <summary>
        /// 1160-1171字符是应付金额
        /// </summary>
        public string Payable { get; set; }

        /// <summary>
        /// 1172-1207字符是备用字符2
        /// </summary>
        public string Backup2 { get; set; }

        /// <summary>
        /// 1208-1227是转账资金
        /// </summary>
        public string TransPay { get; set; }

        /// <summary>
        /// 1228-1251是会员卡余额
        /// </summary>
        public string MemberCard { get; set; }

        /// <summary>
        /// 1252-2251是备用字段3
        /// </summary>
        public string Backup3 { get; set; }
        #endregion

        /// <summary>
        /// 原始支付返回数据
        /// </summary>
        public string BackStr { get; set; }

        /// <summary>
        /// 业绩计算用了的字段
        /// </summary>
        public bool Success { get; set; }


        public MResult()
        {
            // None marks a result that has not been parsed or whose status text was not
            // recognised, since the switch leaves Status unchanged on any other text.
            this.Status = MBillState.None;
        }

        /// <summary>
        /// Each guard compares the reply length with the end offset of its field, so a short reply
        /// fills the leading fields and leaves the later ones alone. For example, a 200-character
        /// reply sets everything up to OtherDsicount, which ends at 186, but not UserID, which
        /// needs 216. Calling this twice on one object keeps any field the second reply was too
        /// short to overwrite.
        /// </summary>
        public void GetResult(string response)
        {
            // BackCode is the first six characters kept exactly as they are, without the space
            // removal the other fields get.
            if (response.Length >= 6)
                this.BackCode = response.Substring(0, 6);
            // Replace removes every space, inner ones too, so the padded 30-character slice
            // becomes the bare status word the switch below compares against.
            if (response.Length >= 36)
                this.StatuStr = response.Substring(6, 30).Replace(" ", "");
            if (response.Length > 136)
                this.Descript = response.Substring(36, 100).Replace(" ", "");
            if (response.Length >= 144)
                this.BillDate = response.Substring(136, 8).Replace(" ", "");
            if (response.Length >= 150)
                this.BillTime = response.Substring(144, 6).Replace(" ", "");
            if (response.Length >= 162)
                this.BillAmount = response.Substring(150, 12).Replace(" ", "");
            if (response.Length >= 174)
                this.DiscountAmount = response.Substring(162, 12).Replace(" ", "");
            if (response.Length >= 186)
                this.OtherDsicount = response.Substring(174, 12).Replace(" ", "");
            if (response.Length >= 216)
                this.UserID = response.Substring(186, 30).Replace(" ", "");
            if (response.Length >= 316)
                this.UserAccount = response.Substring(216, 100).Replace(" ", "");
            if (response.Length >= 380)
                this.BillNo = response.Substring(316, 64).Replace(" ", "");
            if (response.Length >= 636)
                this.QRCodeUrl = response.Substring(380, 256).Replace(" ", "");
            if (response.Length >= 892)
                this.QRContent = response.Substring(636, 256).Replace(" ", "");
            if (response.Length >= 1148)
                this.QRCodeSmallUrl = response.Substring(892, 256).Replace(" ", "");

            // PayType is the single character at offset 1148, directly after the 256-character
            // small QR URL that ends there.
            if (response.Length >= 1149)
                this.PayType = response.Substring(1148, 1).Replace(" ", "");
            if (response.Length >= 1161)
                this.Backup1 = response.Substring(1149, 12).Replace(" ", "");
            if (response.Length >= 1173)
                this.Payable = response.Substring(1161, 12).Replace(" ", "");
            if (response.Length >= 1209)
                this.Backup2 = response.Substring(1173, 36).Replace(" ", "");
            if (response.Length >= 1229)
                this.TransPay = response.Substring(1209, 20).Replace(" ", "");
            if (response.Length >= 1253)
                this.MemberCard = response.Substring(1229, 24).Replace(" ", "");
            // Filled only when the reply reaches 2253 characters, the end of the 1000-character
            // slice that starts at 1253.
            if (response.Length >= 1253 + 1000)
                this.Backup3 = response.Substring(1253, 1000).Replace(" ", "");
            // Unlike the fields above, BackStr keeps the reply's inner padding and loses only
            // leading and trailing whitespace.
            this.BackStr = response.Trim();


            // Matching is exact and case-sensitive; any other text, or a null StatuStr from a
            // reply under 36 characters, leaves Status and Success at their earlier values.
            switch (this.StatuStr)
            {
                case "PAYSUCCESS":
                    this.Status = MBillState.PAYSUCCESS;
                    this.Success = true;
                    break;
                case "PAYFAIL":
                    this.Status = MBillState.PAYFAIL;
                    this.Success = false;
                    break;
                case "REFUNDSUCCESS":
                    this.Status = MBillState.REFUNDSUCCESS;
                    this.Success = true;
                    break;
                case "REFUNDFAIL":
                    this.Status = MBillState.REFUNDFAIL;
                    this.Success = false;
                    break;
                case "CANCELSUCCESS":
                    this.Status = MBillState.CANCELSUCCESS;
                    this.Success = true;
                    break;
                case "CANCELFAIL":
                    this.Status = MBillState.CANCELFAIL;
                    this.Success = false;
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Applies implicitly wherever a PayRet is expected. BackCode feeds both err_code and
        /// return_code, and Descript becomes err_msg. PayRet's Success is true only for PAYSUCCESS,
        /// so a successful refund or cancel converts to an unsuccessful PayRet even though
        /// MResult.Success is true.
        /// </summary>
        public static implicit operator PayRet(MResult result)
        {
            return new PayRet()
            {
                err_code = result.BackCode,
                err_msg = result.Descript,
                return_code = result.BackCode,
                Success = result.Status == MBillState.PAYSUCCESS,
            };
        }

    }
}
