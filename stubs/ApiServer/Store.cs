// Stand-in for the accounting REST API (and the sign-in token endpoint): one user's data store for one country,
// the entity routes, the form bodies the app sends, and the parts the server computes (invoice totals, payments,
// summary, next invoice number, the invoice PDF).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Encodings.Web;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace ApiServer
{
    public class Store
    {
        // Referenced master data: "X_id" also stores "X" as the object found in the first of these collections
        // (by default the plural of X). A key "entity:X" applies to that entity only.
        static readonly Dictionary<string, string[]> RefCollections = new Dictionary<string, string[]>
        {
            ["tax_code"] = new[] { "tax_rates" },
            ["carriage_tax_code"] = new[] { "tax_rates" },
            ["contact_type_form_proxy"] = new[] { "contact_types" },
            ["source"] = new[] { "ledger_accounts" },
            ["destination"] = new[] { "expense_types" },
            ["payments:destination"] = new[] { "bank_accounts" },
            ["payment_method"] = new[] { "payment_methods", "expense_methods" },
            ["status"] = new[] { "payment_statuses" },
        };
        static readonly Dictionary<string, string> RefNames = new Dictionary<string, string> { ["contact_type_form_proxy"] = "contact_type" };
        static readonly Dictionary<string, string> Aliases = new Dictionary<string, string> { ["artefact_statuses"] = "payment_statuses", ["expenditures"] = "expenses" };
        static readonly HashSet<string> StringIds = new HashSet<string> { "products", "services", "vat_schemes", "registered_countries" };
        static readonly Regex Number = new Regex(@"^-?(0|[1-9][0-9]{0,17})(\.[0-9]+)?$");

        public string User { get; set; }
        public string Country { get; set; }
        public JsonObject Data { get; set; }
        public Dictionary<string, int> Seq { get; set; } = new Dictionary<string, int>();
        public int? Invoices { get; set; }

        public static Store Create(string user, string country, JsonObject seed)
        {
            var data = (JsonObject)seed["common"].DeepClone();
            if (seed[country] is JsonObject own)
            {
                foreach (var pair in own) data[pair.Key] = pair.Value?.DeepClone();
            }
            var store = new Store { User = user, Country = country, Data = data };
            // A real account's profile is stored, but here the first name and email are made only
            // from the sign-in name. The first name is the part before '@', or the whole name if
            // it has none. The email is the name itself, or an address built from it.
            string name = user.Contains('@') ? user.Substring(0, user.IndexOf('@')) : user;
            data["user"]["first_name"] = name;
            data["user"]["email"] = user.Contains('@') ? user : user + "@example.com";
            for (int pass = 0; pass < 2; pass++)
            {
                foreach (var pair in data.ToList())
                {
                    foreach (var item in Objects(pair.Value)) store.ExpandRefs(pair.Key, item);
                }
            }
            return store;
        }

        // The user's plan: invoicing with this many invoices left, or (null) none.
        public void Plan(int? invoices)
        {
            Invoices = invoices;
            Data["invoice_settings"]["can_create_invoices"] = invoices != null;
            Data["invoice_settings"]["invoices_left_to_create"] = invoices ?? 0;
        }

        public Reply Api(string method, string[] segs, List<KeyValuePair<string, string>> query, List<KeyValuePair<string, string>> form, string source, bool pdf = false)
        {
            string path = string.Join("/", segs);
            Reply NotFound() => Program.Error(404, "RecordNotFound", "No resource at " + path, source);
            switch (path)
            {
                case "me": return Json(200, Me());
                case "sales_invoices/summary": return Json(200, Summary());
                case "sales_invoices/next_artefact_number": return Json(200, new JsonObject { ["result"] = InvoicePrefix() + (PeekSeq("invoice_number") + 1) });
            }

            string name = Aliases.TryGetValue(segs[0], out string alias) ? alias : segs[0];
            string id = segs.Length > 1 ? segs[1] : null;
            JsonObject parent = null;
            if (segs.Length == 3 && segs[0] == "tax_profiles" && segs[2] == "tax_codes") return TaxCodes(id) is JsonObject codes ? Json(200, codes) : NotFound();
            // The invoice PDF also comes from the invoice itself when the request accepts application/pdf.
            if (pdf && method == "GET" && segs.Length == 2 && segs[0] == "sales_invoices") return Find(List("sales_invoices"), id) is JsonObject invoice ? new Reply(200, "application/pdf", Pdf(invoice)) : NotFound();
            if (segs.Length >= 3 && segs[0] == "sales_invoices")
            {
                parent = Find(List("sales_invoices"), id);
                if (parent == null) return NotFound();
                if (segs.Length == 3 && segs[2] == "with_outstanding") return new Reply(200, "application/pdf", Pdf(parent));
                if (segs[2] != "payments" || segs.Length > 4) return NotFound();
                name = "payments";
                id = segs.Length == 4 ? segs[3] : null;
            }
            else if (segs.Length > 2)
            {
                return NotFound();
            }

            if (Data[name] is JsonObject single)
            {
                if (id != null) return NotFound();
                if (method == "GET") return Json(200, single);
                if (method != "PUT" && method != "POST") return Program.Error(405, "MethodNotAllowed", method + " is not allowed on " + path, source);
                Merge(name, single, form);
                if (name == "invoice_settings") Plan(Invoices);
                Touch(single);
                return Json(200, single);
            }

            if (Data[name] == null) return NotFound();
            JsonArray list = List(name);
            string parentId = parent == null ? null : IdOf(parent);
            JsonObject item = id == null ? null : Find(list, id);
            if (name == "expenses" && (method == "POST" || method == "PUT") && ExpenseRefusal(form) is string refusal)
                return Program.Error(422, "ValidationError", refusal, source);
            if (item != null && parent != null && item["sales_invoice_id"]?.ToString() != parentId) item = null;
            switch (method)
            {
                case "GET":
                    if (id != null) return item != null ? Json(200, item) : NotFound();
                    return Json(200, Page(list, query, parentId));
                case "POST":
                    if (id != null) return Program.Error(405, "MethodNotAllowed", "POST goes to the collection, not to an item", source);
                    int next = NextSeq(name);
                    item = new JsonObject { ["id"] = StringIds.Contains(name) ? JsonValue.Create(next.ToString(CultureInfo.InvariantCulture)) : JsonValue.Create(next) };
                    if (parent != null) item["sales_invoice_id"] = parent["id"].DeepClone();
                    item["created_at"] = Now();
                    Merge(name, item, form);
                    list.Add(item);
                    break;
                case "PUT":
                    if (item == null) return NotFound();
                    Merge(name, item, form);
                    break;
                case "DELETE":
                    if (item == null) return NotFound();
                    list.Remove(item);
                    if (parent != null) Recalculate(parent);
                    return new Reply(204, null, null);
                default:
                    return Program.Error(405, "MethodNotAllowed", method + " is not allowed", source);
            }

            Touch(item);
            if (name == "sales_invoices") Recalculate(item);
            if (name == "expenses") GrossAmount(item);
            // GB posts a product's or service's notes as extra_info; it reads them back as notes.
            if ((name == "products" || name == "services") && Country == "GB") item["notes"] = item["extra_info"]?.DeepClone();
            if (parent != null) Recalculate(parent);
            return Json(method == "POST" ? 201 : 200, item);
        }

        // ---- form bodies: prefix[json_name]=value, prefix[sub][json_name]=value, prefix[line_items_attributes][N][json_name]=value

        public static List<KeyValuePair<string, string>> ParsePairs(string text)
        {
            var pairs = new List<KeyValuePair<string, string>>();
            foreach (string part in (text ?? string.Empty).Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = part.IndexOf('=');
                string key = eq < 0 ? part : part.Substring(0, eq), value = eq < 0 ? string.Empty : part.Substring(eq + 1);
                pairs.Add(new KeyValuePair<string, string>(Decode(key), Decode(value)));
            }
            return pairs;
        }

        static string Decode(string s) => Uri.UnescapeDataString(s.Replace('+', ' '));

        void Merge(string entity, JsonObject target, List<KeyValuePair<string, string>> form)
        {
            var lines = new SortedDictionary<string, JsonObject>(StringComparer.Ordinal);
            foreach (var pair in form)
            {
                int bracket = pair.Key.IndexOf('[');
                string[] keys = bracket < 0 ? new[] { pair.Key } : pair.Key.Substring(bracket).Split(new[] { '[', ']' }, StringSplitOptions.RemoveEmptyEntries);
                if (keys.Length == 0 || (keys.Length == 1 && keys[0] == "id")) continue;
                JsonObject obj = target;
                int start = 0;
                if (keys[0] == "line_items_attributes" && keys.Length >= 3)
                {
                    if (!lines.TryGetValue(keys[1], out obj)) lines[keys[1]] = obj = new JsonObject();
                    start = 2;
                }
                for (int i = start; i < keys.Length - 1; i++)
                {
                    if (obj[keys[i]] is not JsonObject sub) obj[keys[i]] = sub = new JsonObject();
                    obj = sub;
                }
                Set(obj, keys[keys.Length - 1], pair.Value);
            }

            if (lines.Count > 0)
            {
                // The app sends the whole list: items with an id update that item, items without one are new,
                // items with _destroy are dropped, and items not sent are gone.
                var old = target["line_items"] as JsonArray ?? new JsonArray();
                var result = new JsonArray();
                foreach (JsonObject line in lines.Values)
                {
                    string destroy = line["_destroy"]?.ToString();
                    line.Remove("_destroy");
                    if (destroy == "1" || destroy == "true") continue;
                    JsonObject existing = line["id"] == null ? null : Find(old, line["id"].ToString());
                    if (existing == null)
                    {
                        existing = new JsonObject { ["id"] = NextSeq("line_items") };
                        line.Remove("id");
                    }
                    else
                    {
                        old.Remove(existing);
                    }
                    foreach (var field in line.ToList())
                    {
                        line.Remove(field.Key);
                        existing[field.Key] = field.Value;
                    }
                    result.Add(existing);
                }
                target["line_items"] = result;
            }

            ExpandRefs(entity, target);
            if (entity == "contacts")
            {
                // The app sends the company as "company" or "company_name" (per country) and reads either: keep both, empty when none (as the API).
                var sent = form.LastOrDefault(p => p.Key.EndsWith("[company]") || p.Key.EndsWith("[company_name]"));
                if (sent.Key != null) { Set(target, "company", sent.Value); Set(target, "company_name", sent.Value); }
                target["company"] ??= string.Empty; target["company_name"] ??= string.Empty;
                // CA sends first and last name: the name is made from them.
                if (target["first_name"] != null || target["last_name"] != null) target["name"] = $"{target["first_name"]} {target["last_name"]}".Trim();
                string contactName = target["name"]?.ToString() ?? string.Empty;
                string company = (target["company_name"] ?? target["company"])?.ToString();
                target["name_and_company_name"] = string.IsNullOrEmpty(company) || company == contactName ? contactName : $"{contactName} ({company})";
                target["editable"] ??= true;
                target["type_changeable"] ??= true;
                target["voided"] ??= false;
                foreach (string addressName in new[] { "main_address", "delivery_address" })
                    if ((target[addressName] ??= new JsonObject()) is JsonObject a) a["$key"] ??= NextSeq("addresses");
            }
            if (entity == "tax_rates")
            {
                target["editable"] ??= true;
                target["deletable"] ??= true;
                target["current"] ??= true;
                target["$symbol"] = target["name"]?.DeepClone(); // the app shows and sends a US rate's name as its symbol
            }
            if (entity == "tax_profiles" && target["primary"]?.ToString() is "1" or "true")
            {
                // one default profile: the one made default takes it from the others
                foreach (var other in List("tax_profiles").OfType<JsonObject>().Where(o => o != target))
                    other["primary"] = false;
            }
            if (entity == "business" && target["address"] is JsonObject address)
            {
                // An ES address is sent with state and stair, and read back as province and staircase.
                if (address["state"] != null) address["province"] = address["state"].DeepClone();
                if (address["stair"] != null) address["staircase"] = address["stair"].DeepClone();
            }
            if (entity == "payments") target["voided"] ??= false;
        }

        static void Set(JsonObject obj, string key, string value)
        {
            if (value.Length == 0)
            {
                obj.Remove(key);
                if (key.EndsWith("_id")) obj.Remove(key.Substring(0, key.Length - 3));
            }
            else if (value == "true" || value == "false")
            {
                obj[key] = value == "true";
            }
            else if (Number.IsMatch(value))
            {
                obj[key] = value.Contains('.') ? JsonValue.Create(decimal.Parse(value, CultureInfo.InvariantCulture)) : JsonValue.Create(long.Parse(value, CultureInfo.InvariantCulture));
            }
            else
            {
                obj[key] = value;
            }
        }

        // Each key "X_id" with a value also stores "X" as the object of that id, in this object and the ones below it.
        void ExpandRefs(string entity, JsonObject obj)
        {
            var expanded = new HashSet<string>();
            foreach (var pair in obj.ToList())
            {
                if (!pair.Key.EndsWith("_id") || pair.Value == null || pair.Value is JsonObject || pair.Value is JsonArray) continue;
                string x = pair.Key.Substring(0, pair.Key.Length - 3);
                if (x == "sales_invoice") continue;
                string[] collections = RefCollections.TryGetValue(entity + ":" + x, out var c) ? c : RefCollections.TryGetValue(x, out c) ? c : new[] { Plural(x) };
                string id = pair.Value.ToString();
                JsonObject found = collections.Select(n => Find(Data[n] as JsonArray, id)).FirstOrDefault(f => f != null);
                if (found == null) continue;
                string name = RefNames.TryGetValue(x, out string n2) ? n2 : x;
                obj[name] = found.DeepClone();
                expanded.Add(name);
                if (name == "contact_type") obj["contact_types"] = new JsonArray(found.DeepClone());
            }
            foreach (var pair in obj.ToList())
            {
                if (expanded.Contains(pair.Key) || pair.Key == "contact_types") continue;
                foreach (var child in Objects(pair.Value)) ExpandRefs(entity, child);
            }
        }

        static string Plural(string x) => x.EndsWith("y") ? x.Substring(0, x.Length - 1) + "ies" : x + "s";

        static IEnumerable<JsonObject> Objects(JsonNode node)
        {
            if (node is JsonObject o) return new[] { o };
            if (node is JsonArray a) return a.OfType<JsonObject>();
            return Enumerable.Empty<JsonObject>();
        }

        // ---- collections

        JsonArray List(string name)
        {
            if (Data[name] is not JsonArray list) Data[name] = list = new JsonArray();
            return list;
        }

        static string IdOf(JsonNode o) => (o?["id"] ?? o?["$key"])?.ToString();

        static JsonObject Find(JsonArray list, string id) => list?.OfType<JsonObject>().FirstOrDefault(o => IdOf(o) == id);

        int PeekSeq(string name)
        {
            if (Seq.TryGetValue(name, out int n)) return n;
            return (Data[name] as JsonArray)?.Select(o => int.TryParse(IdOf(o), out int i) ? i : 0).DefaultIfEmpty(0).Max() ?? 0;
        }

        int NextSeq(string name) => Seq[name] = PeekSeq(name) + 1;

        static string Now() => DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);

        static void Touch(JsonObject item) => item["updated_at"] = Now();

        static JsonObject Page(JsonArray list, List<KeyValuePair<string, string>> query, string parentId)
        {
            IEnumerable<JsonObject> items = list.OfType<JsonObject>();
            if (parentId != null) items = items.Where(o => o["sales_invoice_id"]?.ToString() == parentId);
            int start = 0, count = int.MaxValue;
            foreach (var pair in query)
            {
                string value = pair.Value.Trim('\'', '"', ' ');
                if (pair.Key == "$startIndex") int.TryParse(value, out start);
                else if (pair.Key == "$itemsPerPage") count = int.TryParse(value, out int c) && c > 0 ? c : int.MaxValue;
                else if (pair.Key == "updated_or_created_since")
                {
                    if (DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out DateTime since))
                    {
                        items = items.Where(o => DateTime.TryParse(o["updated_at"]?.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out DateTime at) && at >= since).ToList();
                    }
                }
                else if (!pair.Key.StartsWith("$") && pair.Key != "country" && items.Any(o => o.ContainsKey(pair.Key)))
                {
                    items = items.Where(o => string.Equals(o[pair.Key]?.ToString(), value, StringComparison.OrdinalIgnoreCase)).ToList();
                }
            }
            var all = items.ToList();
            start = Math.Max(0, Math.Min(start, all.Count));
            var page = all.Skip(start).Take(count).Select(o => o.DeepClone()).ToArray();
            return new JsonObject
            {
                ["$totalResults"] = all.Count,
                ["$itemsPerPage"] = page.Length,
                ["$startIndex"] = start,
                ["$resources"] = new JsonArray(page),
            };
        }

        // ---- computed replies

        JsonObject Me()
        {
            // The service list is not taken from any subscription. It comes only from the user
            // name's prefix and the country. A name starting with "cashbook" gets the cashbook
            // service, or the other value in the US. Every other name gets accounting.
            string service = User.StartsWith("cashbook", StringComparison.OrdinalIgnoreCase) ? (Country == "US" ? "belvivan" : "cashbook") : "accounting";
            var ownership = new JsonObject
            {
                ["name"] = Data["business"]?["name"]?.ToString() ?? User,
                ["belvivan_guid"] = Program.StableGuid(User + "|" + Country),
                ["services"] = new JsonArray(new JsonObject { ["uid"] = service, ["name"] = service }),
            };
            return new JsonObject
            {
                ["business"] = new JsonObject { ["is_demo"] = false },
                ["user"] = new JsonObject { ["ownerships"] = new JsonArray(ownership) },
            };
        }

        JsonObject TaxCodes(string profileId)
        {
            var codes = List("tax_codes");
            var found = codes.OfType<JsonObject>().FirstOrDefault(o => o["profile_id"]?.ToString() == profileId);
            if (found != null) return found;
            if (Find(Data["tax_profiles"] as JsonArray, profileId) == null) return null;
            var copy = codes.OfType<JsonObject>().FirstOrDefault()?.DeepClone() as JsonObject ?? new JsonObject { ["prov_name"] = string.Empty, ["profile_tax_codes"] = new JsonArray() };
            copy["profile_id"] = int.Parse(profileId, CultureInfo.InvariantCulture);
            codes.Add(copy); // kept, so the tax_codes list serves the new profile's codes too
            return copy;
        }

        string InvoicePrefix() => Data["invoice_settings"]?["sales_invoice_prefix"]?.ToString() ?? "SI-";

        static decimal? Num(JsonNode node)
        {
            string s = node is JsonValue ? node.ToString().Trim() : null;
            if (string.IsNullOrEmpty(s)) return null;
            if (s.Contains(',') && !s.Contains('.')) s = s.Replace(',', '.');
            return decimal.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out decimal d) ? d : null;
        }

        static decimal R(decimal d) => Math.Round(d, 2, MidpointRounding.AwayFromZero);

        // As the API does: an expense needs an amount above zero and a category (GB destination, the others a ledger account).
        static string ExpenseRefusal(List<KeyValuePair<string, string>> form)
        {
            bool Positive(params string[] fields) => form.Any(p => fields.Any(f => p.Key.EndsWith("[" + f + "]")) && Num(JsonValue.Create(p.Value)) > 0);
            if (!Positive("amount", "total", "sub_total")) return "An expense needs an amount above zero.";
            return Positive("destination_id", "ledger_account_id") ? null : "An expense needs a category.";
        }

        // An expense's gross amount: GB sends the amount and its tax, the others the total and its VAT; included tax adds nothing.
        // ES: the IRPF withheld and the deductible part are percentages of it.
        static void GrossAmount(JsonObject expense)
        {
            bool included = expense["is_tax_included"]?.ToString() == "1" || expense["is_tax_included"]?.ToString() == "true";
            decimal gross = expense["amount"] != null ? (Num(expense["amount"]) ?? 0) + (included ? 0 : Num(expense["tax_amount"]) ?? 0)
                : (Num(expense["total"]) ?? 0) + (included ? 0 : Num(expense["vat_value"]) ?? 0);
            expense["gross_amount"] = R(gross);
            expense["gross_total"] = R(gross);
            if (expense["w_tax_percentage"] != null) expense["w_tax_amount"] = R(gross * (Num(expense["w_tax_percentage"]) ?? 0) / 100);
            if (expense["deductible_percentage"] != null) expense["deductible_amount"] = R(gross * (Num(expense["deductible_percentage"]) ?? 0) / 100);
        }

        // Totals from the line items (quantity * unit price less discount, tax from the rate), outstanding after payments.
        void Recalculate(JsonObject invoice)
        {
            decimal net = 0, tax = 0;
            foreach (var line in Objects(invoice["line_items"]))
            {
                decimal quantity = Num(line["quantity"]) ?? 1, price = Num(line["unit_price"]) ?? 0, discount = Num(line["discount_percentage"]) ?? 0;
                decimal? rate = Num(line["tax_rate_percentage"]) ?? Num(line["tax_code"]?["percentage"]) ?? Num(line["tax_rate"]?["percentage"]);
                decimal amount = quantity * price * (1 - discount / 100);
                bool inclusive = line["unit_price_includes_tax"]?.ToString() is "1" or "true";
                decimal lineNet = R(inclusive && rate != null ? amount / (1 + rate.Value / 100) : amount);
                decimal split = (Num(line["tax_amount1"]) ?? 0) + (Num(line["tax_amount2"]) ?? 0);
                decimal lineTax = R(rate != null ? lineNet * rate.Value / 100 : split != 0 ? split : Num(line["tax_amount"]) ?? 0);
                line["quantity"] = quantity;
                line["unit_price"] = price;
                line["net_amount"] = lineNet;
                line["tax_amount"] = lineTax;
                line["total_amount"] = lineNet + lineTax;
                net += lineNet;
                tax += lineTax;
            }
            decimal carriage = Num(invoice["carriage"]) ?? 0;
            decimal carriageRate = Num(invoice["carriage_tax_rate_percentage"]) ?? Num(invoice["carriage_tax_code"]?["percentage"]) ?? 0;
            net += carriage;
            tax += R(carriage * carriageRate / 100);
            string id = IdOf(invoice);
            decimal paid = Objects(Data["payments"]).Where(p => p["sales_invoice_id"]?.ToString() == id && p["voided"]?.ToString() != "true")
                .Sum(p => Num(p["amount"]) ?? 0);
            decimal withheld = R(net * (Num(invoice["w_tax_percentage"]) ?? 0) / 100); // ES IRPF
            decimal total = net + tax - withheld, outstanding = Math.Max(0, total - paid);
            invoice["w_tax_amount"] = withheld;
            invoice["net_amount"] = net;
            invoice["total_net_amount"] = net;
            invoice["tax_amount"] = tax;
            invoice["total_tax_amount"] = tax;
            invoice["total_amount"] = total;
            invoice["outstanding_amount"] = outstanding;
            invoice["outstanding"] = outstanding;

            if (invoice["contact_name"] == null && invoice["contact"] is JsonObject contact)
            {
                invoice["contact_name"] = (contact["name_and_company_name"] ?? contact["name"])?.ToString();
            }
            if (invoice["invoice_number"] == null)
            {
                int number = NextSeq("invoice_number");
                invoice["invoice_number"] = InvoicePrefix() + number;
                invoice["artefact_number_prefix"] ??= invoice["artefact_number"] == null ? InvoicePrefix() : ""; // DE sends the whole number
                invoice["artefact_number"] ??= number.ToString(CultureInfo.InvariantCulture);
                if (Data["invoice_settings"] is JsonObject settings) settings["sales_invoice_next_number"] = (number + 1).ToString(CultureInfo.InvariantCulture);
            }
            // PaymentStatusEnum: Unpaid = 1, Part_Paid = 2, Paid = 3 (Void = 4 and Draft = 5 are kept).
            int current = (int)(Num(invoice["status"]?["id"]) ?? 0);
            if (current == 4 || current == 5) return;
            int status = outstanding <= 0 && total > 0 ? 3 : paid > 0 ? 2 : 1;
            invoice["status"] = Find(Data["payment_statuses"] as JsonArray, status.ToString(CultureInfo.InvariantCulture))?.DeepClone() ?? new JsonObject { ["id"] = status };
        }

        static DateTime? ParseDate(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return null;
            string[] formats = { "yyyy-MM-dd", "yyyy-MM-dd'T'HH:mm:ss", "yyyy-MM-dd'T'HH:mm:ss'Z'", "yyyy-MM-dd HH:mm:ss", "dd/MM/yyyy", "dd.MM.yyyy", "MM/dd/yyyy" };
            if (DateTime.TryParseExact(text.Trim(), formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime d)) return d.Date;
            return DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ? d.Date : null;
        }

        // Unpaid invoices: all, overdue, due this month, due next month, due later (amount and count each).
        JsonObject Summary()
        {
            DateTime today = DateTime.Today, monthStart = new DateTime(today.Year, today.Month, 1);
            DateTime nextMonth = monthStart.AddMonths(1), afterNext = monthStart.AddMonths(2);
            var sums = new[] { "dueTotal", "overdue", "dueThisMonth", "dueNextMonth", "dueLater" }.ToDictionary(k => k, k => (amount: 0m, count: 0));
            void Add(string key, decimal amount) => sums[key] = (sums[key].amount + amount, sums[key].count + 1);
            foreach (var invoice in Objects(Data["sales_invoices"]))
            {
                decimal outstanding = Num(invoice["outstanding_amount"]) ?? 0;
                int status = (int)(Num(invoice["status"]?["id"]) ?? 1);
                if (outstanding <= 0 || status == 4 || status == 5) continue;
                DateTime due = ParseDate(invoice["due_date"]?.ToString()) ?? today;
                Add("dueTotal", outstanding);
                Add(due < today ? "overdue" : due < nextMonth ? "dueThisMonth" : due < afterNext ? "dueNextMonth" : "dueLater", outstanding);
            }
            var result = new JsonObject();
            foreach (var pair in sums) result[pair.Key] = new JsonObject { ["amount"] = pair.Value.amount, ["count"] = pair.Value.count };
            return result;
        }

        // A one-page PDF of the invoice with its outstanding amount.
        static byte[] Pdf(JsonObject invoice)
        {
            string S(string key) => invoice[key]?.ToString() ?? string.Empty;
            var lines = new List<string>
            {
                "Sales invoice " + S("invoice_number"),
                "Date: " + S("date") + "    Due: " + S("due_date"),
                "To: " + S("contact_name"),
                string.Empty,
            };
            foreach (var line in Objects(invoice["line_items"]))
            {
                lines.Add($"{line["description"]}   {line["quantity"]} x {line["unit_price"]}   net {line["net_amount"]}   tax {line["tax_amount"]}");
            }
            lines.AddRange(new[] { string.Empty, "Net: " + S("total_net_amount"), "Tax: " + S("total_tax_amount"), "Total: " + S("total_amount"), "Outstanding: " + S("outstanding_amount") });
            string Escape(string s) => s.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
            string content = "BT /F1 12 Tf 50 790 Td 16 TL " + string.Concat(lines.Select(l => "(" + Escape(l) + ") Tj T* ")) + "ET";
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 5 0 R >> >> /Contents 4 0 R >>",
                $"<< /Length {Encoding.Latin1.GetByteCount(content)} >>\nstream\n{content}\nendstream",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Length; i++)
            {
                offsets.Add(Encoding.Latin1.GetByteCount(pdf.ToString()));
                pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
            }
            int xref = Encoding.Latin1.GetByteCount(pdf.ToString());
            pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
            foreach (int offset in offsets) pdf.Append(offset.ToString("D10", CultureInfo.InvariantCulture) + " 00000 n \n");
            pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            return Encoding.Latin1.GetBytes(pdf.ToString());
        }

        static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static Reply Json(int status, JsonNode node)
        {
            return new Reply(status, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(node.ToJsonString(JsonOptions)));
        }
    }
}
