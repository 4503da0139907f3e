using UnityEngine;

/// <summary>
/// Holds the sprites used by a cut scene; it has no behaviour of its own.
/// </summary>
public class CutSceneDialugue : MonoBehaviour
{
	public UISprite[] cutSceneSprites;

	public CutSceneDialugue ()
	{
	}
	
	// Use this for initialization
	void Start ()
	{
	
	}
}
