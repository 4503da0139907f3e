using UnityEngine;

/// <summary>
/// Log lines meant for an on-screen log, in a colour. There is no on-screen log, so each line
/// goes to the engine's log, without the colour.
/// </summary>
public class MKGUILog
{
    private static MKGUILog _instance;

    public static MKGUILog Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MKGUILog();
            }
            return _instance;
        }
    }

    public void PrintLog(string message)
    {
        Debug.Log(message);
    }

    public void PrintLog(string message, Color color)
    {
        Debug.Log(message);
    }
}
