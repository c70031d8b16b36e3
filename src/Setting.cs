using AvoEx;

/// <summary>
/// The player's local settings, kept in EncryptPrefs under the keys the popups write.
/// </summary>
public class Setting
{
	public bool SOUND;
	public bool VIBRATE;
	public bool CHAT;
	public bool NOTIFICATION;
	public int LANGUAGE;
	public bool ISLANGUAGE_MODIF;
	public bool TUTORIAL;
	// "year/month/day" of the day the notice / event popup was hidden, "0/0/0" when shown.
	public string NOTICE_TIME;
	public string EVENT1_TIME;

	public static Setting Load()
	{
		Setting setting = new Setting();
		setting.SOUND = EncryptPrefs.GetInt("SOUND", 1) != 0;
		setting.VIBRATE = EncryptPrefs.GetInt("VIBRATE", 1) != 0;
		setting.CHAT = EncryptPrefs.GetInt("CHAT", 1) != 0;
		setting.NOTIFICATION = EncryptPrefs.GetInt("NOTIFICATION", 1) != 0;
		setting.LANGUAGE = EncryptPrefs.GetInt("LANGUAGE", 0);
		setting.ISLANGUAGE_MODIF = EncryptPrefs.GetInt("ISLANGUAGEMODIF", 0) != 0;
		setting.TUTORIAL = EncryptPrefs.GetInt("TUTORIAL", 1) != 0;
		setting.NOTICE_TIME = EncryptPrefs.GetString("NOTICE", "0/0/0");
		setting.EVENT1_TIME = EncryptPrefs.GetString("EVENT1", "0/0/0");
		return setting;
	}
}
