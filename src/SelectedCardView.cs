/*
 * A card list whose grid InitSelectedCardView finds and empties. Selecting a card passes it to the
 * select panel with false before running the base selection.
 */
using UnityEngine;

public class SelectedCardView : CardListViewBase
{
	public SelectedCardView ()
	{
	}

	// Use this for initialization
	void Start ()
	{
		base.Start ();
		if (GridGO == null) {
			OutLog.Instance.LogError ("GridGO  == null");
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}


	public void InitSelectedCardView ()
	{ 
		GridGO = GetComponentInChildren<UIGrid> ().gameObject;

		// Every grid child is destroyed. Destroy takes effect at the end of the frame, so the old
		// cards remain until then.
		foreach (Transform t in GridGO.transform) {
			Destroy (t.gameObject);
		}
	}

	public override void OnSelect (GameObject go)
	{ 
		OutLog.Instance.Log ("SelectedCardView");
		selectCardPanel.SelectAndDeSelectCard (go, false);
		base.OnSelect (go);
	}

}
