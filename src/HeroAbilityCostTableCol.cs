using System;

/// <summary>
/// A row of HeorProperty's ability cost list; no script reads its columns.
/// </summary>
[Serializable]
public class HeroAbilityCostTableCol
{
}
