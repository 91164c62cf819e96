/*
 * Reads a channel identifier from the JSON text asset AppChannel in Resources on first access and
 * caches it. hasChannel is false when the identifier is null or empty.
 */
using UnityEngine;

[System.Serializable]
public class AppChannel{

	[SerializeField]
	private string _channelID;

	private static AppChannel _instance;

	public static string channelID{
		get {
			return Get()._channelID;
		}
	}

	public static bool hasChannel{
		get {
			return !string.IsNullOrEmpty(Get()._channelID);
		}
	}

	public static AppChannel Create(string channelID ) {

		return 
			new AppChannel {
			_channelID = channelID
		};
	}

	static AppChannel Get() {
		if (_instance == null) {
			var text = Resources.Load<TextAsset> ("AppChannel");
			_instance = JsonUtility.FromJson<AppChannel> (text.text);
		}
		return _instance;
	}
}
