namespace Sage.BelviVan.VelbeLix.BDL.Model
{
    /// <summary>
    /// Built only through the two factories below. A failure always carries a null Value and
    /// Succeed false.
    /// </summary>
    public class RemoteCallResponse
    {
        /// <summary>
        /// With the defaults, a bare value counts as success with an empty error message.
        /// </summary>
        private RemoteCallResponse(APIObject value, bool succeed = true, string errorMessage = "")
        {
            Value = value;
            Succeed = succeed;
            ErrorMessage = errorMessage;
        }

        /// <summary>
        /// Represent a succeed request response
        /// </summary>
        /// <param name="value">Response value</param>
        public static RemoteCallResponse SuccessfulResponse(APIObject value)
        {
            return new RemoteCallResponse(value);
        }

        /// <summary>
        /// Represent a failed request response
        /// </summary>
        /// <param name="errorMessage">Error message explaining the cause of failure</param>
        public static RemoteCallResponse ErrorResponse(string errorMessage)
        {
            return new RemoteCallResponse(null, false, errorMessage);
        }

        public APIObject Value { get; }
        public bool Succeed { get; }
        public string ErrorMessage { get; }
    }
}
