/*
 * Posts form data to a token endpoint through the native message handler and turns the JSON answer
 * into a flat string map; also escapes text for use in URLs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using ModernHttpClient;
using Newtonsoft.Json.Linq;

namespace Sage.BelviVan.VelbeLix
{
	public static class WebUtilities
	{
		/// <summary>
		/// Posts the refresh-token form to the token endpoint and returns the fields of its answer.
		/// </summary>
		public static async Task<IDictionary<string, string>> RequestRefreshTokenAsync(IDictionary<string, string> data, Uri tokenUri)
		{
			using (var client = new HttpClient(new NativeMessageHandler()))
			{
				var response = await client.PostAsync(tokenUri, new FormUrlEncodedContent(data)).ConfigureAwait(false);
				// A non-success status throws HttpRequestException here, so the body is never
				// parsed.
				response.EnsureSuccessStatusCode();
				var json = JObject.Parse(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
				// Only top-level properties are kept; a nested object or array value becomes its
				// JSON text.
				return json.Properties().ToDictionary(p => p.Name, p => p.Value.ToString());
			}
		}

		public static string EncodeString(string value)
		{
			// A null value becomes an empty string, because EscapeDataString throws on null.
			return Uri.EscapeDataString(value ?? string.Empty);
		}
	}
}
