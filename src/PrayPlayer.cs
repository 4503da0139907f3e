/// <summary>
/// A friend who can pray for a bomb: the player's platform friend (or a built-in hero) as the
/// game server knows it. use_status is 0 free, 1 praying for the bomb of bomb_type (1 to 4), 2
/// resting; remainTime is the seconds left of that. flag is 1 while the friend is on the
/// player's current friend list. A picUrl longer than 30 characters is a picture address,
/// otherwise a sprite name.
/// </summary>
public class PrayPlayer
{
    public string id;
    public string name;
    public string picUrl;
    public int flag;
    public int friend_type;
    public int bomb_type;
    public int use_status;
    public int remainTime;
}
