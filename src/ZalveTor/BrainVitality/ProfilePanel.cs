/*
 * Drives the profile screen: it shows the stored username, profile picture and today's average
 * score out of ten, and keeps the Facebook button labels in step with login state. Facebook events
 * are subscribed once in Start. The Android photo and album chooser events are subscribed on each
 * activation and removed on deactivation, which also saves data. A picked photo is scaled down on
 * disk, loaded, cropped to a centred square and stored through DataManager, which the panel also
 * reads the name, picture and score from. The score is drawn at once from the cached average in
 * OnActivate and again when the onFetchDailyAverage callback fires.
 */
using UnityEngine;
using System;

namespace ZalveTor.BrainVitality
{
    public class ProfilePanel : BasePanel
    {
        public UILabel usernameLabel;
        public UIInput usernameInput;
        public UITexture profilePic;
        public Texture2D defaultProfilePic;
        public UILabel todaysScoreLabel;
        public UISprite todaysScoreRadialFill;

        public UILabel facebookLoginButtonLabel;
        public string facebookLogOutText = "Facebook Logout";
        /// <summary>
        /// Filled in Start from the login button's own text, so that label's initial text becomes
        /// the login caption; it stays empty if the label is not assigned.
        /// </summary>
        private string facebookLogInText = string.Empty;
		public UILabel sidebarFacebookLoginButtonLabel;

        private string imagePath;


        #region BasePanel

        protected override void Start()
        {
            base.Start();

            // These handlers are added once for the panel's lifetime, unlike the chooser events,
            // which follow activation.
            FacebookManager.Instance.OnGetUserName += OnGetUserName;
            FacebookManager.Instance.OnProfileImageLoaded += OnProfileImageLoaded;
            FacebookManager.Instance.OnLogin += OnLogin;
            FacebookManager.Instance.OnLogout += OnLogout;

            if (facebookLoginButtonLabel != null)
            {
                facebookLogInText = facebookLoginButtonLabel.text;
            }
        }

        protected override void OnActivate()
        {
            // The callback is registered before the request so that a later result for today lands
            // in OnFetchDailyAverage; the cached DailyAverage is also drawn immediately below.
            DataManager.Instance.onFetchDailyAverage = OnFetchDailyAverage;
            DataManager.Instance.GetUserData (DateTime.Now, DataManager.Mode.DAY);

            string username = DataManager.Instance.GetUsername();
            if (username != null)
            {
                usernameLabel.text = username;
                usernameInput.defaultText = username;
            }

            Texture2D image = DataManager.Instance.GetProfileImage();
            if (image != null)
            {
                profilePic.mainTexture = image;
            }

            // A negative or NaN average means no score yet, so it shows "?" with an empty ring.
            // Otherwise, e.g. 6.4 shows "6.4" and fills the ring to 0.64, since the scale is out
            // of ten.
            float average = DataManager.Instance.DailyAverage;
            if (average < 0 || float.IsNaN(average))
            {
                todaysScoreLabel.text = "?";
                todaysScoreRadialFill.fillAmount = 0;
            }
            else
            {
                todaysScoreLabel.text = string.Format("{0:0.0}", average);
                todaysScoreRadialFill.fillAmount = average / 10;
            }


            // Both the panel button and the sidebar button show the action available: the logout
            // text when logged in, and the captured login text otherwise.
            if (FacebookManager.Instance.IsLoggedIn)
            {
                if (facebookLoginButtonLabel != null)
                {
                    facebookLoginButtonLabel.text = facebookLogOutText;
                }
				
				if (sidebarFacebookLoginButtonLabel != null)
				{
					sidebarFacebookLoginButtonLabel.text = facebookLogOutText;
				}
            }
            else
            {
                if (facebookLoginButtonLabel != null)
                {
                    facebookLoginButtonLabel.text = facebookLogInText;
                }
				
				if (sidebarFacebookLoginButtonLabel != null)
				{
					sidebarFacebookLoginButtonLabel.text = facebookLogInText;
				}
            }

            // Added on every activation and removed in OnDeactivate. Keeping these paired stops
            // imageLoaded from running more than once per pick after repeated visits.
            EtceteraAndroidManager.albumChooserSucceededEvent += imageLoaded;
            EtceteraAndroidManager.photoChooserSucceededEvent += imageLoaded;
        }

        protected override void OnDeactivate()
        {
            // Persists any username or picture changes made while the panel was shown.
            DataManager.Instance.SaveData();
            EtceteraAndroidManager.albumChooserSucceededEvent -= imageLoaded;
            EtceteraAndroidManager.photoChooserSucceededEvent -= imageLoaded;
        }

        #endregion


        public void OnLifestyleButtonClicked()
        {
            GameManager.Instance.SwitchPanel("Panel Lifestyle");
        }
        
        /// <summary>
        /// Applies the same display rule as OnActivate when DataManager delivers the day's average
        /// later.
        /// </summary>
        public void OnFetchDailyAverage(float average)
        {

            if (average < 0 || float.IsNaN(average))
            {
                todaysScoreLabel.text = "?";
                todaysScoreRadialFill.fillAmount = 0;
            }
            else
            {
                todaysScoreLabel.text = string.Format ("{0:0.0}", average);
                todaysScoreRadialFill.fillAmount = average / 10;
            }
        }

        /// <summary>
        /// The argument is not read; the name is always taken from DataManager, which is why
        /// OnLogout can pass an empty string.
        /// </summary>
        public void OnGetUserName(string username)
        {
            string name = DataManager.Instance.GetUsername();
            if (usernameLabel != null)
            {
                usernameLabel.text = name;
            }

            if (usernameInput != null)
            {
                usernameInput.defaultText = name;
            }
        }

