/// <summary>
/// The state of a hero ability's train button.
/// </summary>
public enum TrainStatus
{
    /// <summary>The ability can be trained now.</summary>
    CanTrainning,
    /// <summary>Training is under way; gems can finish it at once.</summary>
    InTrainning,
    /// <summary>Not unlocked yet.</summary>
    LockedStatus,
    /// <summary>Training needs gems.</summary>
    GemStatus,
}
