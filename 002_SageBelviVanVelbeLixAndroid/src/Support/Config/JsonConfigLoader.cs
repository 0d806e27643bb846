/*
 * Deserializes JSON with Newtonsoft.Json and a custom contract resolver, either from a resource
 * embedded in this assembly or from any stream. LoadObj adds ".json" to the given name to form the
 * resource name and passes the resource stream to GetObjFromFileStream. On any failure, including
 * a missing resource, GetObjFromFileStream returns a new T built with its parameterless
 * constructor.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using Sage.BelviVan.VelbeLix.Support.Helpers;

namespace Sage.BelviVan.VelbeLix.Support.Config
{
    public static class JsonConfigLoader
    {
        static JsonConfigLoader()
        {
            ExecutingAssembly = Assembly.GetExecutingAssembly();
        }

        private static Assembly ExecutingAssembly { get; set; }

        public static T LoadObj<T>(string configName)
        {
            string filePath = configName + ".json";
            // A resource that is not found gives a null stream; the StreamReader then throws, and
            // the catch below turns that into a default object.
            Stream manifestResourceStream = ExecutingAssembly.GetManifestResourceStream(filePath);
            return GetObjFromFileStream<T>(manifestResourceStream);
        }

        public static T GetObjFromFileStream<T>(Stream fileStream)
        {
            try
            {
                using (var sr = new StreamReader(stream: fileStream))
                using (JsonReader reader = new JsonTextReader(sr))
                {
                    var serializer = new JsonSerializer {ContractResolver = new JSONResolver()};
                    return serializer.Deserialize<T>(reader);
                }
            }
            catch
            {
                // Needs a parameterless constructor on T; if T has none, this call throws out of
                // the catch block.
                return (T)System.Activator.CreateInstance(typeof(T));
            }
        }
    }

    public class JSONResolver : DefaultContractResolver
    {
        protected override System.Collections.Generic.List<MemberInfo> GetSerializableMembers(System.Type objectType)
        {
            const BindingFlags bindableFlags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;

            MemberInfo[] fields = objectType.GetFields(bindableFlags);
            // Candidates are public instance and static fields plus every public property that has
            // any setter, including a private one.
            return (fields.Concat(objectType.GetProperties(bindableFlags).Where(propInfo => propInfo.CanWrite)).ToList());
        }

        protected override System.Collections.Generic.IList<JsonProperty> CreateProperties(System.Type type, MemberSerialization memberSerialization)
        {
            return base.CreateProperties(type, MemberSerialization.Fields);
        }
    }
}
