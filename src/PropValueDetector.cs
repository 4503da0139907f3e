/// <summary>
/// Pairs an optional predicate with a callback for property changes: when no predicate is set or it
/// accepts the change, the callback's return becomes the value to store; otherwise the new value
/// passes through unchanged.
/// </summary>
public class PropValueDetector
{

    private PropChangeCallback changeCallback = null;
    private PropChangeDetector changeDetector = null;

    public PropValueDetector(PropChangeDetector detector, PropChangeCallback callback)
    {
        changeCallback = callback;
        changeDetector = detector;
        if (changeCallback == null)
        {
            OutLog.Instance.LogError("PropChangeCallback cannot assign to null.");
        }
    }

    public object ValueChanged(UnitProperty prop, object origValue, object newValue, int instigator)
    {
        if (changeDetector == null || changeDetector(prop, origValue, newValue))
        {
            return changeCallback(prop, origValue, newValue, instigator);
        }
        return newValue;
    }
}
