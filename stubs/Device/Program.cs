// The Android device stand-in: a console program that plays the phone for the app. It starts the app as Android does
// (the [Application] class, then the launcher activity's OnCreate, OnStart, OnResume), runs the main thread's queues,
// prints the screen (Screen.cs) whenever it changes, and takes the user's commands from standard input, one a line:
//   tap N | type N TEXT | pick N VALUE | toggle N | back | pause | resume | offline | online | screen | quit
// (end of input is quit; blank lines and lines starting with # are skipped). An alert, action sheet, dialog, picker
// chooser, the contact picker, another app or the home screen covers the page; its buttons are then numbered from 1.
// Options: --locale ll-CC (the device's language and country), --data DIR (the device's data folder, ./device-data),
// --api URL (where this machine serves the accounting API that the app's settings name, as an emulator maps its host).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using AndroidHUD;
using XF = Xamarin.Forms;
using AApp = Android.App;
using State = Android.App.Activity.LifecycleState;

namespace BelviVanVelbeLix.DeviceStandIn
{
	public sealed class Phone
	{
		const string AppAssembly = "Sage.BelviVan.VelbeLix.Android";
		const int IdleMs = 200;        // the app is settled when its main thread has had no work for this long,
		const int BusyMs = 30000;      // or, while an HTTP request is out or the progress HUD shows (and nothing waits for the user), after at most this long.

		static readonly Assembly forms = typeof (XF.Page).Assembly;
		// Hooks of the Forms platform part, used when it has them: its activity type, and a call that renders a page's elements.
		static readonly Type formsActivity = forms.GetType ("Xamarin.Forms.Platform.Android.FormsApplicationActivity");
		static readonly MethodInfo renderPage = forms.GetType ("Xamarin.Forms.Platform.Android.Platform")?.GetMethod ("RenderPage",
			BindingFlags.Public | BindingFlags.Static, null, new [] { typeof (XF.Page) }, null);

		/// <summary>Another app the app started (an implicit intent): on screen until the user comes back.</summary>
		sealed class Outside
		{
			public AApp.Activity.StartRequest Request;
			public bool Done;
		}

		/// <summary>Counts the app's HTTP requests in flight (HttpClient's diagnostic events): the app is busy while one is out.</summary>
		sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
		{
			public static int InFlight;

			public void OnNext (DiagnosticListener listener)
			{
				if (listener.Name == "HttpHandlerDiagnosticListener")
					listener.Subscribe (this);
			}

			public void OnNext (KeyValuePair<string, object> e)
			{
				if (e.Key == "System.Net.Http.HttpRequestOut.Start")
					Interlocked.Increment (ref InFlight);
				else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
					Interlocked.Decrement (ref InFlight);
			}

			public void OnCompleted ()
			{
			}

			public void OnError (Exception error)
			{
			}
		}

		readonly object gate = new object ();
		readonly List<object> covers = new List<object> ();   // alerts, action sheets, dialogs, other apps, in the order shown
		volatile bool changed;
		readonly ConcurrentQueue<AApp.Activity.StartRequest> starts = new ConcurrentQueue<AApp.Activity.StartRequest> ();
		Type launcher;
		Screen shown;
		string printed;

		public static int Main (string[] args)
		{
			string locale = null, data = "device-data", api = null;
			for (var i = 0; i < args.Length; i++) {
				if ((args [i] == "--locale" || args [i] == "--data" || args [i] == "--api") && i + 1 < args.Length) {
					if (args [i] == "--locale")
						locale = args [++i];
					else if (args [i] == "--api")
						api = args [++i];
					else
						data = args [++i];
				} else {
					Console.Error.WriteLine ("usage: Device [--locale ll-CC] [--data DIR] [--api URL]   (commands on standard input; see Program.cs)");
					return args [i] == "--help" || args [i] == "-h" ? 0 : 2;
				}
			}
			try {
				Prepare (locale, data);
			} catch (CultureNotFoundException) {
				Console.Error.WriteLine ("no such locale: " + locale + " (give ll-CC, e.g. en-GB)");
				return 2;
			}
			var app = Assembly.Load (AppAssembly);
			if (api != null)
				PointAt (app, api);
			var code = new Phone ().Run (app);
			Console.Out.Flush ();
			Environment.Exit (code);
			return code;
		}

