namespace Sage.BelviVan.VelbeLix.DependencyService
{
    public interface IRootPageController
    {
        void ShowRootPage();

        void ShowPasscode();

        void GetLoginPage();

        void ShowPasscodePage(bool isStartUp);
    }
}
