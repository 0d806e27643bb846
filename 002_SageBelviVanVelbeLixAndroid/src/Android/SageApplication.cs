using System;
using Android.App;
using Android.Content.Res;
using Android.Runtime;

using Xamarin;
#pragma warning disable 0618
namespace Sage.BelviVan.VelbeLix.Android
{
    /// <summary>
    /// Application class.
    /// </summary>
    [Application]
    public class SageApplication : Application
    {
       
        /// <summary>
        /// Initializes a new instance of the <see cref="Sage.BelviVan.VelbeLix.Android.SageApplication"/> SageApplication class.
        /// </summary>
        /// <param name="handle">Handle.</param>
        /// <param name="ownerShip">Owner ship.</param>
        public SageApplication(System.IntPtr handle, JniHandleOwnership ownerShip)
            : base(handle, ownerShip)
        {
        }
      

        /// <summary>
        /// Raises the create event.
        /// </summary>
        public override void OnCreate()
        {
            // Only defers to the base; no application-wide startup work happens here.
            base.OnCreate();
        }

        /// <summary>
        /// Raises the configuration changed event.
        /// </summary>
        /// <param name="newConfig">New config.</param>
        public override void OnConfigurationChanged(Configuration newConfig)
        {
            // The base call runs first so the new configuration is in place before the culture is
            // set from it.
            base.OnConfigurationChanged(newConfig);
            // Runs after any device setting such as the locale changes, so the culture is
            // re-applied each time rather than only at launch.
            var loc = new Locale_Android();
            loc.SetCulture();

        }

        /// <summary>
        /// Raises the low memory event.
        /// </summary>
        public override void OnLowMemory()
        {
            System.Console.WriteLine("OnLowMemory");
        }

        /// <summary>
        /// Raises the terminate event.
        /// </summary>
        public override void OnTerminate()
        {
            System.Console.WriteLine("OnTerminate");
        }
    }
}
#pragma warning restore 0618
