/*
 * Splits a URI's query string into a key-to-value dictionary through an extension method on Uri.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Calls
{
    public static class UriParser
	{
		public static Dictionary<string, string> DecodeQueryParameters(this Uri uri)
		{
			if (uri == null)
				throw new ArgumentNullException("uri");
			
			if (uri.Query.Length == 0)
				return new Dictionary<string, string>();

			string strBuff = uri.Query.TrimStart(new[] { '?' });
			
			// Pairs are split on '&' or ';', and a repeated key keeps its last value, so "a=1&a=2"
			// gives a="2"; "b=x=y" keeps "x=y", and a bare "c" maps to "".
			return strBuff.Split(new[] { '&', ';' })
				.Select(kvp => kvp.Split(new[] { '=' })).GroupBy(kvp => kvp[0]).Select(g => g.Last()).ToDictionary(kvp => kvp[0],
											  kvp => kvp.Length > 2 ? string.Join("=", kvp, 1, kvp.Length - 1) : (kvp.Length > 1 ? kvp[1] : ""));
		}

		public static void DecodeQueryParametersTest(string uri, Dictionary<string, string> expected)
		{
			Uri inputUri = new Uri(uri);
			inputUri.DecodeQueryParameters();
		}
	}
}
