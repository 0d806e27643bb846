// Stand-in for the Android (Mono.Android) bindings, written from the app's callers.
// Android.Provider: ContactsContract (the contacts provider's uris, columns and kinds of data) and the
// provider itself, answering queries over the device's address book: addressbook.json in the device's
// data folder (Environment.SpecialFolder.Personal), a list of contacts like
//   [ { "id": 1, "displayName": "Ann Smith",
//       "phones": [ "07700 900123", { "number": "020 7946 0000", "type": "work" } ],
//       "emails": [ "ann@example.com" ],
//       "organisation": "Acme Ltd",
//       "postal": { "street": "1 High St", "pobox": "", "city": "Leeds", "region": "West Yorkshire",
//                   "postcode": "LS1 1AA", "country": "United Kingdom" } } ]
// ("postal" may also be a list; phones and emails are text or objects with number/address and type).
// Settings.Secure: the Android id.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using Android.Database;

namespace Android.Provider
{
	public static class ContactsContract
	{
		public const string Authority = "com.android.contacts";

		public static class Contacts
		{
			public static Android.Net.Uri ContentUri {
				get { return Android.Net.Uri.Parse ("content://com.android.contacts/contacts"); }
			}

			public static class InterfaceConsts
			{
				public const string Id = "_id";
				public const string DisplayName = "display_name";
				public const string HasPhoneNumber = "has_phone_number";
			}
		}

		public static class Data
		{
			public static Android.Net.Uri ContentUri {
				get { return Android.Net.Uri.Parse ("content://com.android.contacts/data"); }
			}

			public static class InterfaceConsts
			{
				public const string ContactId = "contact_id";
				public const string Mimetype = "mimetype";
				public const string Data1 = "data1";
				public const string Data4 = "data4";
				public const string Data5 = "data5";
				public const string Data7 = "data7";
				public const string Data8 = "data8";
				public const string Data9 = "data9";
			}
		}

		public static class CommonDataKinds
		{
			public static class StructuredName
			{
				public const string ContentItemType = "vnd.android.cursor.item/name";
			}

			public static class Phone
			{
				public static Android.Net.Uri ContentUri {
					get { return Android.Net.Uri.Parse ("content://com.android.contacts/data/phones"); }
				}

				public const string ContentItemType = "vnd.android.cursor.item/phone_v2";
				public const string Number = "data1";

				public static class InterfaceConsts
				{
					public const string ContactId = "contact_id";
				}
			}

			public static class Email
			{
				public static Android.Net.Uri ContentUri {
					get { return Android.Net.Uri.Parse ("content://com.android.contacts/data/emails"); }
				}

				public const string ContentItemType = "vnd.android.cursor.item/email_v2";

				public static class InterfaceConsts
				{
					public const string ContactId = "contact_id";
					public const string Data = "data1";
				}
			}

			public static class Organization
			{
				public const string ContentItemType = "vnd.android.cursor.item/organization";
			}

			public static class StructuredPostal
			{
				public const string ContentItemType = "vnd.android.cursor.item/postal-address_v2";
			}
		}
	}

	/// <summary>The contacts provider: the contacts and data tables made from addressbook.json, queried like SQL.</summary>
	static class ContactsProvider
	{
		static readonly string[] contactColumns = { "_id", "display_name", "has_phone_number", "lookup" };
		static readonly string[] dataColumns = {
			"_id", "contact_id", "raw_contact_id", "mimetype", "display_name",
			"data1", "data2", "data3", "data4", "data5", "data6", "data7", "data8", "data9", "data10",
			"data11", "data12", "data13", "data14", "data15",
		};

		/// <summary>The address book file: addressbook.json in the device's data folder.</summary>
		internal static string AddressBookPath {
			get { return Path.Combine (Android.Content.Context.DataFolder, "addressbook.json"); }
		}

		sealed class Table
		{
			public string[] Columns;
			public List<object[]> Rows = new List<object[]> ();
		}