		/// <summary>
		/// Before anything touches the app: the data folder is Android's Personal folder, which .NET on Linux takes from
		/// XDG_DOCUMENTS_DIR (the Android, Xamarin.Auth stand-ins and the app only call GetFolderPath (Personal));
		/// the locale is the process's cultures and Java's default locale (which the Resources take).
		/// </summary>
		public static void Prepare (string locale, string data)
		{
			var folder = Path.GetFullPath (data);
			Directory.CreateDirectory (folder);
			Environment.SetEnvironmentVariable ("XDG_DOCUMENTS_DIR", folder);
			// A plain phone's build, not an emulator's ("generic..."): the app's root check looks for su on its paths.
			Android.OS.Build.Fingerprint = "google/bullhead/bullhead:6.0/MRA58K/2256973:user/release-keys";
			if (locale != null) {
				var culture = new CultureInfo (locale.Replace ('_', '-'));
				CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = culture;
				var parts = culture.Name.Split ('-');
				Java.Util.Locale.Default = new Java.Util.Locale (parts [0], parts.Length > 1 ? parts [parts.Length - 1] : "");
			}
			Console.WriteLine ("# device: locale " + Java.Util.Locale.Default + ", data folder " + folder);
		}

		/// <summary>
		/// The phone's network reaches the accounting API that the app's settings name (CountryAPI.json) at another
		/// address of this machine, as an emulator maps its host: each setting's scheme, host and port become the URL's.
		/// </summary>
		static void PointAt (Assembly app, string url)
		{
			var config = (System.Collections.IDictionary)app.GetType ("Sage.BelviVan.VelbeLix.Support.Config.CountryAPIConfig")
				.GetField ("config", BindingFlags.NonPublic | BindingFlags.Static).GetValue (null);
			var to = new Uri (url);
			foreach (var country in config.Values)
				foreach (var property in country.GetType ().GetProperties ().Where (p => p.PropertyType == typeof (string) && p.CanWrite)) {
					var value = (string)property.GetValue (country);
					if (Uri.TryCreate (value, UriKind.Absolute, out Uri from) && from.IsLoopback)
						property.SetValue (country, new UriBuilder (from) { Scheme = to.Scheme, Host = to.Host, Port = to.Port }.Uri.ToString ().TrimEnd ('/'));
				}
		}

		/// <summary>Starts the app of the assembly and plays the device until quit; the exit code.</summary>
		public int Run (Assembly app)
		{
			XF.Device.InstallMainThreadQueue ();
			Listen ();
			launcher = AApp.Activity.FindMainLauncher (app);
			if (launcher == null) {
				Console.WriteLine ("! no activity with MainLauncher = true in " + app.GetName ().Name);
				return 1;
			}
			Act (() => AApp.Activity.Launch (launcher));
			Settle ();
			Show (true);
			var input = new BlockingCollection<string> ();
			new Thread (() => {
				string read;
				while ((read = Console.In.ReadLine ()) != null)
					input.Add (read);
				input.Add (null);
			}) { IsBackground = true, Name = "stdin" }.Start ();
			while (true) {
				string line;
				if (!input.TryTake (out line, 100)) {
					if (Pump () > 0 || changed) {
						Settle ();
						Show (false);
					}
					continue;
				}
				var command = (line ?? "quit").Trim ();
				if (command.Length == 0 || command.StartsWith ("#", StringComparison.Ordinal))
					continue;
				Console.WriteLine ("> " + command);
				if (command == "quit") {
					Quit ();
					return 0;
				}
				var now = ReadScreen ();
				if (shown == null || now.Text == shown.Text)
					shown = now;
				Act (() => Execute (command));
				Settle ();
				if (!Show (command == "screen"))
					Console.WriteLine ("(no change)");
			}
		}

