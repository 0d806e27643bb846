/*
 * Navigation entry points for the root page, the passcode page and the login page.
 */
namespace Sage.BelviVan.VelbeLix.Support.DependencyService
{
    public interface IRootPageController
    {
        void ShowRootPage();

        void ShowPasscode();

        void GetLoginPage();

        void ShowPasscodePage(bool isStartUp);
    }
}
