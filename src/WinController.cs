/*
 * Drives a win panel's display from outside calls. It shows or hides the panel by moving it,
 * writes the current and best scores into labels, and hides lotus objects past a count. It also
 * toggles the share button and the key and scroll sprites, and hands out the reward item array.
 * Each setter acts only on its own serialized reference.
 */
using UnityEngine;

public class WinController : MonoBehaviour 
{
	[SerializeField] private UILabel currentScore;
	[SerializeField] private UILabel bestScore;
	[SerializeField] private GameObject[] lotuses;
	[SerializeField] private UISprite sprite_KeyItem;
	[SerializeField] private UISprite sprite_ScrollItem;
    [SerializeField] private FeedBackItemCtrl[] rewardItems;
    [SerializeField] private GameObject shareButton;

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update() 
	{
	}

	public void ShowWinPanel(bool show = true)
	{
		// Hiding moves the panel 10000 units up and leaves it active.
		transform.localPosition = show? Vector3.zero : new Vector3(0,10000,0);
	}

	public void SetCurrentScore(int score)
	{
		currentScore.text = score.ToString ();
	}

	public void SetBestScore(int score)
	{
		bestScore.text = score.ToString ();
	}

	public void SetLotusCount(int count)
	{
		// Only calls SetActive(false), so lower indices keep their state; count 2 with 3 lotuses
		// hides index 2 only.
		for(int i=0; i<lotuses.Length; i++) {
			if(i >= count){
				lotuses[i].SetActive(false);
			}
		}
	}

	public FeedBackItemCtrl[] GetRewardItems()
	{
		return rewardItems;
	}

    public void ShowShareButton(bool show)
	{
        shareButton.SetActive(show);
	}

	public void ShowKeyItem(bool show)
	{
		sprite_KeyItem.enabled = show;
	}
	
	public void ShowScrollItem(bool show)
	{
		sprite_ScrollItem.enabled = show;
	}

}