		void Listen ()
		{
			var verbs = new Dictionary<State, string> { { State.Created, "OnCreate" }, { State.Started, "OnStart" }, { State.Resumed, "OnResume" },
				{ State.Paused, "OnPause" }, { State.Stopped, "OnStop" }, { State.Destroyed, "OnDestroy" } };
			AApp.Activity.StateChanged += (sender, e) => {
				var state = ((AApp.Activity) sender).State;
				Log ("# " + sender.GetType ().Name + "." + (verbs.ContainsKey (state) ? verbs [state] : state.ToString ()));
			};
			AApp.Activity.ActivityStarted += (sender, e) => {
				Log ("# the app started: " + e);
				starts.Enqueue (e);
			};
			AApp.Dialog.DialogShown += (sender, e) => Cover (sender);
			AndHUD.Shared.Changed += (sender, e) => Log ("# hud " + (Hud () ?? "dismissed"));
			XF.MessagingCenter.Subscribe<XF.Page, XF.AlertArguments> (this, XF.Page.AlertSignalName, (page, alert) => Cover (alert));
			XF.MessagingCenter.Subscribe<XF.Page, XF.ActionSheetArguments> (this, XF.Page.ActionSheetSignalName, (page, sheet) => Cover (sheet));
			DiagnosticListener.AllListeners.Subscribe (new HttpWatch ());
			AppDomain.CurrentDomain.UnhandledException += (sender, e) => Console.WriteLine ("! unhandled: " + e.ExceptionObject);
			TaskScheduler.UnobservedTaskException += (sender, e) => {
				Report (e.Exception);
				e.SetObserved ();
			};
		}

		void Cover (object cover)
		{
			lock (gate)
				covers.Add (cover);
			changed = true;
		}

		// The main thread: run what is queued for it (Forms' and Android's queues, intents started) until it is quiet.

		int Pump ()
		{
			var total = 0;
			while (true) {
				var count = Guard (XF.Device.RunMainThreadQueue) + Guard (() => AApp.Application.RunPending (0)) + Guard (TakeStarts);
				if (count == 0)
					return total;
				total += count;
			}
		}

		/// <summary>What happens on the device, as it happens (it also tells the idle loop to look at the screen again).</summary>
		void Log (string line)
		{
			Console.WriteLine (line);
			changed = true;
		}

		void Settle ()
		{
			var clock = Stopwatch.StartNew ();
			long lastWork = 0;
			while (true) {
				if (Pump () > 0)
					lastWork = clock.ElapsedMilliseconds;
				var busy = clock.ElapsedMilliseconds < BusyMs && (HttpWatch.InFlight > 0 || AndHUD.Shared.IsShowing
					|| (XF.Application.Current?.TopPage?.IsBusy ?? false)) && Covering (AApp.Activity.Current) == null;
				if (!busy && clock.ElapsedMilliseconds - lastWork >= IdleMs)
					return;
				if (Guard (() => AApp.Application.RunPending (10)) > 0 | XF.Device.WaitForMainThreadWork (TimeSpan.FromMilliseconds (10)))
					lastWork = clock.ElapsedMilliseconds;
			}
		}

		/// <summary>The intents the app started: its own activities are on screen already; another app comes to the front.</summary>
		int TakeStarts ()
		{
			var count = 0;
			AApp.Activity.StartRequest request;
			while (starts.TryDequeue (out request)) {
				count++;
				if (request.Started != null)
					continue;
				if (!request.Intent.HasCategory (Intent.CategoryHome))
					Cover (new Outside { Request = request });
				var current = AApp.Activity.Current;
				if (current != null && current.State == State.Resumed)
					current.MoveToBackground ();
			}
			return count;
		}

		// The screen.

		static bool ShowsForms (AApp.Activity activity)
		{
			return activity != null && XF.Application.Current != null
				&& (formsActivity != null && formsActivity.IsInstanceOfType (activity) || ReferenceEquals (XF.Forms.Context, activity));
		}

