using System.IO;
using Sage.BelviVan.VelbeLix.Support.Helpers;

namespace Sage.BelviVan.VelbeLix.Support.Services
{
    /// <summary>
    /// Places on the device that the app shares between its parts.
    /// </summary>
    public static class Globals
    {
        public static string AttachmentPath
        {
            // Each read creates the folder if it is absent; CreateDirectory does nothing when it
            // already exists.
            get { return Directory.CreateDirectory(Path.Combine(Logger.DatabaseFilePath, "Attachments")).FullName; }
        }
    }
}
