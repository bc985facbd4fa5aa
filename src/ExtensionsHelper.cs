/*
 * Records two flags per extension, whether it was bought and whether the player has it switched
 * on. Each flag is kept both in the shared PreferencesEdit singleton and in PlayerPrefs as 1 or 0.
 * SetPurchaseStatus writes the bought flag and use writes the switched-on flag. Both methods set
 * the singleton field first and then save that field's value under a fixed PlayerPrefs key.
 */
using Call911.General;
using UnityEngine;

public class ExtensionsHelper
{
    public enum EXTENSION_TYPE
    {
        FIRST_RESPONSE_DLC = 0,
        SPECIAL_RESOURCES_DLC = 1
    }
    
    public static void SetPurchaseStatus(EXTENSION_TYPE extensionType, bool status)
    {
        switch (extensionType)
        {
            case EXTENSION_TYPE.FIRST_RESPONSE_DLC:
            {
                if (Singleton<PreferencesEdit>.instance != null)
                {
                    Singleton<PreferencesEdit>.instance.isFirstResponseDlcPurchased = status;
                }
                // The saved value is read back from the singleton rather than taken from status,
                // so PlayerPrefs mirrors the in-memory field.
                PlayerPrefs.SetInt("isFirstResponseDlcPurchased",
                    Singleton<PreferencesEdit>.instance.isFirstResponseDlcPurchased ? 1 : 0);
                break;
            }

            case EXTENSION_TYPE.SPECIAL_RESOURCES_DLC:
            {
                if (Singleton<PreferencesEdit>.instance != null)
                {
                    Singleton<PreferencesEdit>.instance.isSpecialResourcesDlcPurchased = status;
                }
                PlayerPrefs.SetInt("isSpecialResourcesDlcPurchased",
                    Singleton<PreferencesEdit>.instance.isSpecialResourcesDlcPurchased ? 1 : 0);
                break;
            }
        }
    }

    public static void use(EXTENSION_TYPE extensionType, bool unlock)
    {
        switch (extensionType)
        {
            case EXTENSION_TYPE.FIRST_RESPONSE_DLC:
            {
                if (Singleton<PreferencesEdit>.instance != null)
                {
                    Singleton<PreferencesEdit>.instance.isFirstResponseDLC = unlock;
                }
                // These keys differ from those in SetPurchaseStatus only by lacking the Purchased
                // suffix, so the bought state and the enabled state are stored apart.
                PlayerPrefs.SetInt("isFirstResponseDlc", Singleton<PreferencesEdit>.instance.isFirstResponseDLC ? 1 : 0);
                break;
            }

            case EXTENSION_TYPE.SPECIAL_RESOURCES_DLC:
            {
                if (Singleton<PreferencesEdit>.instance != null)
                {
                    Singleton<PreferencesEdit>.instance.isSpecialResourcesDLC = unlock;
                }
                PlayerPrefs.SetInt("isSpecialResourcesDlc", Singleton<PreferencesEdit>.instance.isSpecialResourcesDLC ? 1 : 0);
                break;
            }
        }
    }
}