		Screen ReadScreen ()
		{
			var activity = AApp.Activity.Current;
			var showsForms = ShowsForms (activity);
			if (showsForms && renderPage != null && XF.Application.Current.TopPage != null)
				Guard (() => { renderPage.Invoke (null, new object[] { XF.Application.Current.TopPage }); return 0; });
			if (activity != AApp.Activity.Current) {   // a renderer started an activity: read the one now on top
				activity = AApp.Activity.Current;
				showsForms = ShowsForms (activity);
			}
			try {
				return Screen.Read (activity, showsForms, Covering (activity), Hud ());
			} catch (Exception e) {
				Report (e);
				return Screen.Read (null, false, new Overlay { Heading = "! the screen could not be read (see the error above)" }, Hud ());
			}
		}

		bool Show (bool force)
		{
			changed = false;
			shown = ReadScreen ();
			if (!force && shown.Text == printed)
				return false;
			printed = shown.Text;
			Console.WriteLine (printed);
			return true;
		}

		static string Hud ()
		{
			var hud = AndHUD.Shared;
			return hud.IsShowing ? Screen.Q (hud.Status ?? "") + (hud.Progress >= 0 ? " " + hud.Progress + "%" : "") : null;
		}

		/// <summary>What covers the page now: another app, the home screen, the newest alert or dialog, a picker's chooser; else null.</summary>
		Overlay Covering (AApp.Activity activity)
		{
			List<object> live;
			lock (gate) {
				covers.RemoveAll (c => c is XF.AlertArguments ? ((XF.AlertArguments) c).Result.Task.IsCompleted
					: c is XF.ActionSheetArguments ? ((XF.ActionSheetArguments) c).Result.Task.IsCompleted
					: c is AApp.Dialog ? !((AApp.Dialog) c).IsShowing : ((Outside) c).Done);
				live = covers.ToList ();
			}
			var outside = live.OfType<Outside> ().LastOrDefault ();
			if (outside != null)
				return OtherApp (outside);
			if (activity == null)
				return new Overlay { Heading = "home screen: the app is not running", Away = true }.Button ("open the app", () => AApp.Activity.Launch (launcher));
			if (activity.State != State.Resumed)
				return new Overlay { Heading = "home screen: the app is in the background", Away = true }.Button ("open the app", activity.ReturnToForeground);
			var dialogs = live.OfType<AApp.AlertDialog> ().ToList ();
			var top = live.LastOrDefault (c => !(c is XF.AlertArguments) || !dialogs.Any (d => d.Title == ((XF.AlertArguments) c).Title && d.Message == ((XF.AlertArguments) c).Message));
			var alert = top as XF.AlertArguments;
			if (alert != null) {
				var overlay = new Overlay { Heading = "alert " + Screen.Q (alert.Title), Back = () => alert.SetResult (false) };
				if (alert.Message != null)
					overlay.Notes.Add (Screen.Q (alert.Message));
				overlay.Button (alert.Cancel, () => alert.SetResult (false));
				return alert.Accept == null ? overlay : overlay.Button (alert.Accept, () => alert.SetResult (true));
			}
			var sheet = top as XF.ActionSheetArguments;
			if (sheet != null) {
				var overlay = new Overlay { Heading = "action sheet " + Screen.Q (sheet.Title), Back = () => sheet.SetResult (sheet.Cancel) };
				foreach (var text in sheet.Buttons.Concat (new [] { sheet.Destruction, sheet.Cancel }).Where (b => b != null))
					overlay.Button (text, () => sheet.SetResult (text));
				return overlay;
			}
			var dialog = top as AApp.Dialog;
			if (dialog != null) {
				var alertDialog = dialog as AApp.AlertDialog;
				var overlay = new Overlay { Heading = "dialog " + (alertDialog != null ? Screen.Q (alertDialog.Title) : dialog.GetType ().Name) + (dialog.IsCancelable ? "" : " (not cancelable)") };
				overlay.Back = () => { if (dialog.IsCancelable) dialog.Cancel (); };
				if (alertDialog != null && alertDialog.Message != null)
					overlay.Notes.Add (Screen.Q (alertDialog.Message));
				foreach (var button in alertDialog == null ? new Android.Widget.Button[0] : alertDialog.Buttons)
					overlay.Button (button.Text, () => button.PerformClick ());
				return overlay;
			}
			var picker = XF.VisualElement.FocusedElement as XF.Picker;
			if (picker != null && picker.IsFocused) {
				var overlay = new Overlay { Heading = "picker " + Screen.Q (picker.Title) + ": choose one", Back = picker.Unfocus };
				for (var i = 0; i < picker.Items.Count; i++) {
					var index = i;
					overlay.Items.Add (new Item { Text = "choice " + Screen.Q (picker.Items [i]) + (i == picker.SelectedIndex ? " (selected)" : ""),
						Tap = () => { picker.SetValueFromRenderer (XF.Picker.SelectedIndexProperty, index); picker.Unfocus (); } });
				}
				return overlay.Button ("Cancel", picker.Unfocus);
			}
			var date = XF.VisualElement.FocusedElement as XF.DatePicker;
			if (date != null && date.IsFocused) {
				var overlay = new Overlay { Heading = "date picker: pick 1 yyyy-MM-dd", Back = date.Unfocus };
				overlay.Items.Add (new Item { Text = "date " + date.Date.ToString ("yyyy-MM-dd", CultureInfo.InvariantCulture), Pick = value => PickDate (date, value) });
				return overlay.Button ("Cancel", date.Unfocus).Button ("OK", date.Unfocus);
			}
			return null;
		}

