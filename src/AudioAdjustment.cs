/// <summary>
/// One row of the SoundMix table: how a clip plays. time is in seconds (a negative time is a start
/// delay) and volume from 0 to 1.
/// </summary>
public class AudioAdjustment
{
    public int id;
    public string sourceID;
    public float time;
    public float volume;
}
