// Stand-in for the Android (Mono.Android) bindings, written from the app's callers.
// Android.App: the application and its activities with their life cycle (on a stack, as Android keeps
// them), the main thread's queue, the action bar, and alert dialogs, with the hooks a device program
// uses to drive them: Activity.Launch / Perform* / PressBack, Activity.ActivityStarted (every intent
// started, with a way to answer one started for a result), Dialog.ShowingDialogs / DialogShown
// (buttons pressed with Button.PerformClick), Application.RunPending (the main thread's queue).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
	public enum Result
	{
		Canceled = 0,
		Ok = -1,
	}

	[AttributeUsage (AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label { get; set; }

		public bool MainLauncher { get; set; }

		public string Theme { get; set; }

		public ScreenOrientation ScreenOrientation { get; set; }

		public ConfigChanges ConfigurationChanges { get; set; }
	}

	[AttributeUsage (AttributeTargets.Class)]
	public sealed class ApplicationAttribute : Attribute
	{
		public string Label { get; set; }
	}

	[AttributeUsage (AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class UsesPermissionAttribute : Attribute
	{
		public UsesPermissionAttribute (string name)
		{
			Name = name;
		}

		public string Name { get; }
	}

	/// <summary>
	/// The main (UI) thread: the thread that launched the app (or first ran the queue). Work from other
	/// threads is queued for it and runs when the device calls Application.RunPending.
	/// </summary>
	static class MainThread
	{
		static Thread owner;
		static readonly Queue<Action> queue = new Queue<Action> ();

		public static readonly SynchronizationContext Context = new MainSynchronizationContext ();

		/// <summary>True on the main thread, and anywhere before a main thread is named.</summary>
		public static bool IsMain {
			get { return owner == null || owner == Thread.CurrentThread; }
		}

		public static bool HasOwner {
			get { return owner != null; }
		}

		public static void Claim ()
		{
			if (owner == null)
				owner = Thread.CurrentThread;
			if (owner == Thread.CurrentThread && SynchronizationContext.Current != Context)
				SynchronizationContext.SetSynchronizationContext (Context);
		}

		public static void Post (Action action)
		{
			lock (queue) {
				queue.Enqueue (action);
				Monitor.PulseAll (queue);
			}
		}

		/// <summary>Runs the action now on the main thread, else queues it for the main thread.</summary>
		public static void Run (Action action)
		{
			if (IsMain)
				action ();
			else
				Post (action);
		}

		public static int RunPending (int idleMilliseconds)
		{
			Claim ();
			var count = 0;
			while (true) {
				Action action = null;
				lock (queue) {
					if (queue.Count == 0 && idleMilliseconds > 0)
						Monitor.Wait (queue, idleMilliseconds);
					if (queue.Count == 0)
						return count;
					action = queue.Dequeue ();
				}
				count++;
				try {
					action ();
				} catch (Exception e) {
					if (!Android.Runtime.AndroidEnvironment.RaiseUnhandledException (e))
						ExceptionDispatchInfo.Capture (e).Throw ();
				}
			}
		}

		sealed class MainSynchronizationContext : SynchronizationContext
		{
			public override void Post (SendOrPostCallback d, object state)
			{
				MainThread.Post (() => d (state));
			}

			public override void Send (SendOrPostCallback d, object state)
			{
				if (IsMain) {
					d (state);
					return;
				}
				using (var done = new ManualResetEventSlim ()) {
					Exception error = null;
					MainThread.Post (() => {
						try {
							d (state);
						} catch (Exception e) {
							error = e;
						} finally {
							done.Set ();
						}
					});
					done.Wait ();
					if (error != null)
						ExceptionDispatchInfo.Capture (error).Throw ();
				}
			}

			public override SynchronizationContext CreateCopy ()
			{
				return this;
			}
		}
	}

	/// <summary>The installed app: its assembly (the launched activity's) and what the package manager says of it.</summary>
	static class AppInfo
	{
		static Assembly assembly;

		public static Assembly Assembly {
			get { return assembly; }
			set {
				if (value != null)
					assembly = value;
			}
		}

		static Assembly Known {
			get {
				if (assembly != null)
					return assembly;
				var resources = Android.Content.Res.ResourceTable.FindAppResourceClass ();
				return resources != null ? resources.Assembly : Assembly.GetEntryAssembly ();
			}
		}

		public static string PackageName {
			get {
				var known = Known;
				return known == null ? "app" : known.GetName ().Name.ToLowerInvariant ();
			}
		}

		public static string Label {
			get {
				var known = Known;
				if (known == null)
					return string.Empty;
				var launcher = Activity.FindMainLauncher (known);
				var activity = launcher == null ? null : launcher.GetCustomAttribute<ActivityAttribute> ();
				if (activity != null && !string.IsNullOrEmpty (activity.Label))
					return activity.Label;
				var application = FindTypes (known).Select (t => t.GetCustomAttribute<ApplicationAttribute> ()).FirstOrDefault (a => a != null && !string.IsNullOrEmpty (a.Label));
				return application != null ? application.Label : known.GetName ().Name;
			}
		}

		public static string VersionName {
			get {
				var known = Known;
				if (known == null)
					return "1.0";
				var informational = known.GetCustomAttribute<AssemblyInformationalVersionAttribute> ();
				if (informational != null && !string.IsNullOrEmpty (informational.InformationalVersion))
					return informational.InformationalVersion.Split ('+') [0];
				var version = known.GetName ().Version;
				return version == null ? "1.0" : version.ToString (3);
			}
		}

		public static int VersionCode {
			get {
				var known = Known;
				var version = known == null ? null : known.GetName ().Version;
				return version == null ? 1 : Math.Max (1, version.Major * 10000 + version.Minor * 100 + Math.Max (0, version.Build));
			}
		}

		internal static IEnumerable<Type> FindTypes (Assembly assembly)
		{
			try {
				return assembly.GetTypes ();
			} catch (ReflectionTypeLoadException e) {
				return e.Types.Where (t => t != null);
			}
		}
	}

	/// <summary>The application: the process-wide context, made (with the app's [Application] class) when the app starts.</summary>
	public class Application : ContextWrapper
	{
		static Application current;

		public Application ()
		{
		}

		protected Application (IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base (handle, transfer)
		{
		}

		/// <summary>The application's context (a plain Application until the app's own is started).</summary>
		public static Context Context {
			get {
				if (current == null)
					current = new Application ();
				return current;
			}
		}

		/// <summary>
		/// Device hook: runs on the calling thread (which becomes the main thread) the work queued for the main
		/// thread: RunOnUiThread from other threads, async continuations, deferred Finish. It returns when the
		/// queue has stayed empty for idleMilliseconds (0: at once); the count of items run.
		/// </summary>
		public static int RunPending (int idleMilliseconds = 0)
		{
			return MainThread.RunPending (idleMilliseconds);
		}

		/// <summary>
		/// Device hook: starts the app of the assembly the way Android does: makes its [Application] class
		/// (through its (IntPtr, JniHandleOwnership) or plain constructor), fills the libraries' resource ids
		/// (ResourceIdManager.UpdateIdValues) and calls OnCreate. Once per process.
		/// </summary>
		public static Application Start (Assembly appAssembly)
		{
			MainThread.Claim ();
			AppInfo.Assembly = appAssembly;
			if (current != null && current.GetType () != typeof (Application))
				return current;
			var types = appAssembly == null ? Enumerable.Empty<Type> () : AppInfo.FindTypes (appAssembly)
				.Where (t => typeof (Application).IsAssignableFrom (t) && !t.IsAbstract && t != typeof (Application));
			var type = types.OrderByDescending (t => t.GetCustomAttribute<ApplicationAttribute> () != null).FirstOrDefault ();
			Application app;
			if (type == null) {
				app = current ?? new Application ();
			} else {
				var handleConstructor = type.GetConstructor (BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null,
					new [] { typeof (IntPtr), typeof (Android.Runtime.JniHandleOwnership) }, null);
				app = handleConstructor != null
					? (Application) handleConstructor.Invoke (new object[] { IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer })
					: (Application) Activator.CreateInstance (type, true);
			}
			current = app;
			Android.Runtime.ResourceIdManager.UpdateIdValues ();
			app.OnCreate ();
			return app;
		}

		public virtual void OnCreate ()
		{
		}

		public virtual void OnConfigurationChanged (Configuration newConfig)
		{
		}

		public virtual void OnLowMemory ()
		{
		}

		public virtual void OnTerminate ()
		{
		}
	}

	/// <summary>
	/// An activity: a screen of the app with its life cycle (OnCreate, OnStart, OnResume, OnPause, OnStop,
	/// OnDestroy), its window, action bar and content view. Activities of this app are kept on a stack;
	/// an intent for another app's activity is shown to the device through ActivityStarted.
	/// </summary>
	public class Activity : ContextWrapper
	{
		public enum LifecycleState
		{
			Initialized,
			Created,
			Started,
			Resumed,
			Paused,
			Stopped,
			Destroyed,
		}

		/// <summary>An intent an activity (or context) started: what the device shows, and answers when it was started for a result.</summary>
		public sealed class StartRequest : EventArgs
		{
			internal StartRequest (Context source, Intent intent, int requestCode)
			{
				SourceContext = source;
				Intent = intent;
				RequestCode = requestCode;
			}

			public Context SourceContext { get; }

			public Activity Source {
				get { return SourceContext as Activity; }
			}

			public Intent Intent { get; }

			public int RequestCode { get; }

			public bool ForResult {
				get { return RequestCode >= 0; }
			}

			/// <summary>The activity of this app it launched (for an explicit intent), else null.</summary>
			public Activity Started { get; internal set; }

			public bool Answered { get; private set; }

			/// <summary>Answers a request started for a result: the source's OnActivityResult gets the code and data.</summary>
			public void SetResult (Result resultCode, Intent data = null)
			{
				if (!ForResult || Answered || Source == null)
					return;
				Answered = true;
				var source = Source;
				MainThread.Run (() => source.OnActivityResult (RequestCode, resultCode, data));
			}

			public override string ToString ()
			{
				return (ForResult ? "startActivityForResult(" + RequestCode + ") " : "startActivity ") + Intent;
			}
		}

		static readonly List<Activity> stack = new List<Activity> ();
		static readonly List<StartRequest> started = new List<StartRequest> ();

		/// <summary>Every intent started (StartActivity, StartActivityForResult), as it happens.</summary>
		public static event EventHandler<StartRequest> ActivityStarted;

		/// <summary>An activity of the app changed state (sender: the activity; see State).</summary>
		public static event EventHandler StateChanged;

		/// <summary>The app's activities, bottom first.</summary>
		public static IReadOnlyList<Activity> Stack {
			get { return stack.ToList (); }
		}

		/// <summary>The activity on top (the one on screen), or null when the app has none.</summary>
		public static Activity Current {
			get { return stack.LastOrDefault (); }
		}

		readonly ActionBar actionBar = new ActionBar ();
		readonly Window window;
		Context caller;
		int callerRequestCode = -1;
		View focused;

		public Activity ()
		{
			window = new Window (this);
		}

		public LifecycleState State { get; private set; }

		public ActionBar ActionBar {
			get { return actionBar; }
		}

		public Window Window {
			get { return window; }
		}

		public Intent Intent { get; set; }

		public bool IsFinishing { get; private set; }

		public bool IsDestroyed {
			get { return State == LifecycleState.Destroyed; }
		}

		/// <summary>The view that has the focus in the window, or null.</summary>
		public View CurrentFocus {
			get { return focused; }
		}

		internal void SetFocus (View view)
		{
			focused = view;
		}

		/// <summary>The root of the content set with SetContentView.</summary>
		public View ContentView { get; private set; }

		public virtual void SetContentView (View view)
		{
			if (ContentView == view)
				return;
			if (ContentView != null)
				ContentView.DispatchDetachedFromWindow ();
			ContentView = view;
			if (view != null && (State == LifecycleState.Resumed || State == LifecycleState.Paused))
				view.DispatchAttachedToWindow (window);
		}

		void SetState (LifecycleState state)
		{
			State = state;
			var handler = StateChanged;
			if (handler != null)
				handler (this, EventArgs.Empty);
		}

		// The life cycle, as the app overrides it.

		protected virtual void OnCreate (Bundle savedInstanceState)
		{
		}

		protected virtual void OnStart ()
		{
		}

		protected virtual void OnRestart ()
		{
		}

		protected virtual void OnResume ()
		{
		}

		protected virtual void OnPause ()
		{
		}

		protected virtual void OnStop ()
		{
		}

		protected virtual void OnDestroy ()
		{
		}

		protected virtual void OnActivityResult (int requestCode, Result resultCode, Intent data)
		{
		}

		/// <summary>Back: finishes the activity.</summary>
		public virtual void OnBackPressed ()
		{
			Finish ();
		}

		public virtual bool OnKeyDown (Keycode keyCode, KeyEvent e)
		{
			return keyCode == Keycode.Back;
		}

		public virtual bool OnKeyUp (Keycode keyCode, KeyEvent e)
		{
			if (keyCode != Keycode.Back)
				return false;
			OnBackPressed ();
			return true;
		}

		/// <summary>A key: to the focused view first, then to the activity (a Back key up is OnBackPressed).</summary>
		public virtual bool DispatchKeyEvent (KeyEvent e)
		{
			if (focused != null && focused.DispatchKeyEvent (e))
				return true;
			return e.Action == KeyEventActions.Down ? OnKeyDown (e.KeyCode, e) : OnKeyUp (e.KeyCode, e);
		}

		// Device hooks: the system's side of the life cycle.

		public void PerformCreate (Bundle savedInstanceState)
		{
			MainThread.Claim ();
			if (!stack.Contains (this))
				stack.Add (this);
			SetState (LifecycleState.Created);
			OnCreate (savedInstanceState);
		}

		public void PerformStart ()
		{
			SetState (LifecycleState.Started);
			OnStart ();
		}

		public void PerformRestart ()
		{
			OnRestart ();
		}

		public void PerformResume ()
		{
			SetState (LifecycleState.Resumed);
			OnResume ();
			if (ContentView != null && !ContentView.IsAttachedToWindow)
				ContentView.DispatchAttachedToWindow (window);
		}

		public void PerformPause ()
		{
			SetState (LifecycleState.Paused);
			OnPause ();
		}

		public void PerformStop ()
		{
			SetState (LifecycleState.Stopped);
			OnStop ();
		}

		public void PerformDestroy ()
		{
			if (ContentView != null)
				ContentView.DispatchDetachedFromWindow ();
			foreach (var dialog in Dialog.ShowingDialogs.Where (d => d.Context == this))
				dialog.Dismiss ();
			SetState (LifecycleState.Destroyed);
			OnDestroy ();
			stack.Remove (this);
			Broadcasts.UnregisterAll (this);
		}

		/// <summary>Device hook: the user left the app (home): OnPause, OnStop.</summary>
		public void MoveToBackground ()
		{
			if (State == LifecycleState.Resumed)
				PerformPause ();
			if (State == LifecycleState.Paused || State == LifecycleState.Started)
				PerformStop ();
		}

		/// <summary>Device hook: the user came back: OnRestart, OnStart, OnResume.</summary>
		public void ReturnToForeground ()
		{
			if (State == LifecycleState.Stopped) {
				PerformRestart ();
				PerformStart ();
			}
			if (State == LifecycleState.Started || State == LifecycleState.Paused)
				PerformResume ();
		}

		/// <summary>Device hook: the Back key: cancels the top dialog when one is up (if cancelable), else goes to the activity.</summary>
		public void PressBack ()
		{
			var dialog = Dialog.ShowingDialogs.LastOrDefault (d => d.Context == this || !(d.Context is Activity));
			if (dialog != null) {
				if (dialog.IsCancelable)
					dialog.Cancel ();
				return;
			}
			DispatchKeyEvent (new KeyEvent (KeyEventActions.Down, Keycode.Back));
			DispatchKeyEvent (new KeyEvent (KeyEventActions.Up, Keycode.Back));
		}

		/// <summary>
		/// Device hook: starts an activity of the app as Android does (the app is started first when it is not):
		/// makes it, puts it on the stack, and runs OnCreate, OnStart, OnResume. The calling thread is the main thread.
		/// </summary>
		public static Activity Launch (Type activityType, Intent intent = null)
		{
			Application.Start (activityType.Assembly);
			var activity = (Activity) Activator.CreateInstance (activityType, true);
			activity.Intent = intent ?? new Intent (Intent.ActionMain).AddCategory (Intent.CategoryLauncher).SetClass (null, activityType);
			activity.PerformCreate (null);
			activity.PerformStart ();
			activity.PerformResume ();
			return activity;
		}

		public static Type FindMainLauncher (Assembly appAssembly)
		{
			return AppInfo.FindTypes (appAssembly).FirstOrDefault (t => typeof (Activity).IsAssignableFrom (t) && !t.IsAbstract
				&& t.GetCustomAttribute<ActivityAttribute> () != null && t.GetCustomAttribute<ActivityAttribute> ().MainLauncher);
		}

		// Starting activities.

		public override void StartActivity (Intent intent)
		{
			Dispatch (this, intent, -1);
		}

		public virtual void StartActivityForResult (Intent intent, int requestCode)
		{
			Dispatch (this, intent, requestCode);
		}

		internal static void Dispatch (Context source, Intent intent, int requestCode)
		{
			if (intent == null)
				throw new ArgumentNullException (nameof (intent));
			var request = new StartRequest (source, intent, requestCode);
			lock (started)
				started.Add (request);
			if (intent.ComponentType != null && typeof (Activity).IsAssignableFrom (intent.ComponentType))
				request.Started = Push (source, intent, requestCode);
			var handler = ActivityStarted;
			if (handler != null)
				handler (source, request);
		}

		static Activity Push (Context source, Intent intent, int requestCode)
		{
			var previous = Current;
			var next = (Activity) Activator.CreateInstance (intent.ComponentType, true);
			next.Intent = intent;
			next.caller = source;
			next.callerRequestCode = requestCode;
			if (previous != null && previous.State == LifecycleState.Resumed)
				previous.PerformPause ();
			next.PerformCreate (null);
			next.PerformStart ();
			next.PerformResume ();
			if (previous != null && previous.State == LifecycleState.Paused)
				previous.PerformStop ();
			return next;
		}

		/// <summary>Finishes the activity: it is paused, stopped and destroyed (after the current main-thread work), the one below it resumed.</summary>
		public virtual void Finish ()
		{
			if (IsFinishing)
				return;
			IsFinishing = true;
			if (MainThread.HasOwner)
				MainThread.Post (TearDown);
			else
				TearDown ();
		}

		void TearDown ()
		{
			if (IsDestroyed)
				return;
			var index = stack.IndexOf (this);
			var wasTop = index >= 0 && index == stack.Count - 1;
			if (State == LifecycleState.Resumed)
				PerformPause ();
			if (wasTop) {
				stack.Remove (this);
				var below = stack.LastOrDefault ();
				if (below != null) {
					if (callerRequestCode >= 0 && caller == below)
						below.OnActivityResult (callerRequestCode, Result.Canceled, null);
					below.ReturnToForeground ();
				}
			}
			if (State == LifecycleState.Paused || State == LifecycleState.Started)
				PerformStop ();
			PerformDestroy ();
		}

		public void RunOnUiThread (Action action)
		{
			MainThread.Run (action);
		}

		/// <summary>A query through the content resolver (see ContentResolver.Query).</summary>
		public Android.Database.ICursor ManagedQuery (Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
		{
			return ContentResolver.Query (uri, projection, selection, selectionArgs, sortOrder);
		}
	}

	/// <summary>The activity's action bar: its title, subtitle and icon.</summary>
	public class ActionBar : Java.Lang.Object
	{
		internal ActionBar ()
		{
		}

		public string Title { get; set; }

		public string Subtitle { get; set; }

		public Drawable Icon { get; private set; }

		public void SetIcon (Drawable icon)
		{
			Icon = icon;
		}
	}

	/// <summary>A dialog window. The dialogs up are Dialog.ShowingDialogs (the last is on top).</summary>
	public class Dialog : Java.Lang.Object, IDialogInterface
	{
		static readonly List<Dialog> showing = new List<Dialog> ();

		/// <summary>Device hook: a dialog was shown (sender: the dialog).</summary>
		public static event EventHandler DialogShown;

		/// <summary>Device hook: the dialogs up, oldest first.</summary>
		public static IReadOnlyList<Dialog> ShowingDialogs {
			get { lock (showing) return showing.ToList (); }
		}

		public Dialog (Context context)
		{
			Context = context;
		}

		public Context Context { get; }

		public bool IsShowing { get; private set; }

		/// <summary>Whether Back cancels it.</summary>
		public bool IsCancelable { get; private set; } = true;

		public void SetCancelable (bool flag)
		{
			IsCancelable = flag;
		}

		public void SetCanceledOnTouchOutside (bool cancel)
		{
			if (cancel)
				IsCancelable = true;
		}

		public virtual void Show ()
		{
			if (IsShowing)
				return;
			IsShowing = true;
			lock (showing)
				showing.Add (this);
			Raise (DialogShown);
		}

		public virtual void Dismiss ()
		{
			if (!IsShowing)
				return;
			IsShowing = false;
			lock (showing)
				showing.Remove (this);
		}

		public virtual void Cancel ()
		{
			Dismiss ();
		}

		void Raise (EventHandler handler)
		{
			if (handler != null)
				handler (this, EventArgs.Empty);
		}
	}

	/// <summary>An alert: a title, a message and up to three buttons (press one with GetButton (which).PerformClick ()).</summary>
	public class AlertDialog : Dialog
	{
		readonly Dictionary<int, Button> buttons = new Dictionary<int, Button> ();

		protected internal AlertDialog (Context context) : base (context)
		{
		}

		public string Title { get; private set; }

		public string Message { get; private set; }

		public void SetTitle (string title)
		{
			Title = title;
		}

		public void SetMessage (string message)
		{
			Message = message;
		}

		/// <summary>Sets the button (DialogButtonType Positive, Negative or Neutral): a click calls the handler, then dismisses the dialog.</summary>
		public void SetButton (int whichButton, string text, EventHandler<DialogClickEventArgs> handler)
		{
			var button = new Button (Context) { Text = text ?? string.Empty };
			button.Click += (sender, e) => {
				if (handler != null)
					handler (this, new DialogClickEventArgs (this, whichButton));
				Dismiss ();
			};
			buttons [whichButton] = button;
		}

		/// <summary>The button (DialogButtonType Positive, Negative or Neutral), or null when the dialog has none.</summary>
		public Button GetButton (int whichButton)
		{
			Button button;
			return buttons.TryGetValue (whichButton, out button) ? button : null;
		}

		/// <summary>Device hook: the buttons in the order shown: neutral, negative, positive.</summary>
		public IReadOnlyList<Button> Buttons {
			get {
				return new [] { DialogButtonType.Neutral, DialogButtonType.Negative, DialogButtonType.Positive }
					.Select (which => GetButton ((int) which)).Where (b => b != null).ToList ();
			}
		}

		public class Builder : Java.Lang.Object
		{
			readonly Context context;
			readonly List<Action<AlertDialog>> steps = new List<Action<AlertDialog>> ();

			public Builder (Context context)
			{
				this.context = context;
			}

			string Text (int resId)
			{
				return (context == null ? Resources.App : context.Resources).GetString (resId);
			}

			Builder Step (Action<AlertDialog> step)
			{
				steps.Add (step);
				return this;
			}

			public Builder SetTitle (string title)
			{
				return Step (d => d.SetTitle (title));
			}

			public Builder SetTitle (int titleId)
			{
				var title = Text (titleId);
				return SetTitle (title);
			}

			public Builder SetMessage (string message)
			{
				return Step (d => d.SetMessage (message));
			}

			public Builder SetMessage (int messageId)
			{
				var message = Text (messageId);
				return SetMessage (message);
			}

			public Builder SetPositiveButton (string text, EventHandler<DialogClickEventArgs> handler)
			{
				return Step (d => d.SetButton ((int) DialogButtonType.Positive, text, handler));
			}

			public Builder SetPositiveButton (int textId, EventHandler<DialogClickEventArgs> handler)
			{
				return SetPositiveButton (Text (textId), handler);
			}

			public Builder SetNegativeButton (string text, EventHandler<DialogClickEventArgs> handler)
			{
				return Step (d => d.SetButton ((int) DialogButtonType.Negative, text, handler));
			}

			public Builder SetNegativeButton (int textId, EventHandler<DialogClickEventArgs> handler)
			{
				return SetNegativeButton (Text (textId), handler);
			}

			public Builder SetNeutralButton (string text, EventHandler<DialogClickEventArgs> handler)
			{
				return Step (d => d.SetButton ((int) DialogButtonType.Neutral, text, handler));
			}

			public AlertDialog Create ()
			{
				var dialog = new AlertDialog (context);
				foreach (var step in steps)
					step (dialog);
				return dialog;
			}
		}
	}
}