		/// <summary>Another app on screen: the contacts app picking a contact (each address book entry), else what the intent asks.</summary>
		Overlay OtherApp (Outside outside)
		{
			var request = outside.Request;
			var intent = request.Intent;
			var what = (intent.Data == null ? "" : intent.Data.ToString ()) + " " + intent.Type;
			if (intent.Action == Intent.ActionPick && request.ForResult && what.Contains ("contact")) {
				var picker = new Overlay { Heading = "contacts app: choose a contact", Away = true, Back = () => Return (outside, AApp.Result.Canceled, null) };
				foreach (var contact in AddressBook ()) {
					var id = contact.Key;
					picker.Items.Add (new Item { Text = "contact " + Screen.Q (contact.Value), Tap = () => Return (outside, AApp.Result.Ok,
						new Intent { Data = ContentUris.WithAppendedId (Android.Provider.ContactsContract.Contacts.ContentUri, id) }) });
				}
				return picker.Button ("Cancel", picker.Back);
			}
			var overlay = new Overlay { Heading = "outside the app: " + Describe (intent), Away = true, Back = () => Return (outside, AApp.Result.Canceled, null) };
			overlay.Notes.Add (request.ToString ());
			return overlay.Button ("back to the app", overlay.Back);
		}

		static string Describe (Intent intent)
		{
			if (intent.Action == Intent.ActionChooser) {
				var target = intent.GetParcelableExtra (Intent.ExtraIntent) as Intent;
				return "choose an app " + Screen.Q (intent.GetStringExtra (Intent.ExtraTitle)) + (target == null ? "" : " to " + Describe (target));
			}
			var scheme = intent.Data == null ? null : intent.Data.Scheme;
			if (scheme == "tel" || intent.Action == Intent.ActionDial || intent.Action == Intent.ActionCall)
				return "phone call " + (intent.Data == null ? "" : intent.Data.SchemeSpecificPart);
			if (scheme == "sms" || scheme == "smsto" || intent.Type == "vnd.android-dir/mms-sms")
				return "text message " + (intent.Data == null ? "" : intent.Data.SchemeSpecificPart);
			if (scheme == "mailto" || intent.HasExtra (Intent.ExtraEmail))
				return "e-mail" + (intent.HasExtra (Intent.ExtraStream) ? " with attachment" : "");
			if (scheme == "geo" || (intent.Data != null && intent.Data.ToString ().Contains ("maps")))
				return "map " + intent.Data.SchemeSpecificPart;
			if (scheme == "market" || (intent.Data != null && intent.Data.ToString ().Contains ("play.google")))
				return "app store";
			if (scheme == "http" || scheme == "https")
				return "web browser " + intent.Data;
			return intent.Action ?? "another app";
		}