        public void OnProfileImageLoaded()
        {
            // A picture the user chose takes precedence, so the method only makes sure it is
            // visible.
            if (DataManager.Instance.HasCustomProfileImage)
            {
                profilePic.enabled = true;
                return;
            }

            // Otherwise it uses the stored image, or defaultProfilePic when there is none.
            Texture2D image = DataManager.Instance.GetProfileImage();
            if (image != null && profilePic != null)
            {
                profilePic.mainTexture = image;
            }
            else if (image == null && profilePic != null)
            {
                profilePic.mainTexture = defaultProfilePic;
            }
            profilePic.enabled = true;
        }

        /// <summary>
        /// Stores the typed name as the user edits, without saving; OnUsernameSubmit also updates
        /// the label and saves.
        /// </summary>
        public void OnUsernameUpdate()
        {
            DataManager.Instance.SetUsername(usernameInput.value);
        }

        public void OnUsernameSubmit()
        {
            usernameLabel.text = usernameInput.value;
            DataManager.Instance.SetUsername(usernameInput.value);
            DataManager.Instance.SaveData();
        }
        
        public void OnProfileImageButtonPressed()
        {
            EtceteraAndroid.promptToTakePhoto("photo.jpg");
        }

        public void OnFacebookButtonPressed()
        {
            // Presses before Facebook is initialized are ignored; after that the button toggles
            // between login and logout.
            if (!FacebookManager.Instance.IsInitialized)
            {
                return;
            }

            if (!FacebookManager.Instance.IsLoggedIn)
            {
                FacebookManager.Instance.Login();
            }
            else
            {
                FacebookManager.Instance.Logout();
            }
        }

        public void OnLogin()
        {
            if (facebookLoginButtonLabel != null)
            {
                facebookLoginButtonLabel.text = facebookLogOutText;
            }
			
			if (sidebarFacebookLoginButtonLabel != null)
			{
				sidebarFacebookLoginButtonLabel.text = facebookLogOutText;
			}
        }

        public void OnLogout()
        {
            if (facebookLoginButtonLabel != null)
            {
                facebookLoginButtonLabel.text = facebookLogInText;
            }
			
			if (sidebarFacebookLoginButtonLabel != null)
			{
				sidebarFacebookLoginButtonLabel.text = facebookLogInText;
			}

            // Re-reads the name and picture so the view shows what DataManager holds after logout.
            OnGetUserName(string.Empty);
            OnProfileImageLoaded();
        }

        private void ImagePickerChoseImage (string imagePath)
        {
            this.imagePath = imagePath;
        }

        public void TextureLoaded (Texture2D texture)
        {
            // Failures are logged rather than thrown, so a bad texture leaves the panel running.
            try
            {
                if (texture != null && profilePic != null)
                {
                    CropAndSaveProfileImage (texture);
                }
            }
            catch (Exception e)
            {
                Debug.Log("Exception on loading texture: " + e);
            }
        }

        public void TextureLoadFailed (string error)
        {
            Debug.Log("TextureLoadFailed: " + error);

        }

        public void imageLoaded (string imagePath)
        {
            try
            {
                // Shrinks the file at imagePath by a factor of 0.1 before loading it, so the
                // texture cropped below is smaller.
                EtceteraAndroid.scaleImageAtPath (imagePath, 0.1f);
                Texture2D texture = EtceteraAndroid.textureFromFileAtPath(imagePath);
                CropAndSaveProfileImage (texture);
            }
            catch (Exception e)
            {
                Debug.Log("Exception on loading texture: " + e);
            }
        }

        protected void CropAndSaveProfileImage (Texture2D texture)
        {
            // Portrait: the full width is kept and a centred band of rows is taken. E.g. 480x640
            // gives side 480, y = 80 and start index 480*80 = 38400, copying rows 80–559.
            if (texture.width < texture.height)
            {
                int side = texture.width;
                int height = texture.height;

                Color32[] orig = texture.GetPixels32();
                Color32[] c = new Color32[side * side];

                int y = (height - side) / 2;
                // Each row is width pixels long, and here width equals side, so row y starts at
                // side*y and the next side*side pixels form exactly the square; x just keeps
                // advancing.
                int x = side * y;

                int index = 0;
                for (int i = y; i < y + side; i++)
                {
                    for (int j = 0; j < side; j++)
                    {
                        c [index++] = orig [x++];
                    }
                }

                // EncodeToPNG then LoadImage round-trips the pixels through PNG into the new
                // texture, so it is uploaded for display without a separate Apply.
                texture = new Texture2D(side, side, TextureFormat.ARGB32, false);
                texture.SetPixels32(c);
                byte[] bytes = texture.EncodeToPNG();
                texture.LoadImage(bytes);
            }
            else
            {
                // Landscape or square: every row is kept and a centred run of columns is taken.
                // E.g. 640x480 gives x = 80, copying columns 80–559 of each row; a square image is
                // copied whole with x = 0.
                int width = texture.width;
                int height = texture.height;

                Color32[] orig = texture.GetPixels32();
                Color32[] c = new Color32[height * height];

                int x = (width - height) / 2;

                int index = 0;
                for (int i = 0; i < height; i++)
                {
                    for (int j = x; j < x + height; j++)
                    {
                        c [index++] = orig [(i * width) + j];
                    }
                }

                texture = new Texture2D(height, height, TextureFormat.ARGB32, false);
                texture.SetPixels32(c);
                byte[] bytes = texture.EncodeToPNG();
                texture.LoadImage(bytes);
            }

            // The cropped square becomes the stored picture, is saved at once and is shown.
            DataManager.Instance.SetProfileImage(texture);
            DataManager.Instance.SaveData();
            profilePic.mainTexture = texture;
        }

    }

}
