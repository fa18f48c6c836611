/*
 * Holds a player's login name, password hash, Facebook id, optional custom name and picture, and
 * on/off profile options. Save writes them to a binary stream in one fixed order and Load reads
 * them back in the same order, so the two methods must change together. Options are kept in a list
 * and looked up by id with a linear scan. VIDatum pairs a timestamp with a score.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace ZalveTor.BrainVitality {

	public class VIDatum{
		public System.DateTime dateTime;
		public float score;
	}

	public class VIUserData {

		public class ProfileOption {
			
			public bool isEnabled;
			public int optionId = -1;
			
			public ProfileOption () {}
			
			public ProfileOption (int id, bool state) {
				isEnabled = state;
				optionId = id;
			}
			
			public void Save (BinaryWriter bout) {
				bout.Write((short)optionId);
				bout.Write(isEnabled);
			}
			
			/// <summary>
			/// In format 3, a UInt16 length and that many bytes come before the flag; they are
			/// skipped, so optionId stays -1. In any version other than 3 or 4, only the flag is
			/// read.
			/// </summary>
			public void Load (BinaryReader bin, int formatVersion) {
				if (formatVersion == 3) {
					// don't have optionId
					int len = bin.ReadUInt16();
					if (len > 0) {
						bin.ReadBytes(len);
					}
				}
				else if (formatVersion == 4) {
					optionId = bin.ReadInt16();
				}
				isEnabled = bin.ReadBoolean();
			}
		} // class ProfileOption
		
		/// <summary>
		/// Each flag becomes true once its setter runs, even when the value set is empty or null.
		/// Save writes a custom name or image only when its flag is set.
		/// </summary>
		private bool hasCustomUsername = false;
		private bool hasCustomProfileImage = false;
		
		private Texture2D customProfileImage = null;
		private string username = string.Empty;
		private string password = string.Empty;
		private string facebookId = string.Empty;
		private string customUsername = string.Empty;
		
		private List<ProfileOption> profileOptions = new List<ProfileOption>();
		
		
		public string Username {
			get { return username; }
			set { username = value; }
		}
		
		// Stores the MD5 hash of the value, never the text, as ApplicationSettings does. Load
		// assigns the field directly, so a stored hash is not hashed twice.
		public string Password {
			get { return password; }
			set { password = new MD5Encrypt().GetMD5FromString(value); }
		}
		
		public string FacebookID {
			get { return facebookId; }
			set { facebookId = value; }
		}
		
		public bool HasCustomUsername {
			get { return hasCustomUsername; }
		}
		
		public string CustomUsername {
			get { return customUsername; }
			set { customUsername = value; hasCustomUsername = true; }
		}
		
		
		public bool HasCustomProfileImage {
			get { return hasCustomProfileImage; }
		}
		
		public Texture2D CustomProfileImage
		{
			get { return customProfileImage; }
			set { 
				customProfileImage = value;
				hasCustomProfileImage = true;
			}
		}
		
		public List<ProfileOption> ProfileOptions {
			get {return profileOptions; }
		}
		
		/// <summary>
		/// Updates the first option that has this id, or appends a new one, so ids stay unique
		/// while this method is the only thing adding options. For example, with options [(2,
		/// off)], calling SetProfileOption(2, true) turns that option on, and calling
		/// SetProfileOption(5, true) appends (5, on).
		/// </summary>
		public void SetProfileOption(int optionId, bool isEnabled) {
			if (profileOptions == null) {
				profileOptions = new List<ProfileOption>();
			}
			foreach (ProfileOption po in profileOptions) {
				if (po.optionId == optionId) {
					po.isEnabled = isEnabled;
					if (po.optionId < 0) {
						po.optionId = optionId;
					}
					return;
				}
			}
			profileOptions.Add(new ProfileOption(optionId, isEnabled)); // if the option ID is not found in the cache list, add new option
		}
		
		/// <summary>
		/// An id that is not in the list reports false, the same as a disabled option.
		/// </summary>
		public bool IsProfileOptionEnabled(int optionId) {
			if (profileOptions == null) {
				return false;
			}
			foreach (ProfileOption po in profileOptions) {
				if (po.optionId == optionId) {
					return po.isEnabled;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Each string is written as a little-endian UInt16 byte count followed by its UTF-8 bytes.
		/// GetBytes emits no byte order mark, so the name "Ann" becomes 03 00 41 6E 6E. An empty
		/// string writes only 00 00.
		/// </summary>
		public void Save(BinaryWriter bout) {
			// write username
			if (username != string.Empty) {
				byte[] unameBytes = new UTF8Encoding(true).GetBytes(username);
				bout.Write((System.UInt16)unameBytes.Length);
				bout.Write(unameBytes, 0, unameBytes.Length);
			}
			else {
				bout.Write((System.UInt16)0);
			}
			// write password
			if (password != string.Empty) {
				byte[] pwordBytes = new UTF8Encoding(true).GetBytes(password);
				bout.Write((System.UInt16)pwordBytes.Length);
				bout.Write(pwordBytes, 0, pwordBytes.Length);
			}
			else {
				bout.Write((System.UInt16)0);
			}
			// write facebook id
			if (facebookId != string.Empty) {
				byte[] fbIdBytes = new UTF8Encoding(true).GetBytes(facebookId);
				bout.Write((System.UInt16)fbIdBytes.Length);
				bout.Write(fbIdBytes, 0, fbIdBytes.Length);
			}
			else {
				bout.Write((System.UInt16)0);
			}
			
			// write custom username
			bout.Write(hasCustomUsername);
			if (hasCustomUsername) {
				byte[] cnameBytes = new UTF8Encoding(true).GetBytes(customUsername);
				bout.Write((System.UInt16)cnameBytes.Length);
				bout.Write(cnameBytes, 0, cnameBytes.Length);
			}
			// write custom image
			bout.Write(hasCustomProfileImage);
			if (hasCustomProfileImage) {
				// If the flag is set but there is no texture, a zero length is written; Load reads
				// that as no image and clears the flag.
				if (customProfileImage != null) {
					byte[] texBytes = customProfileImage.EncodeToPNG();
					bout.Write((System.UInt32)texBytes.Length);
					bout.Write(texBytes);
				}
				else {
					bout.Write((System.UInt32)0);
				}
			}
			// write profile options
			bout.Write((System.UInt16)profileOptions.Count);
			foreach (ProfileOption po in profileOptions) {
				po.Save(bout);
			}
		} // Save
		
		/// <summary>
		/// Reads the fields in Save's order; formatVersion changes only how each option is read.
		/// Loaded options are appended to the current list, so any options already held are kept
		/// alongside them.
		/// </summary>
		public void Load(BinaryReader bin, int formatVersion) {
			int len = bin.ReadUInt16();
			byte[] stringBytes;

			if (len > 0) {
				stringBytes = bin.ReadBytes(len);
				username = new UTF8Encoding(true).GetString(stringBytes);
			}
			else {
				username = string.Empty;
			}
			len = bin.ReadUInt16();
			if (len > 0) {
				stringBytes = bin.ReadBytes(len);
				password = new UTF8Encoding(true).GetString(stringBytes);
			}
			else {
				password = string.Empty;
			}
			len = bin.ReadUInt16();
			if (len > 0) {
				stringBytes = bin.ReadBytes(len);
				facebookId = new UTF8Encoding(true).GetString(stringBytes);
			}
			else {
				facebookId = string.Empty;
			}
			
			hasCustomUsername = bin.ReadBoolean();
			// When the flag is false, no name bytes follow, and customUsername keeps whatever
			// value it had before Load.
			if (hasCustomUsername) {
				len = bin.ReadUInt16();
				stringBytes = bin.ReadBytes(len);
				customUsername = new UTF8Encoding(true).GetString(stringBytes);
			}
			
			hasCustomProfileImage = bin.ReadBoolean();
			if (hasCustomProfileImage) {
				uint imgLen = bin.ReadUInt32();
				if (imgLen > 0) {
					byte[] imgBytes = bin.ReadBytes((int)imgLen);
					try {
						// LoadImage replaces the texture's size and pixels with those of the
						// decoded image, so the starting size of 128x128 does not limit the
						// picture.
						customProfileImage = new Texture2D(128, 128);
						customProfileImage.LoadImage(imgBytes);
					}
					catch (System.Exception e) {
						Debug.Log("Error loading profile image: " + e.ToString());
						// The flag stays true here, so the next Save writes a zero length, and the
						// Load after that clears the flag.
						customProfileImage = null;
					}
				}
				else {
					hasCustomProfileImage = false;
					customProfileImage = null;
				}
			}
			
			// The count is read as a UInt16 to match Save, and each option is then read according
			// to formatVersion.
			uint optionsCount = bin.ReadUInt16();
			for (int i = 0; i < optionsCount; i++) {
				ProfileOption po = new ProfileOption();
				po.Load(bin, formatVersion);
				profileOptions.Add(po);
			}
			
		} // Load
		
	} // class VIUserData
	
} // namespace ZalveTor.BrainVitality
