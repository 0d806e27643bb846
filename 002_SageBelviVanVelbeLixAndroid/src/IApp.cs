using System.Threading.Tasks;

namespace Sage.BelviVan.VelbeLix
{
    /// <summary>
    /// What pages ask of the application itself.
    /// </summary>
    public interface IApp
    {
        /// <summary>
        /// Does what the device's back button does on the page on top.
        /// </summary>
        Task HandleBackButtonPressed();
    }
}
