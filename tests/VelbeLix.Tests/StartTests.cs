/*
 * Starts the app on a fresh TestPhone and checks its first screens. With a supported locale, the
 * update alert appears and its Cancel leads to the sign-in activity. With a locale for a country
 * the app does not serve, only the unsupported-region message appears.
 */
using Xunit;

namespace VelbeLix.Tests
{
    /// <summary>
    /// Start-up (job 1) from MainActivity and App on the device stand-in.
    /// </summary>
    public class StartTests : IClassFixture<ApiServerFixture>
    {
        readonly ApiServerFixture _server;

        public StartTests(ApiServerFixture server)
        {
            _server = server;
        }

        [Fact]
        public void TheStartPageOffersTheUpdateAndItsCancelShowsTheSignInPage()
        {
            var screens = new TestPhone(_server, "en-GB").Run("tap 1", "screen");

            Assert.Contains("# MainActivity.OnCreate", screens);
            Assert.Contains("+-- alert \"Update available\"", screens);
            Assert.Contains("+-- activity WebAuthenticatorActivity \"Sign in\"", screens);
        }

        [Fact]
        public void ACountryTheAppDoesNotSupportIsToldSo()
        {
            // With no commands, Run only starts the app and sends quit.
            var screens = new TestPhone(_server, "ja-JP").Run();

            Assert.Contains("This app is not supported for the region currently selected on your device.", screens);
            Assert.DoesNotContain("Update available", screens);
        }
    }
}