		static IEnumerable<KeyValuePair<long, string>> AddressBook ()
		{
			var result = new List<KeyValuePair<long, string>> ();
			var cursor = AApp.Application.Context.ContentResolver.Query (Android.Provider.ContactsContract.Contacts.ContentUri, new [] { "_id", "display_name" }, null, null, null);
			if (cursor == null)
				return result;
			while (cursor.MoveToNext ())
				result.Add (new KeyValuePair<long, string> (cursor.GetLong (cursor.GetColumnIndex ("_id")), cursor.GetString (cursor.GetColumnIndex ("display_name"))));
			cursor.Close ();
			return result.OrderBy (c => c.Value, StringComparer.CurrentCultureIgnoreCase);
		}

		/// <summary>Back from another app: the app's activity restarts, gets the result (if it asked for one), and resumes.</summary>
		void Return (Outside outside, AApp.Result result, Intent data)
		{
			outside.Done = true;
			var activity = AApp.Activity.Current;
			if (activity != null && activity.State == State.Stopped) {
				activity.PerformRestart ();
				activity.PerformStart ();
			}
			if (outside.Request.ForResult)
				outside.Request.SetResult (result, data);
			bool othersOut;
			lock (gate)
				othersOut = covers.OfType<Outside> ().Any (o => !o.Done);
			if (activity != null && !othersOut)
				activity.ReturnToForeground ();
		}

		// Commands.

		void Execute (string line)
		{
			var space = line.IndexOf (' ');
			var verb = space < 0 ? line : line.Substring (0, space);
			var rest = space < 0 ? "" : line.Substring (space + 1);
			var activity = AApp.Activity.Current;
			switch (verb) {
			case "tap":
			case "type":
			case "pick":
			case "toggle":
				var end = rest.IndexOf (' ');
				var number = end < 0 ? rest : rest.Substring (0, end);
				var text = end < 0 ? "" : rest.Substring (end + 1);
				int n;
				if (!int.TryParse (number, NumberStyles.None, CultureInfo.InvariantCulture, out n) || n < 1 || n > shown.Items.Count) {
					Console.WriteLine ("? no [" + number + "] on this screen");
					return;
				}
				var item = shown.Items [n - 1];
				Action act = verb == "tap" ? item.Tap : verb == "toggle" ? item.Toggle
					: verb == "type" ? (item.Type == null ? null : (Action) (() => item.Type (text)))
					: item.Pick == null ? null : (Action) (() => item.Pick (text));
				if (act == null)
					Console.WriteLine ("? [" + n + "] " + item.Text + " does not take " + verb);
				else
					act ();
				return;
			case "back":
				Back (activity);
				return;
			case "pause":
				if (activity != null)
					activity.MoveToBackground ();
				return;
			case "resume":
				var away = Covering (activity);
				if (away != null && away.Away)
					(away.Back ?? away.Items [0].Tap) ();
				return;
			case "offline":
			case "online":
				AApp.Application.Context.SendBroadcast (new Intent ("android.net.conn.CONNECTIVITY_CHANGE").PutExtra ("noConnectivity", verb == "offline"));
				return;
			case "screen":
				return;
			default:
				Console.WriteLine ("? commands: tap N, type N TEXT, pick N VALUE, toggle N, back, pause, resume, offline, online, screen, quit");
				return;
			}
		}

		/// <summary>
		/// Back: closes what covers the page, or the open side menu; else the Back key goes to the activity. When the Forms
		/// platform's activity does not take Back itself (no OnBackPressed of its own), the Forms page is asked first.
		/// </summary>
		void Back (AApp.Activity activity)
		{
			var cover = Covering (activity);
			if (cover != null) {
				if (cover.Back != null)
					cover.Back ();
				return;
			}
			if (!ShowsForms (activity)) {
				activity.PressBack ();
				return;
			}
			for (var page = XF.Application.Current.TopPage; page != null; page = Screen.Shown (page)) {
				var md = page as XF.MasterDetailPage;
				if (md != null && md.IsPresented) {
					md.SetValueFromRenderer (XF.MasterDetailPage.IsPresentedProperty, false);
					return;
				}
			}
			var formsTakesBack = formsActivity != null && formsActivity.GetMethod ("OnBackPressed", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly) != null;
			if (formsTakesBack || !XF.Application.Current.TopPage.SendBackButtonPressed ())
				activity.PressBack ();
		}

