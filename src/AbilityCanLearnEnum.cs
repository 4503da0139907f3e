/// <summary>
/// Values are fixed at 0 to 2, so reordering the members keeps the same codes.
/// </summary>
public enum AbilityCanLearnEnum
{
    /// <summary>
    /// 条件不满足，灰色.
    /// </summary>
    Lock = 0,
    /// <summary>
    /// 可学.
    /// </summary>
    CanLearn = 1,
    /// <summary>
    /// 已经学习了
    /// </summary>
    HadLearned = 2
}
