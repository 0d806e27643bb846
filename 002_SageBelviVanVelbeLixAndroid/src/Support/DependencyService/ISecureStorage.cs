/*
 * Saves and reads passwords by key, compares a passcode against a key, and raises the
 * forgot-passcode and locked-passcode alerts.
 */
namespace Sage.BelviVan.VelbeLix.Support.DependencyService
{
    public interface ISecureStorage
    {
        void SavePassword(string key, string password);

        string GetPassword(string key);

        bool ComparePasscodeforKey(string key, string passcode);

        void ShowForgotPasscodeAlert();

        void ShowPasscodeLockedAlert();
    }
}
