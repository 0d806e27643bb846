// Stand-in for the accounting REST API (and the sign-in token endpoint) that the BelviVan VelbeLix app calls.
//
// Start: dotnet run --project stubs/ApiServer -- [--urls http://127.0.0.1:5080] [--country GB] [--data FILE] [--seed FILE]
//   Binds to 127.0.0.1 only (the port is taken from --urls). --data keeps users, tokens and stores in a JSON file.
//
// URL scheme
//   POST /oauth/token (any path whose last segment is "token"), form body:
//     grant_type=password&username=U&password=P        any non-empty pair; one user per user name
//     grant_type=refresh_token&refresh_token=R
//     grant_type=authorization_code&code=C              the code is taken as the user name
//   -> {"access_token","token_type":"Bearer","expires_in":3600,"scope","refresh_token"}.
//   User names: "unsupported..." gets scope "unsupported_service" and "unsupported_service":"true";
//   A CA token carries "language": "fr" for user names "fr...", else "en".
//   "cashbook..." gets a "me" reply that lists the cashbook service (which the app does not support).
//   /{any}/{any}/{entity path}: the first two segments are the base (account base /accounts/v1, core base /core/v1,
//   any names), the rest is the entity path (contacts, contacts/5, sales_invoices/5/payments, me, user, ...).
//   Every API call needs "Authorization: Bearer {access_token}".
//   Every user's plan has no invoicing (can_create_invoices=false, invoices_left_to_create=0), whatever the app sends.
//   Tests only: POST /test/invoicing?user=NAME[&left=N] gives NAME's stores, in every country, invoicing and N (100) invoices.
//
// Country: each user has one data store per country, seeded from seed.json ("common" plus the country's own part).
//   The country of a request is, first found: an X-Country header, a "country" query parameter, a base version
//   segment that is a country code (/accounts/gb/contacts), the country the token was issued for (form field or
//   token URL query "country", or X-Country on the token request), else --country (default GB).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.Extensions.Logging;

namespace ApiServer
{
    public record Reply(int Status, string Type, byte[] Body);

    public class Tok
    {
        public string User { get; set; }
        public string Country { get; set; }
        public DateTime Expires { get; set; }
    }

    public class State
    {
        public Dictionary<string, Tok> Tokens { get; set; } = new Dictionary<string, Tok>();
        public Dictionary<string, Tok> RefreshTokens { get; set; } = new Dictionary<string, Tok>();
        public Dictionary<string, Store> Stores { get; set; } = new Dictionary<string, Store>();
        public Dictionary<string, int> Invoicing { get; set; } = new Dictionary<string, int>();
    }

    public static class Program
    {
        static readonly string[] Countries = { "GB", "US", "CA", "DE", "ES", "FR" };
        static readonly object Gate = new object();
        static State state = new State();
        static JsonObject seed;
        static string dataFile;
        static string defaultCountry = "GB";

        public static void Main(string[] args)
        {
            string urls = Arg(args, "--urls") ?? "http://127.0.0.1:5080";
            defaultCountry = NormCountry(Arg(args, "--country")) ?? "GB";
            dataFile = Arg(args, "--data");
            string seedFile = Arg(args, "--seed") ?? Path.Combine(AppContext.BaseDirectory, "seed.json");
            seed = JsonNode.Parse(File.ReadAllText(seedFile)).AsObject();
            if (dataFile != null && File.Exists(dataFile))
            {
                state = JsonSerializer.Deserialize<State>(File.ReadAllText(dataFile));
            }

            int port = new Uri(urls.Split(';')[0].Replace("*", "localhost").Replace("+", "localhost")).Port;
            var builder = WebApplication.CreateBuilder(new string[0]);
            builder.Logging.ClearProviders();
            builder.WebHost.ConfigureKestrel(o => o.Listen(IPAddress.Loopback, port));
            var app = builder.Build();
            app.Run(Handle);
            Console.WriteLine($"ApiServer on http://127.0.0.1:{port}  country {defaultCountry}  seed {seedFile}  data {dataFile ?? "(memory)"}");
            app.Run();
        }

