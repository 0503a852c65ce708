/*
 * Each context-menu command removes a fixed set of PlayerPrefs keys, so that setting is gone when
 * next read; deleting a key that is absent does nothing.
 */
using UnityEngine;

public class PlayerPrefsManager : MonoBehaviour 
{
	[ContextMenu("Delete Language")]
	void DeleteLanguageSettings()
	{
		PlayerPrefs.DeleteKey("Language");
        PlayerPrefs.DeleteKey("NeverAskLangAgain2");
    }

	[ContextMenu("Delete Account")]
	void DeleteAccountSettings() 
	{
		PlayerPrefs.DeleteKey("email");
		PlayerPrefs.DeleteKey("password");
        PlayerPrefs.DeleteKey("facebookKey");
		PlayerPrefs.DeleteKey("pseudo");
	}

    [ContextMenu("Delete Photon Region")]
    void DeleteRegionSettings()
    {
        PlayerPrefs.DeleteKey("PreferedRegion");
    }

    [ContextMenu("Delete Tuto Done")]
    void DeleteTutoKey()
    {
        PlayerPrefs.DeleteKey("TutoDone");
    }

    [ContextMenu("Delete ALL")]
	void DeleteAllSettings() 
	{
		// Removes every PlayerPrefs key stored for this application, including keys not named in
		// the commands above.
		PlayerPrefs.DeleteAll();
	}
}
