using System.Security.Cryptography;
using System.Text;

public class MD5Encrypt
{
	/// <summary>
	/// The MD5 of the UTF-8 bytes as 32 lowercase hex digits.
	/// </summary>
	public string GetMD5FromString(string text)
	{
		byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(text));
		StringBuilder hex = new StringBuilder();
		foreach (byte b in hash)
		{
			hex.Append(b.ToString("x2"));
		}
		return hex.ToString();
	}
}
