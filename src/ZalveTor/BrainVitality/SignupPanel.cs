/*
 * Collects an email and a twice-typed password, validates them and asks DataManager to sign up,
 * sending the string from MD5Encrypt in place of the typed password. While the request runs, the
 * inputs are disabled and a loading animation shows. OnLogin is registered with DataManager only
 * while the panel is active. It re-enables the inputs, then either saves the remember choices and
 * switches panels or shows the returned message.
 */
using System;
using System.Net.Mail;

namespace ZalveTor.BrainVitality
{
	public class SignupPanel : BasePanel 
	{
		public UIInput userEmail;
		public UIInput userPassword;
		public UIInput userPasswordCheck;
		public UILabel errorLabel;
		public BasePanel dispalyOnLogin;
		public UIButton signupButton;
		public UIButton cancelButton;
		public UIToggle rememberEmail;
		public UIToggle rememberPassword;
		public UISprite loadingAnimation;

		private string encryptedSignupPassword = string.Empty;
		private string unencryptedSignupPassword = string.Empty;
		
		protected override void Start()
		{
			base.Start();
			ResetFields();
		}
		
		public static bool IsEmail(string email)
		{
    		try 
			{
				var addr = new MailAddress(email);
        		return addr.Address == email;
    		}
    		catch 
			{
        		return false;
    		}
		}
		
		protected override void OnActivate()
		{
			ResetFields();
			DataManager.Instance.onDataManagerLogin = OnLogin;
		}
		protected override void OnDeactivate()
		{
			ResetFields();
			// Unregistered on deactivate, so OnLogin is set only while the panel is shown.
			DataManager.Instance.onDataManagerLogin = null;
			loadingAnimation.gameObject.SetActive(false);
		}
		
		private void ResetFields()
		{
			errorLabel.text = string.Empty;
			signupButton.collider.enabled = true;
			userEmail.collider.enabled = true;
			userPassword.collider.enabled = true;
			userPasswordCheck.collider.enabled = true;
			rememberEmail.collider.enabled = true;
			rememberPassword.collider.enabled = true;
			loadingAnimation.gameObject.SetActive(false);
			
			userEmail.value = string.Empty;
			userPassword.value = string.Empty;
			userPasswordCheck.value = string.Empty;
			// The label on each input's object is reset to its placeholder text.
			UILabel label = userEmail.gameObject.GetComponent<UILabel>();
			label.text = "Email Address";
			label = userPassword.gameObject.GetComponent<UILabel>();
			label.text = "Password";
			label = userPasswordCheck.gameObject.GetComponent<UILabel>();
			label.text = "Re-enter Password";
			rememberEmail.value = false;
			rememberPassword.value = false;
		}
		
		public void OnSignupButtonPressed()
		{
			
			// Only the email is trimmed; passwords are used as typed.
			string email = userEmail.value.Trim();
			string password = userPassword.value;
			string passwordCheck = userPasswordCheck.value;
			errorLabel.text = string.Empty;
			// Checks stop at the first failure, so only one message shows at a time.
			if (email.Length <= 0 || !IsEmail(email))
			{
				errorLabel.text = "Enter your email address";
				return;
			}
			if (password.Length <= 0) 
			{
				errorLabel.text = "Enter a password";
				return;
			}
			if (password.CompareTo(passwordCheck) != 0) 
			{
				errorLabel.text = "Passwords do not match";
				return;
			}

			signupButton.collider.enabled = false;
			userEmail.collider.enabled = false;
			userPassword.collider.enabled = false;
			userPasswordCheck.collider.enabled = false;
			rememberEmail.collider.enabled = false;
			rememberPassword.collider.enabled = false;
			loadingAnimation.gameObject.SetActive(true);
			
			// The plain password is kept until OnLogin, which stores it only if remember-password
			// is ticked.
			unencryptedSignupPassword = password;
			MD5Encrypt md5 = new MD5Encrypt();
			encryptedSignupPassword = md5.GetMD5FromString(password);
			
			DataManager.Instance.Signup(email, encryptedSignupPassword);
			FacebookManager.Instance.Initialize();
		}
		
		public void OnCancelButtonPressed()
		{		
			GameManager.Instance.SwitchPanel("Panel Splash");
		}

		public void OnLogin(bool success, string message)
		{
			signupButton.collider.enabled = true;
			userEmail.collider.enabled = true;
			userPassword.collider.enabled = true;
			userPasswordCheck.collider.enabled = true;
			rememberEmail.collider.enabled = true;
			rememberPassword.collider.enabled = true;
			loadingAnimation.gameObject.SetActive(false);
			if (success)
			{
				ApplicationSettings settings = new ApplicationSettings();
				settings.RememberEmail = rememberEmail.value;
				if (rememberEmail.value) settings.RememberedEmail = userEmail.value;
				settings.RememberPassword = rememberPassword.value;
				// Settings are built fresh, so an unticked choice leaves its remembered value
				// unset.
				if (rememberPassword.value) settings.RememberedPassword = unencryptedSignupPassword;
				DataManager.Instance.Settings = settings;
				
				// Switches to whichever panel's object name was set in dispalyOnLogin.
				GameManager.Instance.SwitchPanel(dispalyOnLogin.gameObject.name);
			}
			else
			{
				errorLabel.text = message;
			}
		}
		
		public void ClearErrorMessage()
		{
			errorLabel.text = string.Empty;
		}
	}
}
