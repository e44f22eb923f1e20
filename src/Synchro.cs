/*
 * Keeps connection settings in Android shared preferences and exchanges data with a remote HTTPS
 * API. Params loads the stored values when constructed and writes them back with Save. Each
 * download and push call in Synchro first rebuilds its Params and an HttpClient carrying Basic
 * credentials, so settings saved elsewhere take effect on the next call. GetUserDataAsync checks
 * the credentials and stores the team id that GetActivites uses. The Get methods replace local
 * tables with server lists, and the Push methods send local interventions and photos, deleting
 * each one the server accepts.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Provider;
using Android.Telephony;
using Android.Widget;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Json;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Volcan.Objets;
using Xamarin.Essentials;
using Path = Volcan.Objets.Path;

namespace Volcan
{
    /// <summary>
    /// Connection settings and the outcome of the last credential check, read from the private
    /// "Volcan" preferences file. All public fields are serialised whole by Newtonsoft in
    /// GetUserDataAsync.
    /// </summary>
    public class Params
    {

        /// <summary>
        /// error holds the message of the last failed check, or an empty string after a successful
        /// one.
        /// </summary>
        public string server, username, password, date_sync, error; 
        public bool check;
        public int team_id;
        /// <summary>
        /// Read from the hardware serial at construction and never written to preferences.
        /// </summary>
        public string deviceID;

		private string paramStr = "Volcan";

		public Params()
		{
            // Reading the serial can throw, for example without phone-state permission. Any
            // exception is ignored, and deviceID then stays null.
            try { this.deviceID = Android.OS.Build.GetSerial(); }
            catch (Exception ex) { }
            Load();
		}

        /// <summary>
        /// Writes every setting except deviceID and commits synchronously, so a Params created
        /// right afterwards sees the new values.
        /// </summary>
        public void Save()
		{

			ISharedPreferences prefs = Application.Context.GetSharedPreferences(paramStr, FileCreationMode.Private);

			ISharedPreferencesEditor edit = prefs.Edit();
            edit.PutString("server", this.server);
            edit.PutString("username", this.username);
            edit.PutString("password", this.password);  
            edit.PutBoolean("check", this.check);
            edit.PutString("date_sync", this.date_sync);
            edit.PutString("error", this.error);
            edit.PutInt("team_id", this.team_id);

            edit.Commit();
		}

		/// <summary>
		/// Only keys present in the file overwrite fields, so on first run the strings stay null,
		/// check stays false and team_id stays 0. The GetInt default of -1 is never reached because
		/// Contains is checked first.
		/// </summary>
		private void Load()
		{

			ISharedPreferences prefs = Application.Context.GetSharedPreferences(paramStr, FileCreationMode.Private);

			if (prefs.Contains("server"))
			{
				this.server = prefs.GetString("server", "");
			}

			if (prefs.Contains("username"))
			{
				this.username = prefs.GetString("username", "");
			}

			if (prefs.Contains("password"))
			{
				this.password = prefs.GetString("password", "");
			}

            if (prefs.Contains("date_sync"))
            {
                this.date_sync = prefs.GetString("date_sync", "");
            }

            if (prefs.Contains("check"))
            {
                this.check = prefs.GetBoolean("check", false);
            }

            if (prefs.Contains("error"))
            {
                this.error = prefs.GetString("error", "");
            }

            if (prefs.Contains("team_id"))
            {
                this.team_id = prefs.GetInt("team_id", -1);
            }
		}

		/// <summary>
		/// Re-reads the stored values into this instance; fields whose keys are absent keep their
		/// current values.
		/// </summary>
		public void Reload()
		{
			Load();
		}
	}


    /// <summary>
    /// Network calls against the configured server. The Params field is replaced at the start of
    /// each download or push.
    /// </summary>
    public class Synchro
    {
        Params parametres;
        private HttpClient _client = null;
        /// <summary>
        /// Prefix of the device code sent to the check endpoint.
        /// </summary>
        private string _tab_prefix = "VOLC_";

        public Synchro()
        {
            parametres = new Params();
        }

        private void initHttpClient()
        {
            // Re-reads preferences so that credentials saved since the constructor ran are used.
            parametres = new Params();
            HttpClientHandler handler = new HttpClientHandler
            {
                AutomaticDecompression = System.Net.DecompressionMethods.GZip | System.Net.DecompressionMethods.Deflate
            };

            _client = new HttpClient(handler);
            _client.Timeout = TimeSpan.FromSeconds(600);

            if (parametres.server != null)
            {
                _client.BaseAddress = new Uri("https://" + parametres.server);

                // Example: username "a" and password "b" give "a:b", sent as "Basic YTpi".
                string mergedCredentials = string.Format("{0}:{1}", parametres.username, parametres.password);
                byte[] byteCredentials = UTF8Encoding.UTF8.GetBytes(mergedCredentials);
                string encodedCredentials = Convert.ToBase64String(byteCredentials);

                _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", encodedCredentials);
            }
        }

        bool IsConnected
        {
            // True only when Xamarin.Essentials reports full internet access; local or constrained
            // access counts as offline.
            get { return Connectivity.NetworkAccess == NetworkAccess.Internet; }
        }

		/// <summary>
		/// Picks a device identifier by OS level. Android 10 and later return the ANDROID_ID
		/// setting, Android 8 and 9 the IMEI of slot 0, and older versions the device id of slot 0.
		/// </summary>
		private string GetIMEI()
		{
			if (Build.VERSION.SdkInt >= BuildVersionCodes.Q)
			{
				return Settings.Secure.GetString(Application.Context.ContentResolver, "android_id");
			}

			TelephonyManager mTelephonyMgr = (TelephonyManager)Application.Context.GetSystemService(Context.TelephonyService);
			if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
			{
				return mTelephonyMgr.GetImei(0);
			}
			else
			{
				return mTelephonyMgr.GetDeviceId(0);
			}
		}

		/// <summary>
		/// Reports the device and checks the stored credentials against the server. Returns the
		/// server's result flag, or false when offline, on an HTTP error status, or on any
		/// exception.
		/// </summary>
		public async Task<bool> GetUserDataAsync()
        {
            if (IsConnected)
            {
                try
                {
                    initHttpClient();

                    // May be null when no location is cached; coordinates are then left out.
                    Location location = await Geolocation.GetLastKnownLocationAsync();

                    JsonObject data = new JsonObject();

                    data["application"] = AppInfo.Name;
                    data["version"] = AppInfo.VersionString;
                    data["brand"] = DeviceInfo.Manufacturer;
                    data["model"] = DeviceInfo.Model;
                    data["os"] = DeviceInfo.VersionString;
                    data["plateform"] = DeviceInfo.Platform.ToString();
                    data["imei"] = this.GetIMEI();
                    data["params"] = JsonConvert.SerializeObject(this.parametres);
                    // Takes four characters starting at index 12 of the imei entry's JSON text and
                    // appends them to the prefix. A shorter value throws, and the outer catch
                    // handles it.
                    data["code"] = this._tab_prefix + data["imei"].ToString().Substring(12, 4);
                    data["last_synchro_date"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                    // A zero latitude or longitude is treated as no fix and is not sent.
                    if (location != null && location.Latitude != 0 && location.Longitude != 0)
                    {
                        data["lat"] = location.Latitude;
                        data["lng"] = location.Longitude;
                    }

                    data["licence"] = this.parametres.deviceID;

                    var content = new StringContent(data.ToString(), Encoding.UTF8, "application/json");

					HttpResponseMessage response = await _client.PostAsync("/api/users/check.json", content);


					// A non-success status skips every update and falls through to return false,
					// leaving the stored settings unchanged.
					if (response.IsSuccessStatusCode)
                    {
                        try
                        {
                            var responseString = response.Content.ReadAsStringAsync();

							var returnVals = JsonValue.Parse(await responseString.ConfigureAwait(false));
                            // The result, the error text and the team id are saved together.
                            // team_id falls back to 0 when the response has no team, and
                            // GetActivites later requests schedules for this id.
                            this.parametres.check = (bool)returnVals["result"];
                            this.parametres.error = (bool)returnVals["result"] ? "" : "Identifiants incorrects!";
                            this.parametres.team_id = returnVals.ContainsKey("team") ? (int)returnVals["team"]["id"] : 0;
                            this.parametres.Save();
					return (bool)returnVals["result"];
                        }catch(Exception)
                        {
                            // Rethrown so that the outer handler records the failure.
                            throw;
                        }
                    }
                }
                catch (Exception)
                {
                    // Any failure, including a malformed response, marks the credentials as
                    // unchecked and persists that state.
                    this.parametres.error = "Paramêtres de connexion incorrects";
                    this.parametres.check = false;
                    this.parametres.Save();
                }
            }
            return false;
        }

        // GetActivites
        public async Task<bool> GetActivites()
        {
            // Replaces the local maintenance and activity tables with the schedules of the stored
            // team. Returns true when offline without touching data; it returns false only when
            // download, parsing or saving fails.
            if (IsConnected)
            {
                try
                {
                    initHttpClient();

                    string json = await _client.GetStringAsync(String.Format("api/schedules/liste/{0}.json", this.parametres.team_id));

                    ICollection<Maintenance> content = await Task.Run(() => JsonConvert.DeserializeObject<ICollection<Maintenance>>(json));

                    // The tables are emptied only after download and parse succeed, so a network
                    // failure keeps the old rows. A failure while saving leaves them partly
                    // filled. A JSON null body makes content null, so the loop throws after the
                    // tables have been emptied.
                    new Maintenance().Truncate();
                    new Activite().Truncate();

                    foreach (Maintenance maintenance in content)
                    {
                        maintenance.Save();
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.ToString());
                    return false;
                }
            }

            return true;
        }

        // GetCategoryServices
        public async Task<bool> GetCategoryServices()
        {
            // Same pattern as GetActivites for service categories, saving one row at a time.
            if (IsConnected)
            {
                try
                {
                    initHttpClient();

                    string json = await _client.GetStringAsync("api/categoryServices/liste.json");

                    ICollection<Categorie> content = await Task.Run(() => JsonConvert.DeserializeObject<ICollection<Categorie>>(json));


                    new Categorie().Truncate();

                    foreach (Categorie categorie in content)
                    {
                        categorie.Save();
                    }
                }
                catch (Exception) { return false; }
            }

            return true;
        }

        // GetServices
        public async Task<bool> GetServices()
        {
            // Same pattern for services, stored in a single SaveAll batch instead of row by row.
            if (IsConnected)
            {
                try
                {
                    initHttpClient();

                    string json = await _client.GetStringAsync("api/services/liste.json");

                    ICollection<Prestation> content = await Task.Run(() => JsonConvert.DeserializeObject<ICollection<Prestation>>(json));

                    new Prestation().Truncate();
                    new Prestation().SaveAll(content.ToList());
                }
                catch (Exception) { return false; }
            }

            return true;
        }

        // GetGammes
        public async Task<bool> GetGammes()
        {
            // Same pattern for gammes, stored in a single SaveAll batch.
            if (IsConnected)
            {
                try
                {
                    initHttpClient();

                    string json = await _client.GetStringAsync("api/gammes/liste.json");

                    ICollection<Gamme> content = await Task.Run(() => JsonConvert.DeserializeObject<ICollection<Gamme>>(json));

                    new Gamme().Truncate();
                    new Gamme().SaveAll(content.ToList());

                } 
                catch (Exception) { return false; }
            }

            return true;
        }

        // GetPaths
        public async Task<bool> GetPaths()
        {
            // Same pattern for paths, stored in a single SaveAll batch.
            if (IsConnected)
            {
                try
                {
                    initHttpClient();

                    string json = await _client.GetStringAsync("api/paths/liste.json");

                    ICollection<Path> content = await Task.Run(() => JsonConvert.DeserializeObject<ICollection<Path>>(json));

                    new Path().Truncate();
                    new Path().SaveAll(content.ToList());

                }
                catch (Exception) { return false; }
            }

            return true;
        }

        // GetEngins
        public async Task<bool> GetEngins()
        {
            // Same pattern for engins, saved one row at a time.
            if (IsConnected)
            {
                try
                {
                    initHttpClient();

                    string json = await _client.GetStringAsync("api/engins/liste.json");

                    ICollection<Engin> content = await Task.Run(() => JsonConvert.DeserializeObject<ICollection<Engin>>(json));

                    new Engin().Truncate();

                    foreach (Engin engin in content)
                    {
                        engin.Save();
                    }
                }
                catch (Exception) { return false; }
            }

            return true;
        }

        // GetAgents
        public async Task<bool> GetAgents()
        {
            // Same pattern for agents, saved one row at a time.
            if (IsConnected)
            {
                try
                {
                    initHttpClient();

                    string json = await _client.GetStringAsync("api/agents/liste.json");

                    ICollection<Agent> content = await Task.Run(() => JsonConvert.DeserializeObject<ICollection<Agent>>(json));

                    new Agent().Truncate();

                    foreach (Agent agent in content)
                    {
                        agent.Save();
                    }
                }
                catch (Exception) { return false; }
            }

            return true;
        }

        // GetEquipes
        public async Task<bool> GetEquipes()
        {
            // Same pattern for teams, saved one row at a time.
            if (IsConnected)
            {
                try
                {

                    initHttpClient();

                    string json = await _client.GetStringAsync("api/teams/liste.json");

                    ICollection<Equipe> content = await Task.Run(() => JsonConvert.DeserializeObject<ICollection<Equipe>>(json));

                    new Equipe().Truncate();

                    foreach (Equipe equipe in content)
                    {
                        equipe.Save();
                    }
                }
                catch (Exception) { return false; }
            }

            return true;
        }

        // GetCategoryParts
        public async Task<bool> GetCategoryParts()
        {
            // Same pattern for part categories, saved one row at a time.
            if (IsConnected)
            {
                try
                {
                    initHttpClient();

                    string json = await _client.GetStringAsync("api/categoryParts/liste.json");

                    ICollection<CatPiece> content = await Task.Run(() => JsonConvert.DeserializeObject<ICollection<CatPiece>>(json));

                    new CatPiece().Truncate();

                    foreach (CatPiece catPiece in content)
                    {
                        catPiece.Save();
                    }
                }
                catch (Exception) { return false; }
            }

            return true;
        }

        // GetParts
        public async Task<bool> GetParts()
        {
            // Same pattern for parts, stored in a single SaveAll batch.
            if (IsConnected)
            {
                try
                {

                    initHttpClient();

                    string json = await _client.GetStringAsync("api/parts/liste.json");

                    ICollection<Piece> content = await Task.Run(() => JsonConvert.DeserializeObject<ICollection<Piece>>(json));

                    new Piece().Truncate();
                    new Piece().SaveAll(content.ToList());

                }
                catch (Exception) { return false; }
            }

            return true;
        }

        // GetDirection
        public async Task<JsonValue> getDirection(double lat, double lng, List<Engin> listeEngins)
        {
            // For each engin, asks the server for its position and distance relative to the point
            // lat/lng and saves the returned values on that Engin. Nothing is requested unless
            // server, username and password are all set in the settings.
            System.Globalization.NumberFormatInfo nfi = new System.Globalization.NumberFormatInfo();
            // Forces a dot separator so the URL is the same under any culture; for example, 45.5
            // stays "45.5" rather than "45,5".
            nfi.NumberDecimalSeparator = ".";

            foreach(Engin engin in listeEngins)
            {
                // Each engin has its own try, so a failed request or a missing field skips only
                // that engin and leaves it unchanged.
                try
                {
                    if (parametres.server != null && parametres.username != null && parametres.password != null)
                    {
                        string url = string.Format("https://{0}/api/engins/directions/{1:0.000000}/{2:0.000000}/{3}.json", parametres.server, lat.ToString(nfi), lng.ToString(nfi), engin.id);

                        // Uses a separate HttpWebRequest with NetworkCredential instead of the
                        // HttpClient, so initHttpClient is not needed here.
                        HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(new Uri(url));
                        httpWebRequest.Credentials = new NetworkCredential(parametres.username, parametres.password);
                        httpWebRequest.ContentType = "text/xml";
                        httpWebRequest.Method = "POST";
                        httpWebRequest.AllowWriteStreamBuffering = true;

                        using (WebResponse response = await httpWebRequest.GetResponseAsync())
                        {
                            using (StreamReader readStream = new StreamReader(response.GetResponseStream()))
                            {
                                string responseString = readStream.ReadToEnd();

                                JsonValue engOut = await Task.Run(() => JsonValue.Parse(responseString));

                                engin.lat = (double)engOut["lat"];
                                engin.lng = (double)engOut["lng"];
                                engin.distance = (double)engOut["distance"];
                                // DateTime.Parse reads this text with the device's current
                                // culture.
                                engin.dt_tracker = DateTime.Parse((string)engOut["dt_tracker"]);
                                engin.fleche = (int)engOut["fleche"];

                                engin.Save();
                            }
                        }
                    }
                }

                catch (Exception) { }
            }
            // The task completes with the JSON value true whatever happened; callers get the
            // results through the saved Engin rows.
            return true;
        }

        // Synchro mise a jour PushInterventions
        public async Task<bool> PushInterventionsAsync()
        {
            // Sends each local intervention and removes it locally once accepted. Returns true
            // when offline or when there is nothing to send. Returns false when any response has
            // an error status or an accepted response cannot be read.
            bool ret = true;

            if (IsConnected)
            {
                initHttpClient();
                List<Intervention> interventions = new Intervention().GetListe();
                // IsConnected is checked again after the local read.
                if (interventions.Count() == 0 || !IsConnected)
                {
                    return ret;
                }
                
                foreach (Intervention intervention in interventions)
                {
                    // Prépare les datas a pousser
                    string jsonString = JsonConvert.SerializeObject(intervention);

                    var content = new StringContent(jsonString, Encoding.UTF8, "application/json");

                    // An exception from PostAsync itself is not caught here; it faults the
                    // returned task and stops the loop.
                    HttpResponseMessage response = await _client.PostAsync("api/interventions/add.json", content);
                    if (response.IsSuccessStatusCode)
                    {
                        try
                        {
                            var responseString = response.Content.ReadAsStringAsync();
                            var returnVals = JsonValue.Parse(await responseString.ConfigureAwait(false));
                            // Status 0 means accepted. Any other status keeps the intervention so
                            // a later push sends it again, and it does not set ret to false.
                            if ((int)returnVals["status"] == 0)
                            {
                                int lastInsertId = (int)returnVals["intervention_id"];

                                // UpdatePhoto receives the server-assigned id while the local
                                // intervention still exists; only then is the row deleted.
                                intervention.UpdatePhoto(lastInsertId);

                                intervention.Delete();

                                // The schedule the intervention refers to is loaded by id and
                                // deleted when found, which shows as an id above 0.
                                Maintenance maintenance = new Maintenance(intervention.schedule_id);
                                if(maintenance.id > 0)
                                {
                                    maintenance.Delete();
                                }
                                
                            }
                        }
                        catch (Exception e)
                        {
                            ret = false;
                        }
                    }
                    // This also runs after the catch, so ret stays false once any step has failed.
                    ret &= response.IsSuccessStatusCode;
                    
                }
            }
            return ret;
        }

        // Synchro mise a jour PushPhotos
        public async Task<bool> PushPhotosAsync()
        {
            // Uploads each pending photo as multipart form data and deletes the local record when
            // the server answers status 0. The return value follows the same rules as
            // PushInterventionsAsync.
            bool ret = true;

            if (IsConnected)
            {
                initHttpClient();
                List<Photo> photos = new Photo().GetSynchro();
                if (photos.Count() == 0 || !IsConnected)
                {
                    return ret;
                }
                foreach (Photo photo in photos)
                {
                    // Prépare les datas a pousser
                    using var form = new MultipartFormDataContent();
                    // The form is disposed at the end of each iteration, which also disposes the
                    // file stream added to it.
                    form.Add(new StringContent(photo.type), "type");
                    form.Add(new StringContent(photo.intervention_id.ToString()), "intervention_id");
                    Java.IO.File fhPhoto = new Java.IO.File(photo.path);
                    // Opening the file happens outside the try, so a missing file throws out of
                    // the method and stops the remaining uploads.
                    var stream = new FileStream(photo.path, FileMode.Open, FileAccess.Read);
                    // The part's file name is the last segment of the stored path.
                    form.Add(new StreamContent(stream), "photo", fhPhoto.Name);

                    // Any exception during the upload or while parsing the reply sets ret to
                    // false, and the loop moves on to the next photo.
                    try
                    {
                        HttpResponseMessage response = await _client.PostAsync("api/photos/add.json", form);

                        if (response.IsSuccessStatusCode)
                        {
                            var responseString = response.Content.ReadAsStringAsync();
                            var returnVals = JsonValue.Parse(await responseString.ConfigureAwait(false));
                            if ((int)returnVals["status"] == 0)
                            {
                                photo.Delete();
                            }
                        }
                        ret &= response.IsSuccessStatusCode;
                    }
                    catch (Exception) { ret = false; }
                }
            }
            return ret;
        }

        public bool isOnline(string server)
        {
            try
            {
                Java.Net.URL url = new Java.Net.URL("https://" + server);
                Java.Net.URLConnection urlConnection = url.OpenConnection();
                urlConnection.Connect();
                urlConnection.Dispose();
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// Same check against the server held in the settings loaded at construction or last
        /// refreshed by initHttpClient.
        /// </summary>
        public bool isOnline()
        {
            try { 
                Java.Net.URL url = new Java.Net.URL("https://" + parametres.server);
                Java.Net.URLConnection urlConnection = url.OpenConnection();
                urlConnection.Connect();
                urlConnection.Dispose();
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

    }

}