		void Quit ()
		{
			foreach (var activity in AApp.Activity.Stack.Reverse ()) {
				Act (activity.MoveToBackground);
				Act (activity.PerformDestroy);
			}
			Pump ();
			Console.WriteLine ("# device off");
		}

		// What the commands do to the Forms controls (the platform's side of a tap, typing, picking).

		public static void TypeInto (XF.VisualElement element, XF.BindableProperty text, string value)
		{
			element.Focus ();
			element.SetValueFromRenderer (text, value);
			Invoke (element, "SendCompleted", "OnSearchButtonPressed");
			element.Unfocus ();
		}

		public static void PickItem (XF.Picker picker, string value)
		{
			var index = picker.Items.IndexOf (value);
			if (index < 0)
				index = picker.Items.ToList ().FindIndex (i => string.Equals (i, value, StringComparison.CurrentCultureIgnoreCase));
			if (index < 0)
				throw new ArgumentException ("no choice " + Screen.Q (value) + "; the choices: " + string.Join (", ", picker.Items.Select (Screen.Q)));
			picker.Focus ();
			picker.SetValueFromRenderer (XF.Picker.SelectedIndexProperty, index);
			picker.Unfocus ();
		}

		public static void PickDate (XF.DatePicker picker, string value)
		{
			DateTime date;
			if (!DateTime.TryParseExact (value.Trim (), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
				throw new ArgumentException ("a date is yyyy-MM-dd");
			picker.Focus ();
			picker.SetValueFromRenderer (XF.DatePicker.DateProperty, date);
			picker.Unfocus ();
		}

		/// <summary>A tap on a view: an input takes the focus; else the nearest tap gesture (its own or a parent's) or cell gets it.</summary>
		public static void TapView (XF.View view)
		{
			if (!view.IsEnabled) {
				Console.WriteLine ("(disabled: nothing happens)");
				return;
			}
			if (view is XF.InputView || view is XF.SearchBar) {
				view.Focus ();
				return;
			}
			for (XF.Element element = view; element != null; element = element.Parent) {
				var tappable = element as XF.View;
				if (tappable != null && Screen.Taps (tappable).Any ()) {
					foreach (var gesture in Screen.Taps (tappable).ToList ())
						gesture.SendTapped (tappable);
					return;
				}
				if (element is XF.Cell) {
					TapCell ((XF.Cell) element);
					return;
				}
			}
			var renderer = XF.Platform.Android.Platform.GetRenderer (view);   // a control of the app's own: its renderer's native control takes the tap
			var control = renderer?.GetType ().GetProperty ("Control")?.GetValue (renderer) as Android.Views.View;
			if (control != null && control.PerformClick ())
				return;
			Console.WriteLine ("(nothing happens)");
		}

		public static void TapCell (XF.Cell cell)
		{
			var list = cell.Parent as XF.ListView;
			if (list != null)
				list.NotifyRowTapped (cell);
			else if (!Invoke (cell, "SendTapped", "OnTapped"))
				Console.WriteLine ("(nothing happens)");
		}

		static bool Invoke (object target, params string[] names)
		{
			foreach (var name in names) {
				var method = target.GetType ().GetMethod (name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null);
				if (method != null) {
					method.Invoke (target, null);
					return true;
				}
			}
			return false;
		}

		// Errors from the app are shown and the device goes on.

		static int Guard (Func<int> run)
		{
			try {
				return run ();
			} catch (Exception e) {
				Report (e);
				return 1;
			}
		}

		static void Act (Action action)
		{
			Guard (() => { action (); return 0; });
		}

		static void Report (Exception e)
		{
			while ((e is TargetInvocationException || e is AggregateException) && e.InnerException != null)
				e = e.InnerException;
			Console.WriteLine ("! " + e.GetType ().Name + ": " + e.Message);
			Console.Error.WriteLine (e);
		}
	}
}
