using UnityEngine;

/// <summary>
/// The game's log: every line goes to the engine's log (UnityEngine.Debug).
/// </summary>
public class OutLog
{
    private static OutLog _instance;

    public static OutLog Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new OutLog();
            }
            return _instance;
        }
    }

    public void Log(object message)
    {
        Debug.Log(message);
    }

    public void LogError(object message)
    {
        Debug.LogError(message);
    }

    /// <summary>
    /// Writes the arguments on one line, separated by spaces.
    /// </summary>
    public void printf(params object[] args)
    {
        Debug.Log(string.Join(" ", args));
    }
}
