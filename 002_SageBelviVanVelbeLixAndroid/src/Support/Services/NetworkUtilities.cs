using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using ModernHttpClient;
using Sage.BelviVan.VelbeLix.Support.Config;
using Sage.BelviVan.VelbeLix.Support.Helpers;

namespace Sage.BelviVan.VelbeLix.Support.Services
{
    public static class NetworkUtilities
    {
        /// <summary>
        ///     Generates encryption headers to allow API calls to function correctly
        /// </summary>
        /// <param name="verb"> The HTTP request method (GET, PUT, etc)</param>
        /// <param name="url"> The URL that is being queried/pushed to </param>
        /// <param name="parameters"> </param>
        /// <param name="client"> </param>
        public static void AddEncrytionHeaders(string verb, string url, string parameters, HttpClient client)
        {
            // The refresh is tried before any header is built, because the Authorization header
            // and the signature below read TokenDetails.
            if (TokenHelper.TokenDetails != null)
            {
                if (TokenHelper.TokenDetails.HasTokenExpired())
                {
                    SageAuthenticatorUtils.GetRefreshToken();
                }
            }
            if (client.DefaultRequestHeaders == null)
            {
                return;
            }
            // Clearing first stops headers from an earlier call on the same client being sent
            // twice.
            client.DefaultRequestHeaders.Clear();
            CountryAPIData config = CountryAPIConfig.GetCountryConfig();
            string consumerSecret = config.SageClientSigningSecret;
            client.DefaultRequestHeaders.Add("Accept", "*/*");
            client.DefaultRequestHeaders.Add("User-Agent", "BelviVan Mobile 1.01 IOS 7.1");
            // Without a token only Accept and User-Agent are set, and no signature is added.
            if (TokenHelper.TokenDetails == null)
            {
                return;
            }
            client.DefaultRequestHeaders.Add("Authorization", TokenHelper.TokenDetails.GetAcessToken());
            string nonce = SageAuthenticatorUtils.GenerateNonce();
            // The signed text is the verb, the escaped URL, the escaped parameters and the escaped
            // nonce joined by '&'. A GET without parameters gives "GET&<url>&&<nonce>".
            string message = string.Format("{0}&{1}&{2}&{3}", verb, Uri.EscapeDataString(url),
                Uri.EscapeDataString(parameters), Uri.EscapeDataString(nonce));
            // The signing key is the client signing secret and the access token joined by '&'.
            string secret = string.Format("{0}&{1}", consumerSecret, TokenHelper.TokenDetails.AccessToken);
            string signature = SageAuthenticatorUtils.GenerateSignature(secret, message);
            client.DefaultRequestHeaders.Add("X-Signature", signature);
            // A new nonce per call makes signatures differ even for identical requests.
            client.DefaultRequestHeaders.Add("X-Nonce", nonce);
        }

        private static HttpClient GetHttpClient()
        {
            // Each request gets its own client, disposed by the caller's using block, so headers
            // never carry over between requests.
            return new HttpClient(new NativeMessageHandler());
        }

        /// <summary>
        ///     Gets the data from www.
        /// </summary>
        /// <returns>The data from www.</returns>
        /// <param name="getURL">Get UR.</param>
        public static async Task<string> GetAsyncStringFromAPI(string getURL)
        {
            try
            {
                //cretae a new http client
                using (var client = GetHttpClient())
                {
                    AddEncrytionHeaders("GET", getURL, string.Empty, client);
                    var uri = new Uri(getURL);
                    return await client.GetStringAsync(uri);
                }
            }
            catch (Exception ex) when (!(ex is HttpRequestException))
            {
                // the caller (APIObject.Sync) tells a 404 (deleted on the server) from other failures
                throw;
            }
            return "err: ";
        }

        /// <summary>
        ///     Gets the content from an API call (JSON stream).
        ///     Use the GetDataFromString method to extract the Serialized data
        /// </summary>
        /// <param name="getURL"> The URL for the Get API Call </param>
        /// <param name="queryParams"> </param>
        /// <returns> HttpResponseStream </returns>
        public static async Task<HttpResponseMessage> GetAsyncResponseFromAPI(string getURL, string queryParams = "")
        {
            HttpResponseMessage responseMessage = null;
            try
            {
                //cretae a new http client
                using (HttpClient client = GetHttpClient())
                {
                    // Only the base URL is signed, with queryParams as the parameters. The request
                    // goes to the joined URL, e.g. "…/contacts" with "where=x" requests
                    // "…/contacts?where=x".
                    string rawUrl = getURL + (string.IsNullOrEmpty(queryParams) ? string.Empty: "?"+ queryParams);
                    AddEncrytionHeaders("GET", getURL, queryParams, client);
                    var uri = new Uri(rawUrl);
                    responseMessage = await client.GetAsync(uri);
                }
            }
            catch (Exception)
            {
            }
            // Null when the request threw. An HTTP error status still comes back as a response.
            return responseMessage;
        }

