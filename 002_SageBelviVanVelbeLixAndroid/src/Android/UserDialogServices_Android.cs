/*
 * Android implementation of the shared dialog service, in which only Alert and OpenUrl act. Alert
 * builds an AlertDialog from an AlertConfig, adding each button only when its text is set and
 * wiring the OnOk and OnCancel callbacks. OpenUrl opens a URL with a viewing app.
 */
using System;
using Sage.BelviVan.VelbeLix.Support.DependencyService;
using Sage.BelviVan.VelbeLix.Helpers;
using Android.Content;
using Android.App;

[assembly: Xamarin.Forms.Dependency(typeof(Sage.BelviVan.VelbeLix.Android.UserDialogServices_Android))]
namespace Sage.BelviVan.VelbeLix.Android
{
	public class UserDialogServices_Android : IUserDialogServices
	{
		public UserDialogServices_Android ()
		{

		}

		public void Alert (AlertConfig config, global::Android.Content.Context context)
		{
			Context mContext = null;

			// A null config shows nothing.
			if (config == null) {
				return;
			}

			var title = string.Empty;
			var message = config.Message;

			if (string.IsNullOrEmpty (config.Title)) {
				if (!string.IsNullOrEmpty (config.Message)) {
					title = config.Message;
				}
			} else {
				title = config.Title;
			}

			// When no context is passed in, the current Forms context is used.
			if (context == null) {
				mContext = Xamarin.Forms.Forms.Context;
			} else {
				mContext = context;
			}

			AlertDialog alert = null;
			var builder = new AlertDialog.Builder (mContext);

			if (!string.IsNullOrEmpty (config.Title)) {
				builder.SetTitle (config.Title);
			}
			builder.SetMessage (message);

			if (!string.IsNullOrEmpty (config.CancelText)) {
				builder.SetNegativeButton(config.CancelText, (sender, e) =>
					{
						if(config.OnCancel!=null)
						{
							config.OnCancel();
						}
					});
			}

			if (!string.IsNullOrEmpty (config.OkText)) {
				// alert is assigned after Create, before any click, so this callback can dismiss
				// it once OnOk has run.
				builder.SetPositiveButton (config.OkText, (sender, e) =>
					{
						if(config.OnOk!=null)
						{
							config.OnOk();
						}
						alert.Dismiss();

					});
			}

			if (!string.IsNullOrEmpty (config.OtherText)) {

				builder.SetNeutralButton (config.OtherText, (sender, e) =>
					{
						alert.Dismiss();
					});
			}

			alert = builder.Create ();
			// Touching outside the dialog does not close it.
			alert.SetCanceledOnTouchOutside(false);
			alert.Show ();
		}

		public void ActionSheet (ActionSheetConfig config)
		{
		}

		public void Confirm (ConfirmConfig config)
		{
		}

		public void Prompt (PromptConfig config)
		{
		}

		public Sage.BelviVan.VelbeLix.Support.DependencyService.IProgressDialog Progress (ProgressConfig config)
		{
			return null;
		}



		public void ShowLoading (string title = "Loading")
		{

		}

		public void HideLoading ()
		{

		}

		public void Toast (string message, int timeoutSeconds = 3, Action onClick = null)
		{
		}

		public void OpenUrl(string url)
		{
			var uri = global::Android.Net.Uri.Parse(url);
			var intent = new Intent(Intent.ActionView,uri);
			var context = Xamarin.Forms.Forms.Context as Activity;
			context.StartActivity(intent);
			// The current Forms activity is finished once the viewer has been started.
			context.Finish();
		}
	}
}
