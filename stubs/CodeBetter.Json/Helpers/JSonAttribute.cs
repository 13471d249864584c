/*
 * Stands in for CodeBetter.Json.Helpers (CodeBetter.Json library): the field attribute
 * [JSon(NullValue = NullValue.Skip)] that leaves a null field out of the JSON.
 */
using System;

namespace CodeBetter.Json.Helpers
{
    public enum NullValue
    {
        Include,
        Skip
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class JSonAttribute : Attribute
    {
        public NullValue NullValue { get; set; }
    }
}
