/*
 * Shows the first num star sprites and shifts the row half a spacing for each hidden star; with 5
 * sprites, num 3 and starDistance 40, x becomes 40.
 */
using UnityEngine;

public class UIAllyToSoulStone_RarityStarsMgr : MonoBehaviour
{
	[SerializeField]
	private UISprite[] sprite_Stars;

	[SerializeField]
	private Transform tf_StarsParent;

	[SerializeField]
	private float starDistance;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void SetStarNum(int num)
	{
		for (int i = 0; i < sprite_Stars.Length; i++)
		{
			sprite_Stars[i].enabled = (i < num);
		}

		tf_StarsParent.localPosition = new Vector3(starDistance * 0.5f * (sprite_Stars.Length - num), 0, 0);
	}

}
