// Stand-in for the Android (Mono.Android) bindings, written from the app's callers.
// Android.Views: views and view groups (the tree the renderers build), gravity, visibility, keys,
// the activity's window, and the soft keyboard (Android.Views.InputMethods).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.Views
{
	[Flags]
	public enum GravityFlags
	{
		NoGravity = 0,
		Right = 5,
		CenterVertical = 16,
		Center = 17,
		Top = 48,
		Start = 8388611,
	}

	public enum ViewStates
	{
		Visible = 0,
		Gone = 8,
	}

	public enum Keycode
	{
		Unknown = 0,
		Back = 4,
	}

	public enum KeyEventActions
	{
		Down = 0,
		Up = 1,
	}

	public class KeyEvent : Java.Lang.Object
	{
		public KeyEvent (KeyEventActions action, Keycode code)
		{
			Action = action;
			KeyCode = code;
		}

		public KeyEventActions Action { get; }

		public Keycode KeyCode { get; }

		public override string ToString ()
		{
			return "KeyEvent { action=" + Action + " keyCode=" + KeyCode + " }";
		}
	}

	[Flags]
	public enum SoftInput
	{
		StateUnspecified = 0,
		StateHidden = 2,
		StateAlwaysHidden = 3,
		StateVisible = 4,
	}

	/// <summary>An activity's window: its token (for the keyboard) and its soft input mode.</summary>
	public class Window : Java.Lang.Object
	{
		internal readonly Android.OS.Binder Token = new Android.OS.Binder ();

		public Window (Context context)
		{
			Context = context;
		}

		public Context Context { get; }

		public void SetSoftInputMode (SoftInput mode)
		{
			if ((mode & SoftInput.StateAlwaysHidden) == SoftInput.StateAlwaysHidden || (mode & SoftInput.StateHidden) == SoftInput.StateHidden && (mode & SoftInput.StateVisible) == 0)
				InputMethods.InputMethodManager.Instance.Hide ();
		}
	}

	/// <summary>
	/// A view: its context, background, visibility, focus, click listeners and layout parameters.
	/// It is attached to a window when it (or a parent) is set as an activity's content view.
	/// </summary>
	public class View : Java.Lang.Object
	{
		Context context;
		bool focusable = true;
		ViewStates visibility;

		/// <summary>A view of the foreground activity (or the application when none is up).</summary>
		protected View ()
		{
		}

		public View (Context context)
		{
			this.context = context;
		}

		public Context Context {
			get { return context ?? (Context) Android.App.Activity.Current ?? Android.App.Application.Context; }
		}

		public Resources Resources {
			get { return Context == null ? Resources.App : Context.Resources; }
		}

		public ViewGroup Parent { get; internal set; }

		public ViewGroup.LayoutParams LayoutParameters { get; set; }

		// The device's screen is text: nothing here reads a view's padding.
		public void SetPadding (int left, int top, int right, int bottom)
		{
		}

		public Drawable Background { get; set; }

		public void SetBackgroundDrawable (Drawable background)
		{
			Background = background;
		}

		/// <summary>The drawable resource as background (0 takes the background away).</summary>
		public void SetBackgroundResource (int resid)
		{
			Background = resid == 0 ? null : Resources.GetDrawable (resid);
		}

		public ViewStates Visibility {
			get { return visibility; }
			set { visibility = value; }
		}

		public bool Enabled { get; set; } = true;

		public bool Focusable {
			get { return focusable; }
			set {
				focusable = value;
				if (!value && IsFocused)
					ClearFocus ();
			}
		}

		public bool IsFocused {
			get { var activity = Window == null ? null : Window.Context as Android.App.Activity; return activity != null && activity.CurrentFocus == this; }
		}

		/// <summary>Gives the view the focus of its activity's window (a focusable, visible, enabled view only).</summary>
		public bool RequestFocus ()
		{
			var activity = (Window == null ? null : Window.Context) as Android.App.Activity ?? Context as Android.App.Activity;
			if (!focusable || visibility != ViewStates.Visible || !Enabled || activity == null)
				return false;
			activity.SetFocus (this);
			return true;
		}

		public void ClearFocus ()
		{
			var activity = (Window == null ? null : Window.Context) as Android.App.Activity ?? Context as Android.App.Activity;
			if (activity != null && activity.CurrentFocus == this)
				activity.SetFocus (null);
		}

		public event EventHandler Click;

		/// <summary>Calls the click listeners (what a tap does); true when there was one.</summary>
		public virtual bool PerformClick ()
		{
			var handler = Click;
			if (handler == null || !Enabled)
				return false;
			handler (this, EventArgs.Empty);
			return true;
		}

		// Window attachment: set as (or added under) an activity's content view.
		internal Window Window { get; private set; }

		public bool IsAttachedToWindow {
			get { return Window != null; }
		}

		/// <summary>The token of the window the view is attached to; null while it is not.</summary>
		public Android.OS.IBinder WindowToken {
			get { return Window == null ? null : Window.Token; }
		}

		internal virtual void DispatchAttachedToWindow (Window window)
		{
			if (Window != null)
				return;
			Window = window;
			OnAttachedToWindow ();
		}

		internal virtual void DispatchDetachedFromWindow ()
		{
			if (Window == null)
				return;
			if (IsFocused)
				ClearFocus ();
			OnDetachedFromWindow ();
			Window = null;
		}

		protected virtual void OnAttachedToWindow ()
		{
		}

		protected virtual void OnDetachedFromWindow ()
		{
		}

		protected virtual void OnLayout (bool changed, int left, int top, int right, int bottom)
		{
		}

		public virtual bool OnKeyDown (Keycode keyCode, KeyEvent e)
		{
			return false;
		}

		public virtual bool OnKeyUp (Keycode keyCode, KeyEvent e)
		{
			return false;
		}

		/// <summary>Gives the key to the view: OnKeyDown or OnKeyUp; true when it handled it.</summary>
		public virtual bool DispatchKeyEvent (KeyEvent e)
		{
			return e.Action == KeyEventActions.Down ? OnKeyDown (e.KeyCode, e) : OnKeyUp (e.KeyCode, e);
		}
	}

	/// <summary>A view holding child views.</summary>
	public class ViewGroup : View
	{
		readonly List<View> children = new List<View> ();

		protected ViewGroup ()
		{
		}

		public ViewGroup (Context context) : base (context)
		{
		}

		public View GetChildAt (int index)
		{
			return index >= 0 && index < children.Count ? children [index] : null;
		}

		public IReadOnlyList<View> Children {
			get { return children.ToList (); }
		}

		protected virtual LayoutParams GenerateDefaultLayoutParams ()
		{
			return new LayoutParams (LayoutParams.WrapContent, LayoutParams.WrapContent);
		}

		public void AddView (View child)
		{
			AddView (child, -1, null);
		}

		public void AddView (View child, int index, LayoutParams @params)
		{
			if (child.Parent != null)
				throw new InvalidOperationException ("The specified child already has a parent. You must call RemoveView() on the child's parent first.");
			if (@params != null)
				child.LayoutParameters = @params;
			else if (child.LayoutParameters == null)
				child.LayoutParameters = GenerateDefaultLayoutParams ();
			if (index < 0 || index > children.Count)
				children.Add (child);
			else
				children.Insert (index, child);
			child.Parent = this;
			if (Window != null)
				child.DispatchAttachedToWindow (Window);
		}

		public void RemoveView (View child)
		{
			if (!children.Remove (child))
				return;
			child.Parent = null;
			child.DispatchDetachedFromWindow ();
		}

		public virtual void ChildDrawableStateChanged (View child)
		{
		}

		internal override void DispatchAttachedToWindow (Window window)
		{
			if (IsAttachedToWindow)
				return;
			base.DispatchAttachedToWindow (window);
			foreach (var child in children.ToList ())
				child.DispatchAttachedToWindow (window);
		}

		internal override void DispatchDetachedFromWindow ()
		{
			if (!IsAttachedToWindow)
				return;
			foreach (var child in children.ToList ())
				child.DispatchDetachedFromWindow ();
			base.DispatchDetachedFromWindow ();
		}

		public class LayoutParams : Java.Lang.Object
		{
			public const int MatchParent = -1;
			public const int WrapContent = -2;

			public LayoutParams (int width, int height)
			{
				Width = width;
				Height = height;
			}

			public int Width { get; set; }

			public int Height { get; set; }
		}
	}
}

namespace Android.Views.InputMethods
{
	[Flags]
	public enum ShowFlags
	{
		Forced = 2,
	}

	[Flags]
	public enum HideSoftInputFlags
	{
		None = 0,
		ImplicitOnly = 1,
	}

	/// <summary>The soft keyboard: whether it is shown (the device may print it).</summary>
	public sealed class InputMethodManager : Java.Lang.Object
	{
		internal static readonly InputMethodManager Instance = new InputMethodManager ();

		InputMethodManager ()
		{
		}

		/// <summary>Whether the soft keyboard is up.</summary>
		public bool IsActive { get; private set; }

		internal void Hide ()
		{
			IsActive = false;
		}

		public void ToggleSoftInput (ShowFlags showFlags, HideSoftInputFlags hideFlags)
		{
			IsActive = !IsActive;
		}

		/// <summary>Hides the keyboard if it is up for the window the token names.</summary>
		public bool HideSoftInputFromWindow (Android.OS.IBinder windowToken, HideSoftInputFlags flags)
		{
			if (windowToken == null || !IsActive)
				return false;
			IsActive = false;
			return true;
		}
	}
}
