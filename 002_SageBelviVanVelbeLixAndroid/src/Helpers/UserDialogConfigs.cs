/*
 * AlertConfig carries an alert's texts and its OK and cancel callbacks, and ActionSheetOption
 * pairs a label with an optional action.
 */
using System;

namespace Sage.BelviVan.VelbeLix.Helpers
{
	// The settings that IUserDialogServices takes for its dialogs.
	public class AlertConfig
	{
		public string Title { get; set; }
		public string Message { get; set; }
		public string OkText { get; set; }
		public string CancelText { get; set; }
		public string OtherText { get; set; }
		/// <summary>
		/// Hud completes its TaskCompletionSource from OnOk and OnCancel, so these callbacks decide
		/// the awaited answer.
		/// </summary>
		public Action OnOk { get; set; }
		public Action OnCancel { get; set; }
	}

	public class ConfirmConfig
	{
	}

	public class PromptConfig
	{
	}

	public class ProgressConfig
	{
	}

	public class ActionSheetOption
	{
		public ActionSheetOption(string text, Action action = null)
		{
			this.Text = text;
			this.Action = action;
		}

		public string Text { get; set; }
		public Action Action { get; set; }
	}
}
