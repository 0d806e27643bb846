/*
 * Dialog services for alerts, action sheets, confirms, prompts, progress, loading indicators,
 * toasts and opening URLs. Alert alone takes an Android Context, and that parameter is optional.
 */
using Android.Content;
using Sage.BelviVan.VelbeLix.Helpers;

namespace Sage.BelviVan.VelbeLix.Support.DependencyService
{
    public interface IUserDialogServices
    {
        void Alert(AlertConfig config, Context context = null);

        void ActionSheet(ActionSheetConfig config);

        void Confirm(ConfirmConfig config);

        void Prompt(PromptConfig config);

        IProgressDialog Progress(ProgressConfig config);

        void ShowLoading(string title = "Loading");

        void HideLoading();

        void Toast(string message, int timeoutSeconds = 3, System.Action onClick = null);

        void OpenUrl(string url);
    }
}
