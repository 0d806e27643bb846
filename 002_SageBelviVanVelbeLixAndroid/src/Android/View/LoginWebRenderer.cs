/*
 * Runs the OAuth login for the LoginWeb page. When a page is attached, it creates a
 * SageAuthenticator, starts the authenticator's UI as a separate activity and listens for
 * completion. On completion the handler unsubscribes, drops the authenticator and, if the result
 * is true, finishes the hosting activity.
 */
using Android.App;
using Android.Content;
using Android.Net;
using Android.Webkit;
using Java.Lang;
using Sage.BelviVan.VelbeLix.View;
using Xamarin.Auth;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Sage.BelviVan.VelbeLix.Utility;
using Sage.BelviVan.VelbeLix.Support.DependencyService;
using System;
using Android.Runtime;

[assembly: ExportRenderer(typeof(Sage.BelviVan.VelbeLix.View.Login.LoginWeb), typeof(Sage.BelviVan.VelbeLix.Android.View.LoginWebRenderer))]
namespace Sage.BelviVan.VelbeLix.Android.View
{
    public class LoginWebRenderer : PageRenderer
    {
		/// <summary>
		/// Holds the authenticator only from Login until its completion event; the handler sets it
		/// back to null.
		/// </summary>
		SageAuthenticator _sageAuth;
        public LoginWebRenderer()
        {
			
        }
        
		protected override void OnElementChanged(ElementChangedEventArgs<Page> e)
          {
              base.OnElementChanged(e);
			// Element is null when the renderer is being detached, so login starts only for a live
			// page; each attachment of a new page starts a fresh login.
			if (Element != null)
			{
				Login();
			}
			 
          }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
           base.OnLayout(changed, l, t, r, b);
        }				


        /// <summary>
        /// Loads up the Oauth login page Event handler for page complete results.
        /// </summary>
        protected void Login()
        {
            _sageAuth = new SageAuthenticator();
            var activity = this.Context as Activity;
           
            activity.StartActivity(_sageAuth.authenticator.GetUI(activity));
			_sageAuth.AuthenticationCompleted +=HandlerAuthenticationCompleted;

        }

        /// <summary>
        /// Handlers the authentication completed. Dispose off reference and finish the activity on success
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="ee">Ee.</param>
        private void HandlerAuthenticationCompleted(object sender, EventArgs ee)
        {
            // Unsubscribing before clearing the field keeps this renderer from handling another
            // completion from the same authenticator.
            _sageAuth.AuthenticationCompleted -= HandlerAuthenticationCompleted;

            _sageAuth = null;
            // The success flag arrives as the sender and is unboxed here, so a sender that is not
            // a bool would throw.
            bool authenticatorResult = (bool)sender;
            if (authenticatorResult) //Auth successful
            {
                var activity = this.Context as Activity;
                activity.Finish();

            }
        }

		void StoreLoggedInTime(){
			
		}



    }
}
