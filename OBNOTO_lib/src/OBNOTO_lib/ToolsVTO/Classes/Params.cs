using CodeBetter.Json.Helpers;

namespace OBNOTO_lib.ToolsVTO.Classes
{
    public class Params
    {
        [JSon(NullValue = NullValue.Skip)]
        public string mac;

        [JSon(NullValue = NullValue.Skip)]
        public string realm;

        [JSon(NullValue = NullValue.Skip)]
        public string random;

        [JSon(NullValue = NullValue.Skip)]
        public string userName;

        [JSon(NullValue = NullValue.Skip)]
        public string password;

        [JSon(NullValue = NullValue.Skip)]
        public string clientType;
    }

    public class Error
    {
        public int code;
        public string message;
    }
}
