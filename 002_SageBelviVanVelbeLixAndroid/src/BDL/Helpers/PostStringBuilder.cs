/*
 * Builds a form-encoded body from chosen properties of one entity and names each field
 * prefix[key]. The key comes from the jsonName argument or from the property's JsonProperty
 * attribute. Add, AddValue and AddNullable compile the getter, read the value from the entity and
 * pass it through AddObject, which turns defaults into empty strings and bools into 1 or 0. Pairs
 * from other IKVContainer builders can also be appended. ToString sorts all collected pairs by key
 * and joins them with &.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Newtonsoft.Json;
using Sage.BelviVan.VelbeLix.BDL.Helpers;
using static System.FormattableString;

namespace Sage.BelviVan.VelbeLix.BDL.Helpers
{
    public class PostStringBuilder<T>: IKVContainer where T: class
    {
        private readonly string _prefix;

        private readonly T _entity;

        public PostStringBuilder(string prefix, T entity)
        {
            _prefix = prefix;
            _entity = entity;
        }

        static PropertyInfo GetPropertyInfo<PT>(Expression<Func<T, PT>> getter)
        {
            // The getter must be a plain property access such as x => x.Name; any other lambda
            // body fails the MemberExpression cast.
            return typeof(T).GetProperty(((MemberExpression)getter.Body).Member.Name);
        }

        static string JsonPropertyName<PT>(Expression<Func<T, PT>> getter)
        {
            PropertyInfo info = GetPropertyInfo(getter);

            var att = (JsonPropertyAttribute)info.GetCustomAttributes(typeof(JsonPropertyAttribute), false).FirstOrDefault();

            // Returns null when the property has no JsonProperty attribute; if no jsonName is
            // given either, Add builds the key prefix[].
            return att == null ? null : att.PropertyName;
        }

        public List<KeyValuePair<string, string>> Pairs { get { return pairs; } }

        readonly List<KeyValuePair<string, string>> pairs = new List<KeyValuePair<string, string>>();

        public PostStringBuilder<T> AddPairs(IKVContainer other)
        {
            // Copies the other container's pairs as they are now; pairs it gains later are not
            // seen here.
            pairs.AddRange(other.Pairs);
            return this;
        }

        public PostStringBuilder<T> Add<PT>(Expression<Func<T, PT>> getter, string jsonName = null, bool defaultIsEmpty = true, bool isDirty = true, bool isRequired = false, bool includeIsCreated = false, bool withComma = false) where PT: class
        {
            var value = getter.Compile().Invoke(_entity);

            return AddObject(value, getter, jsonName, defaultIsEmpty, isDirty);
        }

        public PostStringBuilder<T> AddValue<PT>(Expression<Func<T, PT>> getter, string jsonName = null, bool defaultIsEmpty = true, bool isDirty = true, bool isRequired = false, bool includeIsCreated = false, bool withComma = false) where PT : struct
        {
            var value = getter.Compile().Invoke(_entity);

            return AddObject(value, getter, jsonName, defaultIsEmpty, isDirty);
        }

        public PostStringBuilder<T> AddNullable<PT>(Expression<Func<T, PT?>> getter, string jsonName = null, bool defaultIsEmpty = true, bool isDirty = true, bool isRequired = false, bool includeIsCreated = false, bool withComma = false) where PT: struct
        {
            // A null value becomes default(PT), so with defaultIsEmpty true both null and 0 are
            // sent as an empty string.
            PT value = getter.Compile().Invoke(_entity) ?? default(PT);

            if (defaultIsEmpty && IsDefault(value))
            {
                string alias = jsonName ?? JsonPropertyName(getter);
                return Add(alias, string.Empty, isDirty);
            }

            // The value is passed on as a non-null PT?, so IsDefault is false there; with
            // defaultIsEmpty false, a null int? is sent as "0".
            return AddObject<PT?>(value, getter, jsonName, doInsert: isDirty);
        }

        string Escape(string value)
        {
            return Uri.EscapeDataString(value ?? string.Empty);
        }

        public override string ToString()
        {
            // Only values are escaped, and keys stay as built. For example, prefix "contact" with
            // name "A B" and an empty age gives contact[age]=&contact[name]=A%20B.
            return string.Join("&", pairs.OrderBy<KeyValuePair<string, string>, string>(x => x.Key).Select<KeyValuePair<string, string>, string>(x => Invariant($"{x.Key}={Escape(x.Value)}")));
        }

        static bool IsDefault<PT>(PT value)
        {
            PT defaultVal = default(PT);

            bool isDefault = EqualityComparer<PT>.Default.Equals(value, defaultVal);
                
            return isDefault;
        }

        PostStringBuilder<T> AddObject<PT>(PT value, Expression<Func<T, PT>> getter, string jsonName, bool useEmptyStringForDefault = true, bool doInsert = true)
        {
            string alias = jsonName ?? JsonPropertyName(getter);

            string valueString = useEmptyStringForDefault && IsDefault(value) ? string.Empty : StringValueOf(value);

            return Add(alias, valueString, doInsert);
        }

        string StringValueOf<PT>(PT value)
        {
            // Bools become "1" or "0"; other values use invariant formatting, so 1.5m gives "1.5"
            // in every culture.
            if (value is bool)
            {
                return Convert.ToInt16(value).ToString();
            }

            return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        PostStringBuilder<T> Add(string key, string value, bool doInsert = true)
        {
            // The public methods' isDirty arrives here as doInsert; when it is false the field is
            // left out entirely.
            if (doInsert)
            {
                pairs.Add(new KeyValuePair<string, string>(_prefix + $"[{key}]", value));
            }

            return this;
        }
    }
}
