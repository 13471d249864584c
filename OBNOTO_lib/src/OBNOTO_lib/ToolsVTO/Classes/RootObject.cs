/*
 * A JSON message shape with optional mac, random, error, id, result, object and session members.
 * These carry JSon attributes with NullValue.Skip; method and params have no attribute.
 */
using System;
using CodeBetter.Json.Helpers;

namespace OBNOTO_lib.ToolsVTO.Classes
{
    public class RootObject
    {
        [JSon(NullValue = NullValue.Skip)]
        public string mac;

        [JSon(NullValue = NullValue.Skip)]
        public string random;

        [JSon(NullValue = NullValue.Skip)]
        public Error error;

        [JSon(NullValue = NullValue.Skip)]
        public int? id;

        public string method;

        public Params @params;

        [JSon(NullValue = NullValue.Skip)]
        public Object result;

        [JSon(NullValue = NullValue.Skip)]
        public Object @object;

        [JSon(NullValue = NullValue.Skip)]
        public int? session;
    }
}
