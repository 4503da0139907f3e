using System;

/// <summary>
/// A row of HeorProperty's ability list; no script reads its columns.
/// </summary>
[Serializable]
public class AbilityCol
{
}
