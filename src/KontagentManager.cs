using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's use of the Kontagent analytics SDK: the session, the device information and the
/// tutorial steps. Other events go to KontagentBinding.customEvent straight from the screens.
/// </summary>
public class KontagentManager
{
    /// <summary>
    /// Where the game's config INI (TempleData.configINI, which also gives the Facebook id) keeps
    /// the Kontagent API key.
    /// </summary>
    const string ApiKeySection = "Kontagent";
    const string ApiKeyName = "APIKey";

    private static KontagentManager _instance;

    public static KontagentManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new KontagentManager();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Starts the analytics session, with the API key from the config INI; without a key no
    /// session starts.
    /// </summary>
    public void SectionStart()
    {
        INIData ini = TempleData.Instance.configINI;
        string apiKey = ini == null ? string.Empty : ini.GetStringByKey(ApiKeyName, ApiKeySection);
        if (string.IsNullOrEmpty(apiKey))
        {
            Debug.LogWarning("Kontagent: no API key in the config, the session is not started");
            return;
        }
        KontagentBinding.startSession(apiKey, false);
    }

    /// <summary>
    /// Reports the device at the start of the app.
    /// </summary>
    public void AppStart()
    {
        KontagentBinding.sendDeviceInformation(null);
    }

    /// <summary>
    /// Reports that the player reached a tutorial step; the step name is the event name.
    /// </summary>
    public void DoOneTutorialStep(string stepName)
    {
        Dictionary<string, string> eventParams = new Dictionary<string, string>();
        eventParams.Add("st1", "TUTORIAL");
        eventParams.Add("st2", stepName);
        KontagentBinding.customEvent(stepName, eventParams);
    }
}
