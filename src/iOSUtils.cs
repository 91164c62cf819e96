using UnityEngine;

public class iOSUtils {
	
	/// <summary>
	/// Builds an app store download address by inserting the given app ID.
	/// </summary>
	public static string GetAppDownloadUrl(string appID) {
		return string.Format ("https://itunes.apple.com/app/id{0}", appID);
	}
}
