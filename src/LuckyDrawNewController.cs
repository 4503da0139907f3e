/*
 * Toggles two indicator objects per tube from a count: the silver pair for tube 2001 and the gold
 * pair for any other ID.
 */
using UnityEngine;

public class LuckyDrawNewController : MonoBehaviour {
	public GameObject silver_new1;
	public GameObject silver_new2;
	public GameObject gold_new1;
	public GameObject gold_new2;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void DrawNewController(int drawname, int drawnum)
	{
		if(drawname == 2001)
		{
			if(drawnum >= 1)
			{
				silver_new1.SetActive(true);
			}
			else
			{
				silver_new1.SetActive(false);
			}
			// new1 shows for a count of 1 or more and new2 from 9, so a count of 5 shows only
			// new1.
			if(drawnum >= 9)
			{
				silver_new2.SetActive(true);
			}
			else
			{
				silver_new2.SetActive(false);
			}
		}
		else
		{
			if(drawnum >= 1)
			{
				gold_new1.SetActive(true);
			}
			else
			{
				gold_new1.SetActive(false);
			}
			if(drawnum >= 9)
			{
				gold_new2.SetActive(true);
			}
			else
			{
				gold_new2.SetActive(false);
			}
		}

	}
}
