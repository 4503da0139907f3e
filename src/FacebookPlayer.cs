/// <summary>
/// A Facebook friend on a bomb's prayer seats (BombView1.prayList). The prayer friends are kept
/// as PrayPlayer; no script reads anything of this one.
/// </summary>
public class FacebookPlayer
{
}
