/*
 * Small validation helpers that test whether string or nullable-int arguments count as present,
 * where null, empty and zero all count as absent.
 */
using System.Linq;

namespace Sage.BelviVan.VelbeLix.Helpers
{
    public static class ValidatorHelper
    {
        static bool AllFieldsPresent<T>(T[] fields, System.Func<T, bool> predict)
        {
            // A null array counts as all present, and so does an empty one, because All is true on
            // no elements.
            return fields == null || fields.All(predict);
        }

        public static bool AllStringFieldsPresent(params string[] fields) =>
            AllFieldsPresent(fields, x => !string.IsNullOrEmpty(x));

        public static bool AllIntFieldsPresent(params int?[] fields) => AllFieldsPresent(fields, x => !(x.GetValueOrDefault() == 0));

        public static bool AnyStringFieldsPresent(params string[] fields)
        {
            return fields != null && fields.Any(x => !string.IsNullOrEmpty(x));
        }
    }
}
