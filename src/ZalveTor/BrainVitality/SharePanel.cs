/*
 * Shows the just-submitted score, the daily average and a recommendation, and offers sharing.
 * Start subscribes to DataManager's score and recommendation events once. Each activation takes
 * over the daily-average callback and resets the view to its loading state. The recommendation
 * callback stops the loading animation, shows the text and share buttons, and loads the image in
 * the background, revealing it only once it has loaded.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace ZalveTor.BrainVitality
{
	public class SharePanel : BasePanel
	{
		public UILabel currentBVILabel;
		public UILabel averageBVILabel;
		
		public UILabel recommendationLabel;
		
		private float currentBVI;
		private float averageBVI;

		public UITexture image;

		public UISprite loadingAnimation;
		public GameObject connectionError;
		public GameObject header;
		public GameObject score;
		public GameObject twitterButton;
		public GameObject fbButton;
		
		private const string TWITTER_ADDRESS = "http://twitter.com/intent/tweet";
		private const string TWEET_LANGUAGE = "en";
		private string twitterMessage = "@sample_account My current Brain Vitality Index is {0:0.0}";
		
		public List<Texture2D> calmnessImages = new List<Texture2D>();
		
		protected override void Start()
		{
			base.Start();
			DataManager.Instance.onScoreSent += OnScoreSent;
			DataManager.Instance.onFetchRecommendation += OnFetchRecommendation;
			
			loadingAnimation.gameObject.SetActive(false);
		}
		
		protected override void OnActivate ()
		{
			// Assigned with =, so each activation replaces any other listener on the daily-average
			// callback.
			DataManager.Instance.onFetchDailyAverage = OnAverageUpdated;
			loadingAnimation.gameObject.SetActive(true);
			twitterButton.SetActive(false);
			fbButton.SetActive(false);
			connectionError.SetActive(false);
			header.SetActive(true);
			score.SetActive(true);
			
			recommendationLabel.gameObject.SetActive(false);
			image.gameObject.SetActive(false);
		}
		
		protected override void OnDeactivate ()
		{
			loadingAnimation.gameObject.SetActive(false);
			recommendationLabel.gameObject.SetActive(false);
			image.gameObject.SetActive(false);
		}
		
		public void OnFacebookButtonPressed()
		{
			FacebookManager.Instance.ShareCurrentBVI(this.currentBVI);
		}
		
		public void OnTwitterButtonPressed()
		{
			// One decimal place, e.g. a score of 7 gives "...Index is 7.0".
			string twitterMessageText = string.Format(twitterMessage, currentBVI);
			// The text and language are URL-escaped and passed as query parameters to the tweet
			// intent page, which opens outside the app.
			Application.OpenURL(TWITTER_ADDRESS + "?text=" + WWW.EscapeURL(twitterMessageText) + "&lang=" + 
			                    WWW.EscapeURL(TWEET_LANGUAGE));
		}
		
		public void OnAverageUpdated(float average)
		{
			this.averageBVI = average;
			averageBVILabel.text = string.Format("{0:0.0}", averageBVI);
		}
		
		public void OnScoreSent(float score)
		{
			this.currentBVI = score;
			currentBVILabel.text = string.Format("{0:0.0}", score);
		}
		
		public void OnFetchRecommendation(string recommedation, string imgURL)
		{
			loadingAnimation.gameObject.SetActive(false);
			//load recommend text	
			recommendationLabel.text = recommedation;
			recommendationLabel.gameObject.SetActive(true);
			twitterButton.SetActive(true);
			fbButton.SetActive(true);
			
			image.gameObject.SetActive(false);
			// A blank texture of the widget's size is assigned first; the coroutine then fills it
			// in place.
			Texture2D loadImage = new Texture2D(image.width, image.height, TextureFormat.ARGB32, false);
			image.mainTexture = loadImage;
			//load img
			StartCoroutine(LoadImageFromURL(loadImage, imgURL));
		}
		
		private IEnumerator LoadImageFromURL(Texture2D texture, string url)
		{
			// The given URL is a path appended to Schema and Host.
			string serviceUrl = string.Format("{0}://{1}{2}", BVIService.Schema, BVIService.Host, url);
			Debug.Log(serviceUrl);
			WWW imgWWW = new WWW(serviceUrl);

			yield return imgWWW;
			// On failure the image stays hidden and only the error is logged.
			if(!string.IsNullOrEmpty( imgWWW.error))
			{
				// an error occurred while retrieving data
				Debug.Log(imgWWW.error);
			}
			else
			{
				imgWWW.LoadImageIntoTexture(texture);
				image.gameObject.SetActive(true);
				//showing image only when its done loading
			}
		}
		
		public void ShowConnectionError()
		{
			connectionError.SetActive(true);
			header.SetActive(false);
			score.SetActive(false);
			twitterButton.SetActive(false);
			fbButton.SetActive(false);
			recommendationLabel.text = "An error occurred while connecting to the server. Your BVI score could not be uploaded. Please ensure you have a WiFi or phone signal and try again.";
		}
	}
}
