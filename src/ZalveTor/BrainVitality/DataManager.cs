/*
 * Singleton MonoBehaviour that keeps user data, settings and notifications in a local binary file
 * and wraps the web services for login, signup, stats, score submission and global data.
 * Initialize loads the file once and requests global data, and most accessors call it lazily.
 * Login and Signup store the credentials that GetUserData and SubmitScore reuse, each logging in
 * again to get an access token. Service results arrive through callbacks and are forwarded to the
 * public delegates, each invoked only when non-null.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace ZalveTor.BrainVitality 
{
	public class DataManager : MonoBehaviour 
	{

        //Singleton support
        static DataManager instance = null;
        /// <summary>
        /// Returns the cached instance, or the DataManager on a GameObject named "DataManager",
        /// initializing it on first use. Returns null if no such object or component exists.
        /// </summary>
        public static DataManager Instance
        {
            get
            {
                //Return the cached instance if there is one.
                if (instance != null) return instance;
                
                //Search for the name.
                GameObject go = GameObject.Find("DataManager");
                if (go != null)
                {
                    instance = go.GetComponent<DataManager>();
                }

                //Auto initialize if it doesn't have an instance.
                if (instance != null && !instance.isInit)
                {
                    instance.Initialize();
                }

                return instance;
            }
        }
        public bool IsInitialized
        {
            get { return isInit; }
        }


        /// <summary>
        /// Written as Int16 at the head of the save file and passed to each record's Load.
        /// </summary>
        public const int SAVEFILE_VERSION = 4;

        //The list of loggen in users.
    	[HideInInspector]
    	public List<VIUserData> viUserData = new List<VIUserData>();

        /// <summary>
        /// Set at the start of Initialize so the calls it makes, which check this flag, do not
        /// start it again.
        /// </summary>
        private bool isInit = false;

		/// <summary>
		/// Index into viUserData; Initialize sets it to 0, and LoadData guarantees at least one
		/// entry so that index is valid.
		/// </summary>
		private int currentUserIdx;

		public enum Mode 							// 0 is single, 1 is month, 2 is year
		{
			DAY,
			MONTH,
			YEAR 
		}

        /// <summary>
        /// Signatures for the public delegates below; a fetch failure passes a null list and false.
        /// </summary>
        public delegate void OnDataManagerLoginDelegate(bool success, string message);
        public delegate void OnScoreSentDelegate(float score);
        public delegate void OnFetchUserData(List<VIDatum> list, bool success);
        public delegate void OnFetchRecommendation(string recommendation, string recommendationImage);
        public delegate void OnFetchDailyAverage(float dailyAverage);

        public OnDataManagerLoginDelegate onDataManagerLogin;
        public OnScoreSentDelegate onScoreSent;
        public OnFetchUserData onFetchUserData;
        public OnFetchRecommendation onFetchRecommendation;
        public OnFetchDailyAverage onFetchDailyAverage;
 

		/// <summary>
		/// Updated by GetUserData when the day shown is today, and by SubmitScore from the server
		/// response.
		/// </summary>
		private float dailyAverage;
		public float DailyAverage
        {
			get { return dailyAverage; }
			set { dailyAverage = value; }
        }

        /// <summary>
        /// Set by Login and Signup before the request is sent and reused by GetUserData and
        /// SubmitScore; null until one of them runs.
        /// </summary>
        private string lastLoginUsername;
        private string lastLoginPassword;

        public string defaultUsername = "Username";

        private ApplicationSettings settings;
        public string CurrentUsername
        {
            get { 
                if(!isInit) Initialize();
                return viUserData[currentUserIdx].Username; 
            }
        }

		/// <summary>
		/// The setter saves the file right away.
		/// </summary>
		public ApplicationSettings Settings
        {
            get 
            {
                if(!isInit) Initialize();
                if (settings == null)
                {
                    settings = new ApplicationSettings();
                }
                return settings; 
            }
            set 
            {
                if(!isInit) Initialize();
                settings = value;
                SaveData();
            }
        }
		#region data_manager_methods

        private List<LifestyleOption> lifestyleOptions = new List<LifestyleOption>();
        public List<LifestyleOption> LifestyleOptions
        {
            get { return lifestyleOptions; }
        }
        public List<NotificationData> notifications = new List<NotificationData>();
        /// <summary>
        /// Ten names filled by GetGlobalData at index score minus 1; null until global data first
        /// loads.
        /// </summary>
        private string[] feelingHeadings;
        public string[] FeelingHeadings
        {
            get { return feelingHeadings; }
        }


        private string persistentDataPath;
        private string filepath;

        void Awake()
        {
            System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
        }

        /// <summary>
        /// Removes every character that is not a word character or a hyphen, so "a.b c-d" becomes
        /// "abc-d". Any exception, such as from a null input, gives an empty string.
        /// </summary>
        static string CleanInput(string strIn)
        {
            try
            {
                return Regex.Replace(strIn, @"[^\w-]", string.Empty);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }       
                       
        void Start()
        {
            if(!isInit) Initialize();
        }

        /// <summary>
        /// filepath must be set before LoadData, which opens it. GetGlobalData then starts the
        /// remote fetch of lifestyle options and feeling names.
        /// </summary>
        public void Initialize()
        {
            if (isInit) return;
            isInit = true;
            GlobalDataLoaded = false;
            persistentDataPath = Application.persistentDataPath;
            filepath = 
                string.Format("{0}/BVIData3.dat", persistentDataPath);
            currentUserIdx = 0;
            DailyAverage = 0;

            LoadData();

            GetGlobalData();

             
	    }

		/// <summary>
		/// Drops the last five characters and then the last path segment, so "/X/Y/App.app/Data"
		/// becomes "/X/Y/Documents".
		/// </summary>
		public static string GetIPhoneDocumentsPath()
		{
			string path = Application.dataPath.Substring(0,
			                                             Application.dataPath.Length - 5);
			// Strip "/Data" from path 
			path = path.Substring(0, path.LastIndexOf('/'));
			// Combine strings into proper directory path for IOS		
			return path + "/Documents";
		}

        /// <summary>
        /// Reads the layout SaveData writes: version, settings, user count and users, notification
        /// count and notifications. Failures are logged, and records read before the failure are
        /// kept. Afterwards at least one user always exists.
        /// </summary>
        private void LoadData()
        {
            if (!isInit) Initialize();
            if (File.Exists(filepath))
            {
                //Get all data.
                using (BinaryReader bin = new BinaryReader(File.Open(filepath, 
                    FileMode.OpenOrCreate)))
                {
                    // Read as Int16 to match the write in SaveData. Fields must be read in the
                    // order SaveData writes them. A file that ends in this head (empty or cut
                    // short by an interrupted save) keeps what was read and has no users.
                    int version = SAVEFILE_VERSION;
                    // Stays 0 if the head cannot be read, which skips the user loop.
                    int numUsers = 0;
                    if(settings == null) settings = new ApplicationSettings();
                    try
                    {
                        version = bin.ReadInt16();

                        //Save versions later.                    
                        settings.Load(bin, version);
                    
                        numUsers = bin.ReadUInt16();
                    }
                    catch (Exception e)
                    {
                        Debug.Log(e.ToString());
                    }
                    // Each user is read in its own try, so one failing record is logged and the
                    // loop moves on.
                    for (int i = 0; i < numUsers; i++)
                    {
                        try
                        {
                            VIUserData userData = new VIUserData();
                            userData.Load(bin, version);
                            this.viUserData.Add(userData);
                        }
                        catch (Exception e)
                        {
                            Debug.Log(e.ToString());
                        }
                    }

                    try
                    {
                        // The outer try covers a file that ends before the notification count; the
                        // list then stays as it was.
                        int numNotifications = bin.ReadUInt16();
                        for (int i = 0; i < numNotifications; i++)
                        {
                            try
                            {
                                NotificationData notification = new NotificationData();
                                notification.Load(bin, version);
                                this.notifications.Add(notification);
                            }
                            catch (Exception e)
                            {
                                Debug.Log(e.ToString());
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.Log(e.ToString());
                    }

                    bin.Close();
                }
            }
            else
            {
                if(settings == null) settings = new ApplicationSettings();
            }

            //At least one user must exist at the start.
            if(this.viUserData.Count == 0)
            {
				VIUserData userData = new VIUserData();

                // A new default user gets the Facebook user ID when already logged in there.
                if (FacebookManager.Instance.IsLoggedIn)
                    userData.FacebookID = FB.UserId;

                this.viUserData.Add(userData);
            }
        }

        /// <summary>
        /// Does nothing before Initialize. FileMode.Create truncates the file, so the full state is
        /// rewritten each time, in the order LoadData expects. Counts are cast to UInt16.
        /// </summary>
        public void SaveData() 
        {
            if(!isInit)return;
            
            using (BinaryWriter bout = 
                new BinaryWriter(File.Open(filepath, FileMode.Create)))
            {
                bout.Write((Int16) SAVEFILE_VERSION);

                settings.Save(bout);

                bout.Write((UInt16) viUserData.Count);
                foreach (VIUserData userData in viUserData)
                {
                    userData.Save(bout);
                }
                bout.Write((UInt16) notifications.Count);
                foreach (NotificationData notification in notifications)
                {
                    notification.Save(bout);
                }
                
                bout.Close();
            }            
        }

		/// <summary>
		/// Logs in with the stored credentials, takes the token from Context.ToString(), then runs
		/// one fetch chosen by displayMode. A failed login or fetch calls onFetchUserData with null
		/// and false.
		/// </summary>
		public void GetUserData(DateTime startDate, Mode displayMode)
		{

		    LoginService login = new LoginService(this);
            login.Login(lastLoginUsername, lastLoginPassword,(loginResult) => 
			{				
				if(!loginResult.Success)
				{
                    if (onFetchUserData != null)
                    {
					    onFetchUserData(null, false);
                    }
					return;
				}

                string accessToken = loginResult.Context.ToString();
                

                StatService stat = new StatService(this);
				

				//Read a single piece of data.
				if(displayMode == Mode.DAY)
				{
					// Covers startDate from 00:00:00 to 23:59:59. Each result row holds Score and
					// Ticks as doubles.
					stat.FetchDatum(accessToken, new DateTime(
						startDate.Year, startDate.Month, startDate.Day, 0, 0, 0),
                        new DateTime(
						startDate.Year, startDate.Month, startDate.Day, 23, 59, 59), 
                        (statResult) => 
					{
						if (!statResult.Success)
						{
							if (onFetchUserData != null)
							{
								onFetchUserData(null, false);
							}
							return;
						} 

						List <VIDatum> datumList = new List<VIDatum>();

                        //Success.
						if(statResult.Success)
						{
							ArrayList arr = (ArrayList) statResult.Context;
							for(int i = 0; i < arr.Count; i++)
							{
								Hashtable curResult = arr[i] as Hashtable;
								VIDatum newScore = new VIDatum();
								newScore.score = Convert.ToSingle((double)curResult["Score"]);
								// The tick count gives a DateTime of unspecified kind, which
								// ToLocalTime treats as UTC.
								newScore.dateTime = new DateTime(Convert.ToInt64((double)curResult["Ticks"])).ToLocalTime();
								datumList.Add(newScore);
							}

                            //Process the daily average.
                            if (startDate.Date == DateTime.Now.Date)
                            {
                                float avg = 0.0f;
                                foreach (VIDatum datum in datumList)
                                {
                                    avg += datum.score;
                                }
                                DailyAverage = avg / datumList.Count;
                                if (onFetchDailyAverage != null)
                                {
                                    onFetchDailyAverage(DailyAverage);
                                }
                            }

							if (onFetchUserData != null)
                            {
								onFetchUserData(datumList, true);
                            }
						}

					});
				}


				//Read the aggregate scores for a whole month.
			    else if(displayMode == Mode.MONTH)
				{
                    // Each row has a Month and keys D_1 to D_n with that day's average. February
                    // of a leap year reads D_1 to D_29, and days averaging zero are skipped.
                    stat.FetchDailyAverage(accessToken, startDate.Year, startDate.Month, (statResult) =>
					{
                    	if (!statResult.Success)
						{
							if (onFetchUserData != null)
							{
								onFetchUserData(null, false);
							}
							return;
						} 

						List<VIDatum> datumList = new List<VIDatum>();

                        //Success. 
						if(statResult.Success)
						{
							ArrayList arr = (ArrayList) statResult.Context;
								
							foreach (Hashtable curResult in arr)
							{
								int month = (int)((double)curResult["Month"]);
								int daysInMonth = DateTime.DaysInMonth(startDate.Year, month);
								for(int day = 1; day <= daysInMonth; day++)
								{
									string key = "D_" + day.ToString();
									float avgScore = Convert.ToSingle((double)curResult[key]);
									if(avgScore == 0.0f) continue;

									VIDatum newScore = new VIDatum();
									newScore.score = avgScore;
									newScore.dateTime = new DateTime(startDate.Year, month, day);									
									datumList.Add(newScore);
								}
							}
						
							if (onFetchUserData != null)
							{
								onFetchUserData(datumList, true);
							}
						}
                   
					});
				}

				//Read the aggregate scores for the whole year
				else if(displayMode == Mode.YEAR)
				{
                    // Month 0 requests the whole year; rows are parsed as in MONTH, one per month
                    // returned.
                    stat.FetchDailyAverage(accessToken, startDate.Year, 0, (statResult) =>
					{
                    	if (!statResult.Success)
						{
							if (onFetchUserData != null)
							{
								onFetchUserData(null, false);
							}
							return;
						} 

						List<VIDatum> datumList = new List<VIDatum>();
                
                        //Success. 
						if(statResult.Success)
						{
							ArrayList arr = (ArrayList) statResult.Context;
							
							foreach (Hashtable curResult in arr)
							{
								int month = (int)((double)curResult["Month"]);
								int daysInMonth = DateTime.DaysInMonth(startDate.Year, month);
								for(int day = 1; day <= daysInMonth; day++)
								{
									string key = "D_" + day.ToString();
									float avgScore = Convert.ToSingle((double)curResult[key]);
									if(avgScore == 0.0f) continue;

									VIDatum newScore = new VIDatum();
									newScore.score = avgScore;
									newScore.dateTime = new DateTime(startDate.Year, month, day);									
									datumList.Add(newScore);
								}
							}
						
							if (onFetchUserData != null)
							{
								onFetchUserData(datumList, true);
							}
						}
                   
					});
				}
			});
		}


		/// <summary>
		/// Logs in again with the stored credentials, submits the score and, on success, updates
		/// the daily average and passes the recommendation and average to their delegates. A failed
		/// login or submit fires neither.
		/// </summary>
		public void SubmitScore(float score)
		{
            LoginService login = new LoginService(this);
            login.Login(lastLoginUsername, lastLoginPassword, (loginResult) => 
			{
                // A failed login (e.g. no signal) submits nothing.
                //This can be changed to specific credentials in the 
                //future.
                if (!loginResult.Success) return;

                string accessToken = loginResult.Context.ToString();

                SubmitDataService submit = new SubmitDataService(this);
                submit.SubmitScore(accessToken, score, (submitResult) =>
                {
                    Debug.Log("Submit result(1):" + submitResult.ToString());
                    if(submitResult.Success)
                    {
                        Hashtable submitResponse = 
                            (Hashtable) submitResult.Context;

                        // Sets the field directly, the same value DailyAverage returns.
                        dailyAverage = Convert.ToSingle(
                                (double)submitResponse["TodayAverageScore"]);
                        string recommendation =
                            (string) submitResponse["Recommendation"];
                        string recommendationImage =
                            (string) submitResponse["RecommendationImage"];

                        if (onFetchRecommendation != null)
                        {
                            onFetchRecommendation(recommendation, 
                                recommendationImage);
                        }
                        if (onFetchDailyAverage != null)
                        {
                            onFetchDailyAverage(dailyAverage);
                        }
                    }
                 });
             
			});
            // Fires as soon as Login has been called, not tied to the login or submit result.
            if (onScoreSent != null)
            {
                onScoreSent(score);
            }
		}

        /// <summary>
        /// Credentials are stored before the request, so later calls reuse them even if this login
        /// fails.
        /// </summary>
        public void Login(String username, String password)
        {
            if (!isInit) Initialize();
            lastLoginUsername = username;
            lastLoginPassword = password;

            LoginService service = new LoginService(this);
            service.Login(username,password, (result)=>
            {
                if (onDataManagerLogin != null)
                {
                    onDataManagerLogin(result.Success, result.Describe);
                }
            });
        }

		/// <summary>
		/// On signup success logs in with the same credentials; onDataManagerLogin reports either
		/// the signup failure or the login result.
		/// </summary>
		public void Signup(string username, string password)
		{
            if (!isInit) Initialize();
            lastLoginUsername = username;
            lastLoginPassword = password;

            SignupService service = new SignupService(this);
            service.Signup(username, password, (result) =>
            {
                if (!result.Success)
                {
                    if (onDataManagerLogin != null)
                    {
                        onDataManagerLogin(result.Success, result.Describe);
                    }
                    return;
                }

                //Log in manually with this service.
                LoginService login = new LoginService(this);
                login.Login(username,password, (loginResult)=>
                {
                    if (onDataManagerLogin != null)
                    {
                        onDataManagerLogin(loginResult.Success, loginResult.Describe);
                    }
                });
            });
		}

	    public bool GlobalDataLoaded { get;set; }
		/// <summary>
		/// Returns early once loaded; GlobalDataLoaded becomes true only after a successful parse,
		/// so a failed fetch is retried on the next call.
		/// </summary>
		public void GetGlobalData()
		{	
			if(!isInit) Initialize();
            if (GlobalDataLoaded) return;
            GeneralDataService service = new GeneralDataService(this);
            service.FetchGlobalData((result) =>
            {
                Debug.Log("FetchGlobalData:" + result.ToString());

                if (result.Success)
                {
                    // Cleared only on success, so a failed fetch keeps the previous options.
                    lifestyleOptions.Clear();
                    Hashtable jsonResponse = (Hashtable) result.Context;
                    ArrayList profileItems = 
                                (ArrayList)jsonResponse["ProfileItems"];
                    for (int i = 0; i < profileItems.Count; i++)
                    {
                        Hashtable profileItem = (Hashtable)profileItems[i];
                        LifestyleOption option = new LifestyleOption();
                        option.id = Convert.ToInt32((double)profileItem["Id"]);
                        option.optionType = 
                                Convert.ToInt32((double)profileItem["ItemType"]);
                        option.datasetName = (string)profileItem["ItemName"];
                        lifestyleOptions.Add(option);
                    }

                    feelingHeadings = new string[10];
                    profileItems = (ArrayList)jsonResponse["Feelings"];
                    for (int i = 0; i < profileItems.Count; i++)
                    {
                        Hashtable feeling = (Hashtable)profileItems[i];
                        int score = 
                            Convert.ToInt32((double)feeling["Score"]);
                        string name = (string)feeling["Feeling"];
                        // A score of 1 fills index 0; scores must lie in 1 to 10 to fit the array.
                        feelingHeadings[score - 1] = name;
                    }
                    
                    //Do some settings for facebook manager, just hiding the
                    //facebook manager down here so other classes cant reference
                    //it directly.
                    Hashtable facebook =
                        (Hashtable)jsonResponse["FacebookSettings"];
                    // Copies the feed settings from the response into FacebookManager.
                    FacebookManager fb = FacebookManager.Instance;
                    fb.FeedLink = (string)facebook["FeedLink"];
                    fb.FeedLinkName = (string)facebook["FeedLinkName"];
                    fb.FeedLinkCaption = (string)facebook["FeedLinkCaption"];
                    fb.FeedLinkDescription = 
                        (string)facebook["FeedLinkDescription"];
                    fb.FeedPicture = (string)facebook["FeedPicture"];

                    GlobalDataLoaded = true;

                }
            });
		}

		public void SetUsername(string name)
		{	
			// Kept in memory only until SaveData runs.
			viUserData[currentUserIdx].CustomUsername = name;
		}


		/// <summary>
		/// Prefers the custom name, then the Facebook name when logged in and non-null, then
		/// defaultUsername.
		/// </summary>
		public string GetUsername()
		{
			if(viUserData[currentUserIdx].HasCustomUsername)
				return viUserData[currentUserIdx].CustomUsername;
			
            if(FB.IsLoggedIn)
            {
                string fbName = FacebookManager.Instance.FacebookUsername;
                if(fbName != null) return fbName;
            }
            //Return the default username.
            return defaultUsername;
		}

        public List<VIUserData.ProfileOption> GetProfileOptions()
        {
            if (!isInit) Initialize();
            return viUserData[currentUserIdx].ProfileOptions;
        }

        /// <summary>
        /// Maps the dataset name to its option id through lifestyleOptions; the first match is
        /// used, and an unknown name changes nothing.
        /// </summary>
        public void SetProfileOption(string name, bool isEnabled)
        {
            foreach(LifestyleOption lifestyle in lifestyleOptions) 
            {
                if (lifestyle.datasetName.CompareTo(name) == 0)
                {
                    viUserData[currentUserIdx].SetProfileOption(
                        lifestyle.id, isEnabled);
                    break;
                }
            }
        }

        /// <summary>
        /// False when the name is unknown, including before global data has loaded.
        /// </summary>
        public bool IsProfileOptionEnabled(string name)
        {
            if (!isInit) Initialize();
            foreach (LifestyleOption lifestyle in lifestyleOptions) 
            {
                if (lifestyle.datasetName.CompareTo(name) == 0)
                {
                    return viUserData[currentUserIdx].
                                    IsProfileOptionEnabled(lifestyle.id);
                }
            }
            return false;
        }

		public void SetProfileImage(Texture2D texture)
		{	
			viUserData[currentUserIdx].CustomProfileImage = texture;
		}

	    public bool HasCustomProfileImage
	    {
	        get { return viUserData[currentUserIdx].HasCustomProfileImage; }
	    }

		/// <summary>
		/// Prefers the custom image, then the Facebook profile texture when logged in, and
		/// otherwise returns null.
		/// </summary>
		public Texture2D GetProfileImage()
		{
			if(viUserData[currentUserIdx].HasCustomProfileImage)
				return viUserData[currentUserIdx].CustomProfileImage;
			
            if(FB.IsLoggedIn)
            {
                Texture2D fbTexture = 
                    FacebookManager.Instance.FBProfileTexture;
                if(fbTexture != null) return fbTexture;
            }
            return null;
		}
	
		#endregion

	}
} // ZalveTor.BrainVitality namespace
