// Stand-in for AndroidHUD: the progress indicator (spinner with an optional status) shown over the app's
// screen. Here it records what is shown, for the device to put on its screen: AndHUD.Shared.IsShowing,
// Status, Progress and MaskType, and the Changed event when it is shown or dismissed.
using System;

namespace AndroidHUD
{
	public enum MaskType
	{
		None = 1,
		Clear = 2,
		Black = 3,
	}

	public class AndHUD
	{
		static readonly AndHUD shared = new AndHUD ();

		public static AndHUD Shared {
			get { return shared; }
		}

		/// <summary>Shown or dismissed (sender: the AndHUD).</summary>
		public event EventHandler Changed;

		public bool IsShowing { get; private set; }

		/// <summary>The status text shown under the spinner (null: the spinner only).</summary>
		public string Status { get; private set; }

		/// <summary>The progress in percent, -1 for an indefinite spinner.</summary>
		public int Progress { get; private set; } = -1;

		public MaskType MaskType { get; private set; } = MaskType.Black;

		public Android.Content.Context Context { get; private set; }

		public void Show (Android.Content.Context context, string status = null, int progress = -1, MaskType maskType = MaskType.Black,
			TimeSpan? timeout = null, Action clickCallback = null, bool centered = true, Action cancelCallback = null)
		{
			lock (this) {
				Context = context;
				Status = status;
				Progress = progress;
				MaskType = maskType;
				IsShowing = true;
			}
			Raise ();
		}

		public void Dismiss (Android.Content.Context context = null)
		{
			lock (this) {
				if (!IsShowing)
					return;
				IsShowing = false;
				Status = null;
				Progress = -1;
				Context = null;
			}
			Raise ();
		}

		void Raise ()
		{
			var handler = Changed;
			if (handler != null)
				handler (this, EventArgs.Empty);
		}
	}
}
