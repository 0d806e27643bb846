using System.Threading.Tasks;
using Sage.BelviVan.VelbeLix.Support.DependencyService;
using Vernacular;

namespace Sage.BelviVan.VelbeLix.Helpers
{
    /// <summary>
    /// The app's own dialogs over IUserDialogServices: a delete confirmation and a toast.
    /// </summary>
    public class Hud
    {
        /// <summary>
        /// Asks whether to delete; true when the user answers Yes.
        /// </summary>
        public Task<bool> ConfirmDeleteYes()
        {
            // The source turns the callback-based Alert into an awaitable answer. TrySetResult
            // ignores any later call, so only the first button press decides the result.
            var answer = new TaskCompletionSource<bool>();
            Xamarin.Forms.DependencyService.Get<IUserDialogServices>().Alert(new AlertConfig
            {
                Title = Catalog.GetString("DeleteConfirmation_Alert_Message"),
                Message = Catalog.GetString("RecordPayment_Delete_Prompt"),
                OkText = Catalog.GetString("Yes"),
                CancelText = Catalog.GetString("No"),
                OnOk = () => answer.TrySetResult(true),
                OnCancel = () => answer.TrySetResult(false)
            });
            // This task stays pending until OnOk or OnCancel runs.
            return answer.Task;
        }

        public void DisplayToast(string message)
        {
            Xamarin.Forms.DependencyService.Get<IUserDialogServices>().Toast(message);
        }
    }
}
