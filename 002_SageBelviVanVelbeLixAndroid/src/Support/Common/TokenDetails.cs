using System;

namespace Sage.BelviVan.VelbeLix.Support.Common
{
    public class TokenDetails
    {
        public TokenDetails()
        {

        }

        public string AccessToken { get; set; }

        public string Scope { get; set; }

        public string RefreshToken { get; set; }

        public DateTime ExpiryTime { get; set; }

        public string TokenType { get; set; }

        /// <summary>
        /// This function returns the constructed access token
        /// </summary>
        public string GetAcessToken()
        {
            // A null TokenType or AccessToken concatenates as empty, so the space is always
            // present, e.g. "Bearer" and "abc" give "Bearer abc".
            return TokenType + " " + AccessToken;
        }

        /// <summary>
        /// This function checks whether the current time is past the token's expiry time
        /// </summary>
        public bool HasTokenExpired()
        {
            bool hasTokenExpired = false;

            DateTime nowTime = DateTime.Now;
            // DateTime.Compare ignores Kind, so ExpiryTime must be local time; an exact match
            // counts as not expired.
            int result = DateTime.Compare(nowTime, ExpiryTime);
            if (result > 0)
            {
                hasTokenExpired = true;
            }
            else
            {
                hasTokenExpired = false;
            }

            return hasTokenExpired;
        }
    }
}
