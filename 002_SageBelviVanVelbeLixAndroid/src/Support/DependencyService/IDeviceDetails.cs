/*
 * Platform contract for screen size, app name and version, device checks and data reset. It also
 * launches email, calls, maps, SMS and contact import, and controls dialogs, the keyboard and the
 * network activity indicator.
 */
namespace Sage.BelviVan.VelbeLix.Support.DependencyService
{
    public interface IDeviceDetails
    {
        double ScreenWidth();
        double ScreenHeight();
        string AppName();
        string AppVersionNumber();
        bool IsDeviceCompromised();
        void ResetDeviceData();

        /// <summary>
        /// emailSubject defaults to null, so callers may pass only an address.
        /// </summary>
        void SendEmail(string emailAddress, string emailSubject = null);
        void Call(string phoneNumber);
        void ShowMap(string address);
        void SendSMS(string phoneNumber);
        void ImportContact();
        bool SendEmailAttachment(string addresses, string cc, string subject, string message, string attachmentUri);
        string GetExternalStoragePath();
        void showDialog();
        void HideDialog();
        void showNetworkActivityIndicator(bool status);
        void ShowKeyboard();
        void HideKeyboard();
        bool HasTelephonyFeature();
        void showActionSheet(string title, string phone, string mobile);
    }
}
