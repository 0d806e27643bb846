namespace Sage.BelviVan.VelbeLix.BDL.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net.Http;
    using System.Threading.Tasks;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using Sage.BelviVan.VelbeLix.BDL.Data;
    using Sage.BelviVan.VelbeLix.BDL.Data.Tables;
    using Sage.BelviVan.VelbeLix.BDL.Exceptions;
    using Sage.BelviVan.VelbeLix.BDL.Managers.Abstract;
    using Sage.BelviVan.VelbeLix.Support.Config;
    using Sage.BelviVan.VelbeLix.Support.Helpers;
    using Sage.BelviVan.VelbeLix.Support.Services;

    /// <summary>
    /// Class for the API object.
    /// </summary>
    public abstract class APIObject
    {
        /// <summary>
        /// The sync time interval seconds.
        /// </summary>
        public const int SYNC_TIME_INTERVAL_SECONDS = 120;

        /// <summary>
        /// async call to server.
        /// </summary>
        /// <param name="url">The url.</param>
        /// <param name="content">The content.</param>
        /// <returns>returning Task</returns>
        public delegate Task<HttpResponseMessage> AsyncCallToServer(string url, StringContent content);

        /// <summary>
        /// Represents the method that returns a list of entities from the database
        /// </summary>
        public delegate IReadOnlyList<T> EntityMethod<T>();

        /// <summary>
        /// cache dictionary of entity collection
        /// </summary>
        private static Dictionary<Type, object> _entityCollection = new Dictionary<Type, object>();

        /// <summary>
        /// Initializes a new instance of the <see cref="APIObject" /> class.
        /// </summary>
        protected APIObject()
        {
            this.IsDirty = false;
        }

        /// <summary>
        /// Occurs when synchronizing begins.
        /// </summary>
        public static event EventHandler<APIObject> StartSync;

        /// <summary>
        /// Occurs when synchronizing ends.
        /// </summary>
        public static event EventHandler<APIObject> FinishSync;

        /// <summary>
        /// Gets or sets a value indicating whether is dirty.
        /// </summary>
        /// <value>
        ///   <c>true</c> if is dirty; otherwise, <c>false</c>.
        /// </value>
        [JsonIgnore]
        public bool IsDirty { get; set; }

        /// <summary>
        /// Gets or sets the response error.
        /// </summary>
        /// <value>The response error.</value>
        [JsonIgnore]
        public ResponseError ResponseError { get; set; }

        /// <summary>
        /// Gets the base URL.
        /// </summary>
        /// <value>
        /// base url depending on the account country.
        /// </value>
        public string BaseUrl
        {
            get { return string.Format("{0}", this.GetBaseURL()); }
        }

        /// <summary>
        /// Gets the URL for get.
        /// </summary>
        /// <value>
        /// Url string with base url and entity api url.
        /// </value>
        public string UrlForGet
        {
            get { return string.Format("{0}/{1}", this.GetBaseURL(), this.EntityAPIURL()); }
        }

        /// <summary>
        /// The batch sync completion key.
        /// </summary>
        /// <returns>
        /// The <see cref="string" />.
        /// </returns>
        public virtual string BatchSyncCompletionKey()
        {
            return string.Empty;
        }

        /// <summary>
        /// Determines whether is last sync time elapsed for [sync one object].
        /// </summary>
        /// <returns><c>true</c> if is last sync time elapsed; otherwise, <c>false</c>.</returns>
        protected virtual bool IsLastSyncTimeElapsedForSyncOneObject()
        {
            return true;
        }

        /// <summary>
        /// Updates the sync one object interval.
        /// </summary>
        protected virtual void UpdateSyncOneObjectInterval()
        {
        }

        /// <summary>
        /// The sync completion key.
        /// </summary>
        /// <returns>Returns the key in resource.</returns>
        public virtual string SyncCompletionKey()
        {
            return string.Empty;
        }

        /// <summary>
        /// Saves to database.
        /// </summary>
        /// <param name="apiObject">The object to be stored</param>
        /// <returns>successful save</returns>
        protected virtual bool SaveToDatabase(APIObject apiObject)
        {
            return true;
        }

        /// <summary>
        /// Determines whether the specified object is master data.
        /// </summary>
        /// <returns><c>true</c> if this instance is master data otherwise, <c>false</c>.</returns>
        public virtual bool IsMasterData()
        {
            return false;
        }

        /// <summary>
        /// Determines whether the specified entity supports diff sync.
        /// </summary>
        /// <returns>whether diffsync is supported</returns>
        protected abstract bool SupportsDiffSync();

        /// <summary>
        /// Entities the API url.
        /// </summary>
        /// <returns>returning entity string</returns>
        protected abstract string EntityAPIURL();

        /// <summary>
        /// Singles the API url.
        /// </summary>
        /// <returns>returning string</returns>
        protected virtual string SingleAPIURL()
        {
            return this.EntityAPIURL();
        }

        /// <summary>
        /// Gets the Sync strategy for the api object
        /// </summary>
        protected abstract ISyncStrategy SyncStrategy { get; }

        /// <summary>
        /// Syncs the data to database.
        /// </summary>
        /// <param name="syncList">The sync list.</param>
        /// <param name="lastSyncTime"></param>
        /// <returns>successful sync</returns>
        protected abstract bool SyncDataToDatabase(IReadOnlyList<APIObject> syncList, DateTime lastSyncTime);

        /// <summary>
        /// Gets the entity id.
        /// </summary>
        /// <returns>entity id</returns>
        public abstract int GetEntityId();

        /// <summary>
        /// Called when the sync has begun.
        /// </summary>
        /// <param name="entity">entity that was synced.</param>
        private static void OnStartSync(APIObject entity)
        {
            if (null != StartSync)
            {
                StartSync(null, entity);
            }
        }

        /// <summary>
        /// Called when the sync has finished.
        /// </summary>
        /// <param name="entity">entity that was synced.</param>
        private static void OnFinishSync(APIObject entity)
        {
            if (null != FinishSync)
            {
                FinishSync(null, entity);
            }
        }

        /// <summary>
        /// Serializares the isDirty flag
        /// </summary>
        public bool ShouldSerializeIsDirty()
        {
            return false;
        }

        /// <summary>
        /// Datas the sync.
        /// </summary>
        /// <param name="isForcedSync">if set to <c>true</c> [is forced sync].</param>
        /// <param name="isGetAll">if set to <c>true</c> [is get all].</param>
        /// <returns>returning Task</returns>
        public async Task<bool> DataSync(bool isForcedSync = false, bool isGetAll = false)
        {
            if (this.SyncStrategy.IsSyncStarted())
            {
                return false;
            }

            if (!this.hasInternet())
            {
                OnFinishSync(this);
                return false;
            }

            if (!isForcedSync && !this.IsLastSyncTimeElapsed())
            {
                OnFinishSync(this);
                return false;
            }

            this.SyncStrategy.SetSyncStart();

            string updatedSince = string.Empty;
            int entityId = this.GetEntityId();
            LastSync lastSync = VelbeLixDatabase.GetLastSyncForEntity(entityId);

            if (this.SupportsDiffSync() && !isGetAll)
            {
                if (lastSync.LastResponseTime.HasValue)
                {
                    updatedSince = string.Format("&updated_or_created_since=%27{0}%27", this.FormatDateTimeForSync(lastSync.LastResponseTime.Value));
                }
            }

            try
            {
                return await this.ProcessSync(updatedSince);
            }
            finally
            {
                this.SyncStrategy.SetSyncEnd();
            }
        }

        /// <summary>
        /// Sync this instance.
        /// </summary>
        /// <returns>returning Task</returns>
        public async Task Sync()
        {
            if (!this.hasInternet())
            {
                OnFinishSync(this);
                return;
            }

            string primaryKey = this.PrimaryKey();
            string entityAPIUrl;

            if (string.IsNullOrEmpty(primaryKey))
            {
                entityAPIUrl = string.Format(
                    "{0}/{1}",
                    this.GetBaseURL(),
                    this.SingleAPIURL());
            }
            else
            {
                entityAPIUrl = string.Format(
                    "{0}/{1}/{2}",
                    this.GetBaseURL(),
                    this.EntityAPIURL(),
                    primaryKey);
            }

            try
            {
                string responseString = await NetworkUtilities.GetAsyncStringFromAPI(entityAPIUrl);

                if (responseString != null)
                {
                    this.DeserializeJSON(responseString);
                    APIObject entity = this.DeserializeObject(responseString);
                    this.SaveToDatabase(entity);

                    if (this.GetEntityId() == (int)Support.Common.ModelEntityEnum.Business || this.GetEntityId() == (int)Support.Common.ModelEntityEnum.User)
                    {
                        VelbeLixDatabase.SaveLastResponseTime(this.GetEntityId(), DateTime.UtcNow);

                        if (this.IsMasterData())
                        {
                            MasterEntityDataAccess.SaveMasterDataSync(this.GetEntityId(), true);
                        }
                    }
                }
            }
            catch (HttpRequestException httpEx)
            {
                if (httpEx.Message.Contains("404"))
                {
                    throw new ObjectDeletedException();
                }
            }
            catch (Exception e)
            {
                if (e.Message == "404 (Not Found)")
                {
                    this.DeserializeJSON(string.Empty);
                }
            }
        }

        /// <summary>
        /// The sync.
        /// </summary>
        /// <param name="isForcedSync">if set to <c>true</c> [is forced sync].</param>
        /// <returns>returning Task</returns>
        public async Task<APIObject> SyncOneObject(bool isForcedSync = false)
        {
            if (!this.hasInternet())
            {
                return null;
            }

            if (!this.IsLastSyncTimeElapsedForSyncOneObject() && !isForcedSync)
            {
                return null;
            }

            string primaryKey = this.PrimaryKey();
            string entityAPIUrl;

            if (string.IsNullOrEmpty(primaryKey))
            {
                entityAPIUrl = string.Format(
                    "{0}/{1}",
                    this.GetBaseURL(),
                    this.SingleAPIURL());
            }
            else
            {
                entityAPIUrl = string.Format(
                    "{0}/{1}/{2}",
                    this.GetBaseURL(),
                    this.EntityAPIURL(),
                    primaryKey);
            }

            APIObject entity = null;

            try
            {
                using (HttpResponseMessage responseMessage = await NetworkUtilities.GetAsyncResponseFromAPI(entityAPIUrl, string.Empty))
                {
                    if (responseMessage != null && responseMessage.Content != null && responseMessage.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        var responseString = responseMessage.Content.ReadAsStringAsync().Result;
                        entity = this.DeserializeObject(responseString);
                        this.SaveToDatabase(entity);

                        if (this.GetEntityId() != (int)TransactionEntityType.BankRule)
                        {
                            if (responseMessage.Headers.Date.HasValue)
                            {
                                VelbeLixDatabase.SaveLastResponseTime(this.GetEntityId(), responseMessage.Headers.Date.Value.UtcDateTime);
                            }

                            if (this.IsMasterData())
                            {
                                MasterEntityDataAccess.SaveMasterDataSync(this.GetEntityId(), true);
                            }
                        }
                    }
                }

                this.UpdateSyncOneObjectInterval();
            }
            catch (Exception)
            {
            }

            return entity;
        }

        /// <summary>
        /// Gets from API endpont using the given parameters which are all supplised. In the case of filtering, Count=4 etc.
        /// </summary>
        /// <typeparam name="T">Generic type</typeparam>
        /// <param name="parameters">URL Parameters as a string</param>
        /// <returns>List of objects if available</returns>
        public IReadOnlyList<T> TryGet<T>(string parameters = "") where T : APIObject
        {
            if (typeof(T) != this.GetType())
            {
                throw new Exception("Cannot get differnt type");
            }

            try
            {
                OnStartSync(this);
                HttpResponseMessage response = NetworkUtilities.GetResponseFromAPI(this.UrlForGet, parameters);

                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var responseString = response.Content.ReadAsStringAsync().Result;
                    JObject container = JObject.Parse(responseString);
                    JArray items = (JArray)container["$resources"];
                    IList<T> list = JsonConvert.DeserializeObject<IList<T>>(items.ToString());
                    return (IReadOnlyList<T>)list;
                }

                Console.WriteLine("Error from server, get failed");
                return Enumerable.Empty<T>().ToList();
            }
            catch (Exception)
            {
                return Enumerable.Empty<T>().ToList();
            }
            finally
            {
                OnFinishSync(this);
            }
        }

        /// <summary>
        /// Posts instance to API
        /// </summary>
        /// <returns>returning task</returns>
        public async Task<APIObject> Save()
        {
            string entityAPIUrl = this.IsDirty ? string.Format("{0}/{1}/{2}", this.GetBaseURL(), this.EntityAPIURL(), this.PrimaryKey()) : string.Format("{0}/{1}", this.GetBaseURL(), this.EntityAPIURL());
            HttpResponseMessage response = await this.GetUpdateResponse(this.GetPostString());
            if (response == null || !response.IsSuccessStatusCode)
            {
                return null;
            }

            APIObject entity = this.DeserializeObject(await response.Content.ReadAsStringAsync());
            this.SaveToDatabase(entity);
            return entity;
        }

        /// <summary>
        /// Deletes the instance from the api
        /// </summary>
        /// <returns>returning task</returns>
        public async Task Delete()
        {
            string entityAPIUrl = string.Format("{0}/{1}/{2}", this.GetBaseURL(), this.EntityAPIURL(), this.PrimaryKey());
#if OTHER_APP_VERSION // NetworkUtilities.DeleteAsyncFromAPI exists nowhere in the tree; NetworkUtilities.Delete in Support/Services/NetworkUtilities.cs is built in its place
            HttpResponseMessage response = await NetworkUtilities.DeleteAsyncFromAPI(entityAPIUrl);
#else
            HttpResponseMessage response = await NetworkUtilities.Delete(entityAPIUrl);
#endif
        }

        /// <summary>
        /// Shallow Copy
        /// </summary>
        /// <returns>shallow copy of the object</returns>
        public APIObject ShallowCopy()
        {
            return (APIObject)this.MemberwiseClone();
        }

        /// <summary>
        /// Gets the size of the sdata_ page.
        /// </summary>
        /// <value>
        /// The size of the sdata_ page.
        /// </value>
        protected virtual int Sdata_Page_Size
        {
            get
            {
                return 200;
            }
        }

        /// <summary>
        /// Gets the post string.
        /// </summary>
        /// <returns>returning post string</returns>
        protected virtual string GetPostString()
        {
            return string.Empty;
        }

        /// <summary>
        /// Deserializes the JSON to merge with current instance
        /// </summary>
        /// <param name="itemsJson">the JSON to convert to APIObject</param>
        protected void DeserializeJSON(string itemsJson)
        {
            JsonConvert.PopulateObject(itemsJson, this);
        }

        /// <summary>
        /// Deserializes the JSON to return the derived object
        /// </summary>
        /// <param name="itemsJson">the JSON to convert to derived object</param>
        /// <returns>new derived object instance with data</returns>
        protected APIObject DeserializeObject(string itemsJson)
        {
            Type derivedEntity = this.GetType();
            return (APIObject)JsonConvert.DeserializeObject(itemsJson, derivedEntity);
        }

        /// <summary>
        /// Deserializes the resources of a list response (a single resource is a list of one) to a list of the derived type
        /// </summary>
        /// <param name="responseString">the JSON of the list response</param>
        /// <param name="derivedEntity">the derived type of the items</param>
        /// <returns>list of derived objects</returns>
        protected IReadOnlyList<APIObject> DeserializeResponseList(string responseString, Type derivedEntity)
        {
            JObject response = JObject.Parse(responseString);
            return Helpers.JSONHelper.GetApiObjectList(this, (response["$resources"] ?? new JArray(response)).ToString());
        }

        /// <summary>
        /// Deserializes the response error json.
        /// </summary>
        /// <param name="itemsJson">The items json.</param>
        protected void DeserializeResponseErrorJson(string itemsJson)
        {
            if (this.ResponseError == null)
            {
                this.ResponseError = new ResponseError();
            }

            JsonConvert.PopulateObject(itemsJson, this.ResponseError);
        }

        /// <summary>
        /// get the primary key for the instance
        /// </summary>
        /// <returns>returns instance id</returns>
        protected virtual string PrimaryKey()
        {
            return string.Empty;
        }

        /// <summary>
        /// Determine whether its a core endpoint
        /// </summary>
        /// <returns>is core endpoint</returns>
        protected virtual bool IsCore()
        {
            return false;
        }

        /// <summary>
        /// Gets the base URL.
        /// </summary>
        /// <returns>returns uri</returns>
        private Uri GetBaseURL()
        {
            var countryConfig = CountryAPIConfig.GetCountryConfig();

            return this.IsCore() ?
                new Uri(string.Format("{0}/{1}/{2}", countryConfig.SageBaseURL, GlobalSettings.instance.SageBaseUrlCore, countryConfig.SageBaseCoreURLVersion)) :
                new Uri(string.Format("{0}/{1}/{2}", countryConfig.SageBaseURL, GlobalSettings.instance.SageBaseUrlAccount, countryConfig.SageBaseURLVersion));
        }

        /// <summary>
        /// Gets the HTTP client.
        /// </summary>
        /// <returns>returns http client </returns>
        private HttpClient GetHttpClient()
        {
            return new HttpClient(new ModernHttpClient.NativeMessageHandler());
        }

        /// <summary>
        /// Hases the internet.
        /// </summary>
        /// <returns><c>true</c> if there is internet <c>false</c> if there isnt internet.</returns>
        private bool hasInternet()
        {
            return ConnectionHelper.HasInternet;
        }

        /// <summary>
        /// Formats date time to API format
        /// </summary>
        /// <param name="dataTime">date time</param>
        /// <returns>formatted string</returns>
        private string FormatDateTimeForSync(DateTime dataTime)
        {
            string dateString = dataTime.ToString("yyyy-MM-dd'T'HH:mm:ss");
            return Uri.EscapeDataString(dateString);
        }

        /// <summary>
        /// Processes the sync.
        /// </summary>
        /// <param name="updatedSince">The updated since.</param>
        /// <returns>returning Task</returns>
        /// <exception cref="SyncUnauthorizedException"/>
        /// <exception cref="ResourceNotFoundException"/>
        /// <exception cref="ServerSyncFailException"/>
        /// <exception cref="EssSyncUploadException"/>
        protected virtual async Task<bool> ProcessSync(string updatedSince)
        {
            return await this._ProcessSync(this.EntityAPIURL(), updatedSince);
        }

        /// <summary>
        /// Gets the update response.
        /// </summary>
        /// <param name="jsonString">The json string.</param>
        /// <returns>returning Http Response</returns>
        private async Task<HttpResponseMessage> GetUpdateResponse(string jsonString)
        {
            string requestUri;
            HttpResponseMessage response = null;

            if (this.IsDirty)
            {
                requestUri = string.Format("{0}/{1}/{2}", this.GetBaseURL(), this.EntityAPIURL(), this.PrimaryKey());
                response = await NetworkUtilities.PutAsyncToAPI(requestUri, jsonString);
            }
            else
            {
                requestUri = string.Format("{0}/{1}", this.GetBaseURL(), this.EntityAPIURL());
                response = await NetworkUtilities.PostAsyncToAPI(requestUri, jsonString);
            }

            return response;
        }

        /// <summary>
        /// Processes the sync.
        /// </summary>
        /// <param name="entityAPIUrl">The entity API URL.</param>
        /// <param name="updatedSince">The updated since.</param>
        /// <param name="StartIndex">Start index</param>
        /// <param name="TotalProcessedCount">Total processed count of entity</param>
        /// <returns>returning Task</returns>
        /// <exception cref="SyncUnauthorizedException"/>
        /// <exception cref="ResourceNotFoundException"/>
        /// <exception cref="ServerSyncFailException"/>
        /// <exception cref="EssSyncUploadException"/>
        protected virtual async Task<bool> _ProcessSync(string entityAPIUrl, string updatedSince, int StartIndex = 0, int TotalProcessedCount = 0)
        {
            string startIndex = string.Format("&{0}={1}", EntityDataAccess.START_COLUMN_NAME, StartIndex);
            string count = string.Format("&{0}={1}", EntityDataAccess.COUNT_COLUMN_NAME, this.Sdata_Page_Size);
            string urlParameters = FilterHelper.GetFilterCriteria();
            var url = string.Format("{0}/{1}{2}{3}{4}", this.GetBaseURL().ToString(), entityAPIUrl, urlParameters, count, startIndex);

            urlParameters = urlParameters.Substring(1);

            if (KeyValueHelper.IsWhereClause(urlParameters))
            {
                url = url.Replace("?", "&");
            }

            HttpResponseMessage response = NetworkUtilities.GetResponseFromAPI(url, updatedSince);
            var responseString = response.Content.ReadAsStringAsync().Result;

            if (!response.IsSuccessStatusCode)
            {
                string getErrorMessage = string.Format("Error in {0}. StatusCode: {1}, ReasonPhrase: {2}, Content: {3}", entityAPIUrl, response.StatusCode, response.ReasonPhrase, responseString);

                switch (response.StatusCode)
                {
                    case System.Net.HttpStatusCode.Unauthorized:
                        throw new SyncUnauthorizedException(getErrorMessage);
                    case System.Net.HttpStatusCode.NotFound:
                        throw new ResourceNotFoundException(getErrorMessage);
                    default:
                        throw new ServerSyncFailException(getErrorMessage);
                }
            }

            IReadOnlyList<APIObject> syncList = this.DeserializeResponseList(responseString, base.GetType());
            var lastResponseTime = response.Headers.Date.HasValue ? response.Headers.Date.Value.UtcDateTime : DateTime.UtcNow;

            if (syncList.Any())
            {
                TotalProcessedCount += syncList.Count();

                bool success = await Task.Factory.StartNew<bool>(() => this.SyncDataToDatabase(syncList, lastResponseTime));

                if (success)
                {
                    VelbeLixDatabase.SaveLastResponseTime(this.GetEntityId(), lastResponseTime);
                    if (syncList.Count < this.Sdata_Page_Size)
                    {
                        MasterEntityDataAccess.SaveMasterDataSync(this.GetEntityId(), true);
                        return true;
                    }
                    else
                    {
                        StartIndex += this.Sdata_Page_Size;
                        var jsonObject = JsonConvert.DeserializeObject<MetaData>(responseString);

                        if (TotalProcessedCount < jsonObject.PageData.EntityCount)
                        {
                            return await this._ProcessSync(entityAPIUrl, updatedSince, StartIndex, TotalProcessedCount);
                        }

                        MasterEntityDataAccess.SaveMasterDataSync(this.GetEntityId(), true);
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                MasterEntityDataAccess.SaveMasterDataSync(this.GetEntityId(), true);
            }

            return true;
        }

        /// <summary>
        /// determines whether there was a previous sync
        /// </summary>
        /// <returns>whether there was a sync</returns>
        private bool IsLastSyncTimeElapsed()
        {
            string lastSyncTime = VelbeLixDatabase.GetLastSync(this.GetEntityId());

            if (string.IsNullOrEmpty(lastSyncTime))
            {
                return true;
            }

            DateTime.TryParse(lastSyncTime, out DateTime lastSync);

            double timespan = (DateTime.Now - lastSync).TotalSeconds;
            return timespan > SYNC_TIME_INTERVAL_SECONDS;
        }

        /// <summary>
        /// Get alert Message
        /// If needed
        /// </summary>
        /// <param name="messsage">message</param>
        /// <returns>message</returns>
        public string GetAlertMessage(string messsage)
        {
            return messsage;
        }

        /// <summary>
        /// Resets the entity collections.
        /// </summary>
        public static void ResetEntityCollections()
        {
            _entityCollection.Clear();
        }

        /// <summary>
        /// Gets the period types.
        /// </summary>
        /// <value>
        /// The period types.
        /// </value>
        public static IReadOnlyList<PeriodType> PeriodTypes
        {
            get
            {
                return GetEntityList<PeriodType>(PeriodTypeDataAccess.GetPeriodType);
            }
        }

        /// <summary>
        /// Gets the countries.
        /// </summary>
        /// <value>
        /// The countries.
        /// </value>
        public static IReadOnlyList<Country> Countries
        {
            get
            {
                return GetEntityList<Country>(CountryDataAccess.GetCountry);
            }
        }

        /// <summary>
        /// Gets the entity list in the cache dictionary.
        /// </summary>
        /// <typeparam name="T">The type of entity</typeparam>
        /// <param name="entityMethod">The method that will provide the list of entities</param>
        /// <returns>Entity list</returns>
        public static IReadOnlyList<T> GetEntityList<T>(EntityMethod<T> entityMethod) where T : APIObject
        {
            Type type = typeof(T);

            if (!_entityCollection.ContainsKey(type))
            {
                _entityCollection.Add(type, entityMethod());
            }

            return _entityCollection[type] as IReadOnlyList<T>;
        }
    }
}
