/*
 * Turns a JSON array into a list of API objects. The element type comes either from the type
 * argument or from a sample object's runtime type.
 */
using Sage.BelviVan.VelbeLix.BDL.Model;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Reflection;

namespace Sage.BelviVan.VelbeLix.BDL.Helpers
{
    public static class JSONHelper
    {
        public static IReadOnlyList<T> DeserializeListJSON<T>(string itemsJson) where T : APIObject
        {
            var apiItems = JsonConvert.DeserializeObject<List<T>>(itemsJson);
            // JSON that deserializes to null, such as the literal null, gives an empty list
            // instead of null.
            if (apiItems == null)
            {
                return new List<T>();
            }

            return apiItems;
        }

        public static IReadOnlyList<APIObject> GetApiObjectList(APIObject obj, string jsonSt)
        {
            // Looks up the generic method by name and closes it over obj's runtime type. The
            // result casts to IReadOnlyList<APIObject> because that interface is covariant. Errors
            // thrown inside arrive wrapped in TargetInvocationException.
            MethodInfo method = typeof(JSONHelper).GetMethod("DeserializeListJSON");
            MethodInfo generic = method.MakeGenericMethod(obj.GetType());

            return (IReadOnlyList<APIObject>)generic.Invoke(null, new string[] { jsonSt });
        }
    }
}
