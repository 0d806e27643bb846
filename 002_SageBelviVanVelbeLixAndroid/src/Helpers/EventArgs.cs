using System;

namespace Sage.BelviVan.VelbeLix.Helpers
{
    /// <summary>
    /// Carries one typed value; only the constructor sets Value.
    /// </summary>
    public class EventArgs<T> : EventArgs
    {
        public EventArgs(T value)
        {
            Value = value;
        }

        /// <summary>
        /// The event value.
        /// </summary>
        /// <value>The value.</value>
        public T Value { get; private set; }

    }
}
