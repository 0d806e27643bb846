using System.ComponentModel;
using Android.App;
using Android.Content;
using Xamarin.Forms.Platform.Android;
using Sage.BelviVan.VelbeLix.View.SalesInvoices;

[assembly: Xamarin.Forms.ExportRenderer(typeof(SalesInvoiceList), typeof(Sage.BelviVan.VelbeLix.Android.View.SalesInvoiceListRenderer))]
namespace Sage.BelviVan.VelbeLix.Android.View
{
    public class SalesInvoiceListRenderer : PageRenderer
    {
        /// <summary>
        /// Cached in OnElementChanged and used later for the subtitle. It stays null until that
        /// first call.
        /// </summary>
        ActionBar actionBar;
        public SalesInvoiceListRenderer()
            : base()
        {
        }

        /// <summary>
        /// Raises the element changed event.
        /// </summary>
        /// <param name="e">E.</param>
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Page> e)
        {
            var page = e.NewElement;
            base.OnElementChanged(e);
            // Assumes the context is an Activity with an action bar.
            actionBar = ((Activity)Context).ActionBar;
        }

        /// <summary>
        /// Raises the attached to window event.
        /// </summary>
        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
        }

        /// <summary>
        /// Raises the detached from window event.
        /// </summary>
        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
            // Clears the filter subtitle so it does not linger on the next page shown in the same
            // activity.
            actionBar.Subtitle = null;
        }

        /// <summary>
        /// Raises the element property changed event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (Element == null)
                return;
            // Only filter changes update the subtitle, taking the page's FilterTitle. The property
            // key is defined on the base ListPage.
            if (e.PropertyName == Sage.BelviVan.VelbeLix.View.ListPage.FilterProperty.PropertyName)
            {
                SalesInvoiceList listPage = (SalesInvoiceList)Element;
                actionBar.Subtitle = listPage.FilterTitle;
            }
        }
    }
}
