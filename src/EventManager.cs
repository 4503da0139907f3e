using UnityEngine;

/// <summary>
/// Announces what the popups and menus do ("Message_onOpenPopupPanel", "Message_onClosePopup",
/// "Message_onExitTemple", "Message_SelectTempleItem"). No script of the game listens for these
/// events, so each one is written to the log and goes no further.
/// </summary>
public class EventManager
{
    private static EventManager _instance;

    public static EventManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new EventManager();
            }
            return _instance;
        }
    }

    public void dispatchEvent(string eventName, object data)
    {
        OutLog.Instance.Log("Event " + eventName + (data == null ? string.Empty : " : " + data));
    }
}