		public static ICursor Query (Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
		{
			var segments = uri.PathSegments;
			if (segments.Count == 0)
				throw new ArgumentException ("Unknown URI " + uri);
			Table contacts, data;
			Load (out contacts, out data);
			Table table;
			var filters = new List<Func<string[], object[], bool>> ();
			switch (segments [0]) {
			case "contacts":
				table = contacts;
				if (segments.Count > 1) {
					var id = segments [1];
					filters.Add ((columns, row) => Text (row [0]) == id);
				}
				break;
			case "data":
				table = data;
				if (segments.Count > 1) {
					string kind = null;
					switch (segments [1]) {
					case "phones":
						kind = ContactsContract.CommonDataKinds.Phone.ContentItemType;
						break;
					case "emails":
						kind = ContactsContract.CommonDataKinds.Email.ContentItemType;
						break;
					case "postals":
						kind = ContactsContract.CommonDataKinds.StructuredPostal.ContentItemType;
						break;
					default:
						var id = segments [1];
						filters.Add ((columns, row) => Text (row [0]) == id);
						break;
					}
					if (kind != null)
						filters.Add ((columns, row) => Text (row [3]) == kind);
					if (kind != null && segments.Count > 2) {
						var id = segments [2];
						filters.Add ((columns, row) => Text (row [0]) == id);
					}
				}
				break;
			default:
				throw new ArgumentException ("Unknown URI " + uri);
			}
			if (!string.IsNullOrWhiteSpace (selection))
				filters.Add (Where (table.Columns, selection, selectionArgs ?? new string[0]));
			var rows = table.Rows.Where (row => filters.All (f => f (table.Columns, row))).ToList ();
			if (!string.IsNullOrWhiteSpace (sortOrder))
				rows = Sort (table.Columns, rows, sortOrder);
			var wanted = projection ?? table.Columns;
			var indexes = wanted.Select (c => {
				var i = Array.IndexOf (table.Columns, c);
				if (i < 0)
					throw new ArgumentException ("Invalid column " + c);
				return i;
			}).ToArray ();
			var cursor = new MatrixCursor (wanted);
			foreach (var row in rows)
				cursor.AddRow (indexes.Select (i => row [i]).ToArray ());
			return cursor;
		}

		static string Text (object value)
		{
			return value == null ? null : Convert.ToString (value, CultureInfo.InvariantCulture);
		}

		static readonly Regex condition = new Regex (@"^\s*([A-Za-z_][A-Za-z0-9_.]*)\s*(==|=|!=|<>|\s+IS\s+NOT\s+NULL|\s+IS\s+NULL|\s+LIKE\s+)\s*(\?|'(?:[^']|'')*'|-?\d+)?\s*$", RegexOptions.IgnoreCase);

		/// <summary>A WHERE clause of "column = ?" (also =, !=, &lt;&gt;, LIKE, IS [NOT] NULL, with ?, 'text' or numbers) joined by AND.</summary>
		static Func<string[], object[], bool> Where (string[] columns, string selection, string[] args)
		{
			// Only simple conditions joined by AND are understood here. OR, IN, nested groups and
			// other SQL raise an ArgumentException, while the Android contacts provider hands the
			// whole selection to SQLite, which runs them.
			var parts = Regex.Split (selection.Trim ().Trim ('(', ')'), @"\s+AND\s+", RegexOptions.IgnoreCase);
			var tests = new List<Func<object[], bool>> ();
			var nextArg = 0;
			foreach (var part in parts) {
				var match = condition.Match (part.Trim ().Trim ('(', ')'));
				if (!match.Success)
					throw new ArgumentException ("Unsupported selection: " + selection);
				var column = match.Groups [1].Value;
				var dot = column.LastIndexOf ('.');
				if (dot >= 0)
					column = column.Substring (dot + 1);
				var index = Array.IndexOf (columns, column);
				if (index < 0)
					throw new ArgumentException ("no such column: " + column);
				var op = match.Groups [2].Value.Trim ().ToUpperInvariant ();
				string operand = null;
				if (match.Groups [3].Success) {
					var token = match.Groups [3].Value;
					if (token == "?") {
						if (nextArg >= args.Length)
							throw new ArgumentException ("Too few selection arguments for " + selection);
						operand = args [nextArg++];
					} else if (token.StartsWith ("'", StringComparison.Ordinal)) {
						operand = token.Substring (1, token.Length - 2).Replace ("''", "'");
					} else {
						operand = token;
					}
				}
				switch (op) {
				case "=":
				case "==":
					tests.Add (row => Text (row [index]) == operand);
					break;
				case "!=":
				case "<>":
					tests.Add (row => row [index] != null && Text (row [index]) != operand);
					break;
				case "LIKE":
					var pattern = new Regex ("^" + Regex.Escape (operand ?? string.Empty).Replace ("%", ".*").Replace ("_", ".") + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
					tests.Add (row => row [index] != null && pattern.IsMatch (Text (row [index])));
					break;
				case "IS NULL":
					tests.Add (row => row [index] == null);
					break;
				default:
					tests.Add (row => row [index] != null);
					break;
				}
			}
			return (c, row) => tests.All (t => t (row));
		}

		static List<object[]> Sort (string[] columns, List<object[]> rows, string sortOrder)
		{
			IOrderedEnumerable<object[]> sorted = null;
			foreach (var term in sortOrder.Split (',')) {
				var words = term.Trim ().Split (new [] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0)
					continue;
				// Every sort key is compared as text, in current-culture order that ignores case.
				// So an _id of 10 sorts before 9. SQLite, which Android uses, orders integer
				// values by number and text by the column's collation, which is case-sensitive by
				// default.
				var index = Array.IndexOf (columns, words [0]);
				if (index < 0)
					throw new ArgumentException ("no such column: " + words [0]);
				var descending = words.Last ().Equals ("DESC", StringComparison.OrdinalIgnoreCase);
				Func<object[], string> key = row => Text (row [index]) ?? string.Empty;
				var comparer = StringComparer.CurrentCultureIgnoreCase;
				if (sorted == null)
					sorted = descending ? rows.OrderByDescending (key, comparer) : rows.OrderBy (key, comparer);
				else
					sorted = descending ? sorted.ThenByDescending (key, comparer) : sorted.ThenBy (key, comparer);
			}
			return sorted == null ? rows : sorted.ToList ();
		}

		static void Load (out Table contacts, out Table data)
		{
			contacts = new Table { Columns = contactColumns };
			data = new Table { Columns = dataColumns };
			var path = AddressBookPath;
			if (!File.Exists (path))
				return;
			JsonDocument document;
			using (var stream = File.OpenRead (path))
				document = JsonDocument.Parse (stream, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
			using (document) {
				var list = document.RootElement;
				if (list.ValueKind == JsonValueKind.Object)
					list = Property (list, "contacts") ?? default (JsonElement);
				if (list.ValueKind != JsonValueKind.Array)
					return;
				var nextContactId = 1L;
				var nextDataId = 1L;
				foreach (var entry in list.EnumerateArray ()) {
					if (entry.ValueKind != JsonValueKind.Object)
						continue;
					var idElement = Property (entry, "id", "_id");
					long id;
					if (idElement == null || !long.TryParse (Scalar (idElement.Value), out id))
						id = nextContactId;
					nextContactId = Math.Max (nextContactId, id + 1);
					var name = Scalar (Property (entry, "displayName", "display_name", "name"));

					var phones = Items (Property (entry, "phones", "phone")).Select (p => new {
						Value = p.ValueKind == JsonValueKind.Object ? Scalar (Property (p, "number", "value")) : Scalar (p),
						Type = p.ValueKind == JsonValueKind.Object ? PhoneType (Scalar (Property (p, "type"))) : 2,
					}).Where (p => !string.IsNullOrEmpty (p.Value)).ToList ();
					var emails = Items (Property (entry, "emails", "email")).Select (e => new {
						Value = e.ValueKind == JsonValueKind.Object ? Scalar (Property (e, "address", "value")) : Scalar (e),
						Type = e.ValueKind == JsonValueKind.Object ? EmailType (Scalar (Property (e, "type"))) : 1,
					}).Where (e => !string.IsNullOrEmpty (e.Value)).ToList ();

					contacts.Rows.Add (new object[] { id, name, phones.Count > 0 ? 1 : 0, "lookup-" + id });

					Func<string, object[]> row = mimetype => {
						var values = new object[dataColumns.Length];
						values [0] = nextDataId++;
						values [1] = id;
						// raw_contact_id is set to the contact's own id, giving one raw contact
						// per contact. On Android, raw contacts keep their own ids, and one
						// contact can join several of them.
						values [2] = id;
						values [3] = mimetype;
						values [4] = name;
						return values;
					};

					var nameRow = row (ContactsContract.CommonDataKinds.StructuredName.ContentItemType);
					nameRow [5] = name;
					data.Rows.Add (nameRow);

					foreach (var phone in phones) {
						var values = row (ContactsContract.CommonDataKinds.Phone.ContentItemType);
						values [5] = phone.Value;
						values [6] = phone.Type;
						data.Rows.Add (values);
					}
					foreach (var email in emails) {
						var values = row (ContactsContract.CommonDataKinds.Email.ContentItemType);
						values [5] = email.Value;
						values [6] = email.Type;
						data.Rows.Add (values);
					}
					var organisation = Property (entry, "organisation", "organization", "company");
					if (organisation != null) {
						var values = row (ContactsContract.CommonDataKinds.Organization.ContentItemType);
						if (organisation.Value.ValueKind == JsonValueKind.Object) {
							values [5] = Scalar (Property (organisation.Value, "company", "name"));
							values [8] = Scalar (Property (organisation.Value, "title"));
						} else {
							values [5] = Scalar (organisation.Value);
						}
						values [6] = 1;
						if (values [5] != null)
							data.Rows.Add (values);
					}
					foreach (var postal in Items (Property (entry, "postal", "postalAddress", "address", "addresses"))) {
						if (postal.ValueKind != JsonValueKind.Object)
							continue;
						var values = row (ContactsContract.CommonDataKinds.StructuredPostal.ContentItemType);
						values [8] = Scalar (Property (postal, "street"));
						values [9] = Scalar (Property (postal, "pobox", "poBox"));
						values [10] = Scalar (Property (postal, "neighborhood", "neighbourhood"));
						values [11] = Scalar (Property (postal, "city", "town"));
						values [12] = Scalar (Property (postal, "region", "state", "county", "province"));
						values [13] = Scalar (Property (postal, "postcode", "zip", "postalCode"));
						values [14] = Scalar (Property (postal, "country"));
						values [5] = Scalar (Property (postal, "formatted")) ?? string.Join ("\n",
							new [] { values [8], values [9], values [11], values [12], values [13], values [14] }
								.Select (v => v as string).Where (v => !string.IsNullOrEmpty (v)));
						values [6] = PostalType (Scalar (Property (postal, "type")));
						data.Rows.Add (values);
					}
				}
			}
		}

		static JsonElement? Property (JsonElement element, params string[] names)
		{
			if (element.ValueKind != JsonValueKind.Object)
				return null;
			foreach (var property in element.EnumerateObject ())
				foreach (var name in names)
					if (string.Equals (property.Name, name, StringComparison.OrdinalIgnoreCase) && property.Value.ValueKind != JsonValueKind.Null)
						return property.Value;
			return null;
		}

		static string Scalar (JsonElement? element)
		{
			if (element == null)
				return null;
			switch (element.Value.ValueKind) {
			case JsonValueKind.String:
				return element.Value.GetString ();
			case JsonValueKind.Number:
			case JsonValueKind.True:
			case JsonValueKind.False:
				return element.Value.GetRawText ();
			default:
				return null;
			}
		}

		static IEnumerable<JsonElement> Items (JsonElement? element)
		{
			if (element == null)
				return Enumerable.Empty<JsonElement> ();
			if (element.Value.ValueKind == JsonValueKind.Array)
				return element.Value.EnumerateArray ().ToList ();
			return new [] { element.Value };
		}

		static int PhoneType (string type)
		{
			switch ((type ?? string.Empty).ToLowerInvariant ()) {
			case "home":
				return 1;
			case "work":
				return 3;
			case "other":
				return 7;
			default:
				return 2;
			}
		}

		static int EmailType (string type)
		{
			switch ((type ?? string.Empty).ToLowerInvariant ()) {
			case "work":
				return 2;
			case "other":
				return 3;
			default:
				return 1;
			}
		}

		static int PostalType (string type)
		{
			switch ((type ?? string.Empty).ToLowerInvariant ()) {
			case "work":
				return 2;
			case "other":
				return 3;
			default:
				return 1;
			}
		}
	}

	public static class Settings
	{
		public static class Secure
		{
			public const string AndroidId = "android_id";

			/// <summary>A secure setting; the Android id is made once (16 hex digits) and kept in the device's data folder.</summary>
			public static string GetString (Android.Content.ContentResolver resolver, string name)
			{
				// The resolver argument is ignored in this stub, and android_id is the only name
				// that gives a value; any other name gives null. Android returns whatever value
				// the named secure setting holds.
				if (name != AndroidId)
					return null;
				var path = Path.Combine (Android.Content.Context.DataFolder, "android_id");
				if (!File.Exists (path))
					File.WriteAllText (path, Convert.ToHexString (Guid.NewGuid ().ToByteArray (), 0, 8).ToLowerInvariant ());
				return File.ReadAllText (path);
			}
		}
	}
}