        public static  HttpResponseMessage GetResponseFromAPI(string getURL, string queryParams = "")
        {
            // Run off the calling thread: blocking the UI thread on a request that resumes on it would deadlock.
            return Task.Run(() => GetAsyncResponseFromAPI(getURL, queryParams)).Result;
        }

        /// <summary>
        ///     Push data to the API as JSON
        /// </summary>
        /// <param name="putUrl"> The URL for the Put API Call </param>
        /// <param name="postString"> The object to push to the API </param>
        /// <returns> HttpResponseMessage </returns>
        public static async Task<HttpResponseMessage> PutAsyncToAPI(string putUrl, string postString)
        {
            HttpResponseMessage httpResponseMessage = null;
            try
            {
                //cretae a new http client
                using (HttpClient client = GetHttpClient())
                {
                    var uri = new Uri(putUrl);
                    // The body text is signed as the parameters, so the sent body must be exactly
                    // postString.
                    AddEncrytionHeaders("PUT", putUrl, postString, client);
                    // A StringContent with no media type is sent as text/plain in UTF-8.
                    httpResponseMessage = await client.PutAsync(uri, new StringContent(postString));
                }
            }
            catch (Exception ex)
            {
            }
            // Null when the call threw.
            return httpResponseMessage;
        }

        /// <summary>
        ///     Push data to the API as JSON
        /// </summary>
        /// <param name="postUrl"> The URL for the Post API Call </param>
        /// <param name="postString"> The object to push to the API </param>
        /// <returns> HttpResponseMessage </returns>
        public static async Task<HttpResponseMessage> PostAsyncToAPI(string postUrl, string postString)
        {
            HttpResponseMessage httpResponseMessage = null;
            try
            {
                //cretae a new http client
                using (HttpClient client = GetHttpClient())
                {
                    AddEncrytionHeaders(verb: "POST", url: postUrl, parameters: postString, client: client);
                    var uri = new Uri(postUrl);
                    httpResponseMessage = await client.PostAsync(uri, new StringContent(postString));
                }
            }
            catch (WebException wEx)
            {
                // Response can be null, e.g. when no connection was made; the null-conditional
                // then leaves t null.
                using(WebResponse response = wEx.Response)
                {
                    HttpWebResponse httpResponse = (HttpWebResponse)response;
                    string t = httpResponse?.GetResponseHeader("WWW-Authenticate");
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
            }
            // Null when the call threw; other exceptions are logged first.
            return httpResponseMessage;
        }

        /// <summary>
        ///     Delete this instance. Used for calling delete on attachments from SO
        /// </summary>
        /// <returns></returns>
        public static async Task<HttpResponseMessage> Delete(string deleteURL)
        {
            HttpResponseMessage httpResponseMessage = null;
            try
            {
                //cretae a new http client
                using (HttpClient client = GetHttpClient())
                {
                    var uri = new Uri(deleteURL);
                    AddEncrytionHeaders("DELETE", deleteURL, string.Empty, client);

                    httpResponseMessage = await client.DeleteAsync(uri);
                }
            }
            catch (Exception ex)
            {
            }
            // Null when the call threw.
            return httpResponseMessage;
        }

        /// <summary>
        ///     Gets the PDF stream from API.
        /// </summary>
        /// <returns>The PDF stream from API.</returns>
        /// <param name="storagePath">Storage path.</param>
        /// <param name="pdfUrl">Pdf URL.</param>
        /// <param name="fileName">File name.</param>
        public static async Task<string> GetAsyncPdfFromAPI(string storagePath, string pdfUrl, string fileName)
        {
            string filepath = string.Empty;
            // Saved in the attachments folder as fileName plus ".pdf". FileMode.Create overwrites
            // any file of that name.
            string filePathAndFileName = Globals.AttachmentPath + "/" + fileName + ".pdf";
            try
            {
                //cretae a new http client
                using (HttpClient client = GetHttpClient())
                {
                    var uri = new Uri(pdfUrl);
                    AddEncrytionHeaders("GET", pdfUrl, string.Empty, client);
                    client.DefaultRequestHeaders.Accept.ParseAdd("application/pdf");
                    Stream result = await client.GetStreamAsync(uri);

                    using (var infile = result)
                    using (FileStream savedFile = new FileStream(filePathAndFileName, FileMode.Create))
                    {
                        await infile.CopyToAsync(savedFile);
                    }

                    // Set only after the copy finishes, so an empty result means the download or
                    // the save failed.
                    filepath = filePathAndFileName;
                }
            }
            catch (WebException wex)
            {
                using(WebResponse response = wex.Response)
                {
                    HttpWebResponse httpResponse = (HttpWebResponse)response;
                    string t = httpResponse?.GetResponseHeader("WWW-Authenticate");
                }
            }
            catch (Exception ex)
            {
                string error = ex.Message;
            }
            return filepath;
        }
    }
}
