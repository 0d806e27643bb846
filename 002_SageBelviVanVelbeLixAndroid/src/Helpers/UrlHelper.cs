/*
 * Splits the part of a URL after the first '?' into name/value pairs; with no '?', IndexOf gives
 * -1 and the whole string is parsed. Pieces without exactly one '=' are dropped, so "a?x=1&y"
 * yields only (x, 1).
 */
using System.Collections.Generic;
using System.Linq;

namespace Sage.BelviVan.VelbeLix.Helpers
{
	public static class UrlHelper
	{
		public static IEnumerable<KeyValuePair<string, string>> ParseQueryString (string url)
		{
			if (url == null) {
				return Enumerable.Empty <KeyValuePair<string,string>> ();
			}
			var parameterString = url.Substring (url.IndexOf ('?') + 1);
			var parameterList = parameterString.Split ('&');
			return parameterList.Select (o => o.Split ('='))
				.Where (items => items.Count () == 2)
				.Select (x => new KeyValuePair<string, string> (x[0], x[1]));
		}
	}
}
