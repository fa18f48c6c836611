// Stand-in for the Etcetera Android plug-in, a device plug-in: notifications and the web view are
// printed; the camera is a file of the asked-for name in Application.persistentDataPath.
using System;
using System.IO;
using UnityEngine;

public static class EtceteraAndroid
{
	private static int lastNotificationId;

	public static int scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData)
	{
		lastNotificationId++;
		Console.WriteLine("scheduleNotification {0}: {1} / {2}, in {3} s", lastNotificationId, title, subtitle, secondsFromNow);
		return lastNotificationId;
	}

	public static void cancelNotification(int notificationId) { Console.WriteLine("cancelNotification " + notificationId); }

	public static void showWebView(string url) { Console.WriteLine("showWebView: " + url); }

	public static void promptToTakePhoto(string name)
	{
		string path = Path.Combine(Application.persistentDataPath, name);
		if (File.Exists(path)) EtceteraAndroidManager.RaisePhotoChooserSucceeded(path);
		else Console.WriteLine("promptToTakePhoto: no photo was taken");
	}

	/// <summary>Scales the PNG at the path by the factor, nearest pixel, and writes it back.</summary>
	public static void scaleImageAtPath(string path, float scale)
	{
		Texture2D source = textureFromFileAtPath(path);
		var scaled = new Texture2D(Math.Max(1, (int)(source.width * scale)), Math.Max(1, (int)(source.height * scale)));
		Color32[] from = source.GetPixels32(), to = new Color32[scaled.width * scaled.height];
		for (int y = 0; y < scaled.height; y++)
			for (int x = 0; x < scaled.width; x++)
				to[y * scaled.width + x] = from[(int)(y / scale) * source.width + (int)(x / scale)];
		scaled.SetPixels32(to);
		File.WriteAllBytes(path, scaled.EncodeToPNG());
	}

	public static Texture2D textureFromFileAtPath(string path)
	{
		var texture = new Texture2D(1, 1);
		texture.LoadImage(File.ReadAllBytes(path));
		return texture;
	}
}

public class EtceteraAndroidManager
{
	public static event Action<string> albumChooserSucceededEvent;
	public static event Action<string> photoChooserSucceededEvent;

	internal static void RaisePhotoChooserSucceeded(string path)
	{
		if (photoChooserSucceededEvent != null) photoChooserSucceededEvent(path);
	}
}