        static string Arg(string[] args, string name)
        {
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == name && i + 1 < args.Length) return args[i + 1];
                if (args[i].StartsWith(name + "=")) return args[i].Substring(name.Length + 1);
            }
            return null;
        }

        static async Task Handle(HttpContext ctx)
        {
            string raw = ctx.Features.Get<IHttpRequestFeature>()?.RawTarget ?? (ctx.Request.Path + ctx.Request.QueryString);
            string body;
            using (var reader = new StreamReader(ctx.Request.Body, Encoding.UTF8)) body = await reader.ReadToEndAsync();
            Reply reply;
            try
            {
                lock (Gate) reply = Dispatch(ctx.Request.Method, raw, body, ctx.Request.Headers);
            }
            catch (Exception e)
            {
                reply = Error(500, "InternalError", e.Message, raw);
            }
            Console.WriteLine($"{ctx.Request.Method} {raw} -> {reply.Status}");
            ctx.Response.StatusCode = reply.Status;
            ctx.Response.Headers["Date"] = DateTime.UtcNow.ToString("R");
            if (reply.Body != null)
            {
                ctx.Response.ContentType = reply.Type;
                await ctx.Response.Body.WriteAsync(reply.Body);
            }
        }

        static Reply Dispatch(string method, string raw, string body, IHeaderDictionary headers)
        {
            // Every '?' after the path counts as '&' (the app may append a second query with '?').
            string target = raw.Replace('?', '&');
            int amp = target.IndexOf('&');
            string path = amp < 0 ? target : target.Substring(0, amp);
            var query = Store.ParsePairs(amp < 0 ? string.Empty : target.Substring(amp + 1));
            string[] segs = path.Split('/', StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray();

            if (method == "POST" && segs.Length > 0 && segs[segs.Length - 1] == "token")
            {
                var form = Store.ParsePairs(body).Concat(query).GroupBy(p => p.Key).ToDictionary(g => g.Key, g => g.First().Value);
                return Token(form, headers);
            }

            if (method == "POST" && path == "/test/invoicing")
            {
                string name = query.LastOrDefault(p => p.Key == "user").Value ?? string.Empty;
                state.Invoicing[name] = int.TryParse(query.LastOrDefault(p => p.Key == "left").Value, out int left) ? left : 100;
                foreach (Store each in state.Stores.Values.Where(s => s.User == name)) each.Plan(state.Invoicing[name]);
                Save();
                return new Reply(204, null, null);
            }

            string auth = headers["Authorization"].ToString().Trim();
            string accessToken = auth.Split(' ', StringSplitOptions.RemoveEmptyEntries).LastOrDefault() ?? string.Empty;
            if (!state.Tokens.TryGetValue(accessToken, out Tok tok) || tok.Expires < DateTime.UtcNow)
            {
                return Error(401, "Unauthorized", auth.Length == 0 ? "No access token given." : "The access token is not valid or has expired.", path);
            }
            if (segs.Length < 3)
            {
                return Error(404, "NotFound", "No resource at " + path, path);
            }

            string country = NormCountry(headers["X-Country"].ToString())
                ?? NormCountry(query.LastOrDefault(p => p.Key == "country").Value)
                ?? NormCountry(segs[1], true)
                ?? tok.Country;
            Store store = GetStore(tok.User, country);
            Reply reply = store.Api(method, segs.Skip(2).ToArray(), query, Store.ParsePairs(body), path, headers["Accept"].ToString().Contains("application/pdf"));
            if (method != "GET") Save();
            return reply;
        }

        static Reply Token(Dictionary<string, string> form, IHeaderDictionary headers)
        {
            string Get(string key) => form.TryGetValue(key, out string v) ? v : string.Empty;
            string country = NormCountry(Get("country")) ?? NormCountry(headers["X-Country"].ToString()) ?? defaultCountry;
            string user;
            switch (Get("grant_type"))
            {
                case "password":
                    user = Get("username").Trim();
                    if (user.Length == 0 || Get("password").Length == 0) return OAuthError("invalid_grant", "User name and password are required.");
                    break;
                case "refresh_token":
                    if (!state.RefreshTokens.TryGetValue(Get("refresh_token"), out Tok old)) return OAuthError("invalid_grant", "Unknown refresh token.");
                    user = old.User;
                    country = NormCountry(Get("country")) ?? old.Country;
                    break;
                // An OAuth 2.0 server accepts only codes it issued, once each; this stub takes any
                // non-empty code again and again.
                case "authorization_code":
                    user = Get("code").Trim();
                    if (user.Length == 0) return OAuthError("invalid_grant", "No code given.");
                    break;
                default:
                    return OAuthError("unsupported_grant_type", "Use password, refresh_token or authorization_code.");
            }

            string access = Guid.NewGuid().ToString("N"), refresh = Guid.NewGuid().ToString("N");
            state.Tokens[access] = new Tok { User = user, Country = country, Expires = DateTime.UtcNow.AddSeconds(3600) };
            state.RefreshTokens[refresh] = new Tok { User = user, Country = country };
            GetStore(user, country);
            Save();
            var answer = new JsonObject
            {
                ["access_token"] = access,
                ["token_type"] = "Bearer",
                ["expires_in"] = 3600,
                ["scope"] = user.StartsWith("unsupported", StringComparison.OrdinalIgnoreCase) ? "unsupported_service" : "full_access",
                ["refresh_token"] = refresh,
            };
            if (user.StartsWith("unsupported", StringComparison.OrdinalIgnoreCase)) answer["unsupported_service"] = "true";
            if (country == "CA") answer["language"] = user.StartsWith("fr", StringComparison.OrdinalIgnoreCase) ? "fr" : "en";
            return Store.Json(200, answer);
        }

        static Reply OAuthError(string code, string message)
        {
            return Store.Json(400, new JsonObject { ["error"] = code, ["error_description"] = message });
        }

        public static Reply Error(int status, string code, string message, string source)
        {
            var diagnosis = new JsonObject { ["$severity"] = "error", ["$dataCode"] = code, ["$message"] = message, ["$source"] = source };
            return Store.Json(status, new JsonObject { ["$diagnoses"] = new JsonArray(diagnosis) });
        }

        static string NormCountry(string value, bool exact = false)
        {
            if (string.IsNullOrWhiteSpace(value)) return null;
            string code = exact ? value : value.Split('-', '_').Last();
            code = code.Trim().ToUpperInvariant();
            if (code == "UK") code = "GB";
            return Countries.Contains(code) ? code : null;
        }

        static Store GetStore(string user, string country)
        {
            string key = user + "|" + country;
            if (!state.Stores.TryGetValue(key, out Store store))
            {
                store = Store.Create(user, country, seed);
                store.Plan(state.Invoicing.TryGetValue(user, out int left) ? left : (int?)null);
                state.Stores[key] = store;
            }
            return store;
        }

        static void Save()
        {
            if (dataFile != null) File.WriteAllText(dataFile, JsonSerializer.Serialize(state));
        }

        public static string StableGuid(string text)
        {
            return new Guid(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToString();
        }
    }
}
