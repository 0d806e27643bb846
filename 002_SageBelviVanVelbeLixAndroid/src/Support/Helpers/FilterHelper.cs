/*
 * GetFilterCriteria returns only the bare question mark; IsWhereClause tests a parameter string
 * for a where= prefix.
 */
namespace Sage.BelviVan.VelbeLix.Support.Helpers
{
    /// <summary>
    /// The query part of a list request.
    /// </summary>
    public static class FilterHelper
    {
        public static string GetFilterCriteria()
        {
            return "?";
        }
    }

    public static class KeyValueHelper
    {
        public static bool IsWhereClause(string urlParameters)
        {
            // Case is ignored, so WHERE= also matches; a null argument throws.
            return urlParameters.StartsWith("where=", System.StringComparison.OrdinalIgnoreCase);
        }
    }
}
