using System;

namespace Sage.BelviVan.VelbeLix.Support.DependencyService
{
    /// <summary>
    /// SetValue has three overloads, so passing a bare null is ambiguous between string and Array
    /// without a cast.
    /// </summary>
    public interface IPreferences
    {
        // Get value from properties
        string GetStringValue(string key);
        bool GetBooleanValue(string key);
        Array GetArrayValue(string key);

        // Set value to properties
        void SetValue(string key, string value);
        void SetValue(string key, Array value);
        void SetValue(string key, bool value);

        // Clear settings to its default values
        void ClearAll();
    }
}
