using System;

namespace OBNOTO_lib.UDP_Cli
{
    public static class ActionConst
    {
        public const String OBNOTO_TO_VTO_EVENT_RESPONSE = "obnoto to vto event response";
        public const String OBNOTO_TO_VTO_INVITE_RESPONSE = "obnoto to vto Invite response";
        public const String VTO_TO_OBNOTO_BYE_RESPONSE = "vto to obnoto Bye response";
        public const String OBNOTO_TO_VTO_BYE_REQUEST = "obnoto to vto Bye request";
        public const String OBNOTO_TO_VTO_UNKNOWN = "obnoto to vto unknown";
        public const String OBNOTO_TO_VTO_CANCEL_RESPONSE = "obnoto to vto Cancel response";
        public const String OBNOTO_TO_VTS_REGISTER_REQUEST = "obnoto to vts register request";
        public const String OBNOTO_TO_VTO_PREREG_REQ = "OBNOTO_TO_VTO_PREREG_REQ";

    }
}
