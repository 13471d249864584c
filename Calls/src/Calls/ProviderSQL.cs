/*
 * Gathers shared call-handling contracts: a routing callback type, combinable intercom command
 * flags, short HTTP keys with a page template, and a provider interface whose event method matches
 * that callback.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;

public delegate void StateRouting_Delegate(OBNOTORoutFR obnotoRoutFr);

/// <summary>
/// Each command is its own bit, so values combine with bitwise OR; InCall | Answer is 2 + 64 = 66,
/// and bits 12 and 13 are unassigned.
/// </summary>
[Flags]
public enum IntercomCmd
{
    NULL = 0,
    TTL = 1 << 0,
    InCall = 1 << 1,
    Cancel = 1 << 2,
    CancelA = 1 << 3,
    CancelB = 1 << 4,
    CancelBusy = 1 << 5,
    Answer = 1 << 6,
    HangUp = 1 << 7,
    UnLock = 1 << 8,
    F1_Key_Used = 1 << 9,
    F2_Key_Used = 1 << 10,
    ReqSearch = 1 << 11,
    ClearState = 1 << 14,
    Statistics = 1 << 15
}

namespace Calls
{
	public static class HttpConst
    {
	    public const string Limit = "l";
	    public const string OffsetId = "o";
	    public const string Mode = "mode";
	    public const string Query = "q";
	    public const string Data = "d";
	    public const string Delete = "c";
	    /// <summary>
	    /// {0} takes the text subtype and {1} the part after the semicolon.
	    /// </summary>
	    public const string Content_Type = "text/{0};{1}";
	    public const string Sql_query = "sql_query";
	    public const string TableName = "TableName";
	    public const string CallListTable = "callListTable";

	    /// <summary>
	    /// The form posts its input under sql_query, matching Sql_query.
	    /// </summary>
	    public const string HttpMainPage =
	        "\r\n<html>\r\n\t<style>\r\n\t\tinput[type=text]{width: 100%}\r\n\t</style>\r\n\t<body>\r\n\t\t<form method=\"POST\">\r\n\t\t\tSql: <input type=\"text\" name=sql_query><br>\r\n\t\t\t<input type=\"submit\">\r\n\t\t</form>\r\n\t</body>\r\n</html>";
    }

    public interface IProviderSQL
    {
        void IntercomEventToDb(OBNOTORoutFR obnotoRoutFr);
        List<CallUnit> Query(Dictionary<string, string> dict);
    }
}
