/*
 * Wraps a reply as code, msg and a ResultData; the QueryResult conversion fills code and msg from
 * biz_response and always sets data.
 */
namespace ObdeRia
{
    public class Results
    {
        private ResultData _data;
        public ResultData data
        {
            get { return _data; }
            set { _data = value; }
        }
        private string _code;
        public string code
        {
            get { return _code; }
            set { _code = value; }
        }
        private string _msg;
        public string msg
        {
            get { return _msg; }
            set { _msg = value; }
        }
    }
}
