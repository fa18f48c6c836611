using UnityEngine;

public class BVIService
{
	/// <summary>
	/// Sent with every request as the app_version header.
	/// </summary>
	public static string APP_VERSION = "0.8.0";
	public static string Schema = "https";
	public static string Host = "app.sample-service.example";
	
	public static string StatServiceUrl = "/Plugins/BVI/Stat.ashx";
	public static string SubmitDataServiceUrl = "/Plugins/BVI/SubmitData.ashx";
	public static string GeneralDataServiceUrl = "/Plugins/BVI/GeneralData.ashx";
	public static string ProfileServiceUrl = "/Plugins/BVI/Profile.ashx";
	public static string LoginServiceUrl = "/Plugins/BVI/Login.ashx";
	public static string SignUpServiceUrl = "/Plugins/BVI/SignUp.ashx";
}
