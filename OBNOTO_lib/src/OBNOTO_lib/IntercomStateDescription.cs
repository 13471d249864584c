/*
 * Maps each STAN_CONNECT connection state to a short display label. The table is built once in the
 * static constructor and then only read through Get, so later lookups never change it.
 */
using System.Collections.Generic;


namespace OBNOTO_lib
{
    public static class IntercomStateDescription
    {
        static readonly Dictionary<STAN_CONNECT, string> decription;

        public static string Get(STAN_CONNECT stanConnect)
        {
            // Plain dictionary indexing: a state without an entry below throws
            // KeyNotFoundException instead of returning null or an empty label.
            return decription[stanConnect];
        }

        static IntercomStateDescription()
        {
            var d = new Dictionary<STAN_CONNECT, string>();
            d.Add(STAN_CONNECT.START, ">>> Search");
            d.Add(STAN_CONNECT.SEND_PREREGISTER, ">>> Preregister");
            d.Add(STAN_CONNECT.RCV_PREREGISTER_OK, "Preregister OK");
            d.Add(STAN_CONNECT.SEND_REGISTER, ">>> Register");
            d.Add(STAN_CONNECT.RCV_REGISTER_OK, "Register OK");
            d.Add(STAN_CONNECT.LOOKING_POOL_CNTR, ">>> Session");
            d.Add(STAN_CONNECT.POOL_CNTR_OK, "Session OK");
            d.Add(STAN_CONNECT.WORKS, "Connected");
            d.Add(STAN_CONNECT.LOST_FRAME, "Lost frame");
            d.Add(STAN_CONNECT.RECONNECT, ">>> Reconect");
            d.Add(STAN_CONNECT.RVC_ERR, "Error");
            decription = d;
        }
    }
}
