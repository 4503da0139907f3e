using UnityEngine;

/// <summary>
/// Refreshes the "new" badge of the hero tab once an ability marked new has been looked at,
/// learned or unlocked: the badges of tab 0 check again what is still new. Made with new where
/// needed, so it holds nothing itself.
/// </summary>
public class HeroShowNew
{
	public void UpHeroNewController()
	{
		foreach (shownew badge in Object.FindObjectsOfType<shownew>())
		{
			if (badge.tempname != null && badge.tempname.buttomId == 0)
			{
				// The badge works out what it shows when it starts; that check runs again.
				badge.SendMessage("Start", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
