/*
 * Pairs a device serial number with its key; both can be passed to the two-string constructor or
 * set later through the properties.
 */
namespace ObdeRia
{
    public class Terminal
    {
        /// <summary>
        /// 设备号
        /// </summary>
        public string terminal_sn { get; set; }
        /// <summary>
        ///  设备密钥
        /// </summary>
        public string terminal_key { get; set; }


        public Terminal()
        {

        }


        public Terminal(string SN, string KEY)
        {
            this.terminal_sn = SN;
            this.terminal_key = KEY;
        }
    }
}
