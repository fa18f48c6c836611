/*
 * Holds the remember-email and remember-password choices with their values, and writes or reads
 * them on a binary stream. Each flag is stored as a bool, followed, only when true, by a UInt16
 * byte length and the UTF-8 bytes of its value.
 */
using UnityEngine;
using System;

namespace ZalveTor.BrainVitality
{
    public class ApplicationSettings
    {
        private bool rememberEmail;
        private bool rememberPassword;
        private string rememberedEmail = string.Empty;
        private string rememberedPassword = string.Empty;

        public ApplicationSettings()
        {
            rememberEmail = false;
            rememberPassword = false;
            rememberedEmail = string.Empty;
            rememberedPassword = string.Empty;
        }

        public bool RememberEmail
        {
            get { return rememberEmail; }
            set { rememberEmail = value; }
        }

        public bool RememberPassword
        {
            get { return rememberPassword; }
            set { rememberPassword = value; }
        }

        public string RememberedEmail
        {
            get { return rememberedEmail; }
            set { rememberedEmail = value; }
        }

        /// <summary>
        /// The setter stores what MD5Encrypt.GetMD5FromString returns for the value, not the value
        /// itself.
        /// </summary>
        public string RememberedPassword
        {
            get { return rememberedPassword; }
            set 
            {    
                 MD5Encrypt md5 = new MD5Encrypt();
                 rememberedPassword = md5.GetMD5FromString(value);
            }
               
         }


        public void Save(System.IO.BinaryWriter bout)
        {
            bout.Write(rememberEmail);
            if (rememberEmail)
            {
                // GetBytes adds no byte-order mark, so this and Encoding.UTF8 produce the same
                // bytes.
                byte[] buffer = 
                    new System.Text.UTF8Encoding(true).GetBytes(rememberedEmail);
                // The length is cast to UInt16, so the prefix holds the byte count modulo 65536.
                bout.Write((UInt16) buffer.Length);
                bout.Write(buffer, 0, buffer.Length);    
            }

            bout.Write(rememberPassword);
            if (rememberPassword)
            {
                byte[] buffer =
                    System.Text.Encoding.UTF8.GetBytes(RememberedPassword);
                bout.Write((UInt16)buffer.Length);
                bout.Write(buffer, 0, buffer.Length);
            }
        }

        /// <summary>
        /// Must read in the order Save writes. When a flag is false, its value is not in the stream
        /// and the field keeps its current contents.
        /// </summary>
        public void Load(System.IO.BinaryReader bin, int formatVersion)
        {
            rememberEmail = bin.ReadBoolean();
            if (rememberEmail)
            {
                int length = bin.ReadUInt16();
                byte[] buffer = bin.ReadBytes(length);
                rememberedEmail =
                    new System.Text.UTF8Encoding(true).GetString(buffer);  
            }


            rememberPassword = bin.ReadBoolean();
            if (rememberPassword)
            {
                int length = bin.ReadUInt16();
                byte[] buffer = bin.ReadBytes(length);
                // Assigns the field directly, so the loaded text is not passed through MD5Encrypt
                // again.
                rememberedPassword = System.Text.Encoding.UTF8.GetString(buffer);
            }
        }
    }
}
