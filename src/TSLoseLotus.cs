/*
 * Replays the red frame's alpha tween from its start each time PlayLoseLotusEffect is called.
 */
using UnityEngine;

public class TSLoseLotus : MonoBehaviour 
{
	[SerializeField]
	private UISprite	sprite_RedFrame ;
	
	void Start () 
	{
	
	}
	
	void Update () 
	{
	
	}
	
	public void PlayLoseLotusEffect () 
	{
		TweenAlpha alpha = sprite_RedFrame.GetComponent< TweenAlpha >() ;
		alpha.ResetToBeginning() ;
		alpha.PlayForward() ;
	}
}
