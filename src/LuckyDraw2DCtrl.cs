using UnityEngine;

/// <summary>
/// The flat part of the lucky draw screen: the draw boxes with their buttons (one stick or ten,
/// silver sticks 2001 or gold sticks 2002) and how many sticks of each the player has. A click
/// asks for the draw; the boxes make way for the draw once it has taken its sticks, and come
/// back when the rewards close.
/// </summary>
public class LuckyDraw2DCtrl : MonoBehaviour
{
	[SerializeField]
	private LuckyDrawController csMainCtrl;
	[SerializeField]
	private GameObject gobj_Boxes;
	[SerializeField]
	private UILabel label_SilverKeyOwn;
	[SerializeField]
	private UILabel label_GoldKeyOwn;
	[SerializeField]
	private GameObject btn_SilverOne;
	[SerializeField]
	private GameObject btn_SilverTen;
	[SerializeField]
	private GameObject btn_GoldOne;
	[SerializeField]
	private GameObject btn_GoldTen;

	const int SilverKeyID = 2001;
	const int GoldKeyID = 2002;

	void Start()
	{
		UpdateKeyOwn(SilverKeyID);
		UpdateKeyOwn(GoldKeyID);

		UIEventListener.Get(btn_SilverOne).onClick += OnButtonClick;
		UIEventListener.Get(btn_SilverTen).onClick += OnButtonClick;
		UIEventListener.Get(btn_GoldOne).onClick += OnButtonClick;
		UIEventListener.Get(btn_GoldTen).onClick += OnButtonClick;
	}

	/// <summary>
	/// Draw IDs: the stick's id and 1 for one stick (20011, 20021), 2 for ten (20012, 20022).
	/// </summary>
	void OnButtonClick(GameObject go)
	{
		int costID = (go == btn_SilverOne || go == btn_SilverTen) ? SilverKeyID : GoldKeyID;
		int drawID = costID * 10 + ((go == btn_SilverOne || go == btn_GoldOne) ? 1 : 2);

		int ownBefore = GetKeyOwn(costID);
		csMainCtrl.OnDrawRequest(costID, drawID);
		// The draw has started when it took its sticks; without enough of them the controller
		// offers to buy more and the boxes stay.
		if (GetKeyOwn(costID) < ownBefore)
		{
			ShowBoxes(false);
		}
	}

	public void ShowBoxes(bool show)
	{
		gobj_Boxes.SetActive(show);
	}

	/// <summary>
	/// Shows how many sticks of that id (2001 or 2002) the player has now.
	/// </summary>
	public void UpdateKeyOwn(int costID)
	{
		int own = GetKeyOwn(costID);
		if (costID == SilverKeyID)
		{
			label_SilverKeyOwn.text = own.ToString();
		}
		else if (costID == GoldKeyID)
		{
			label_GoldKeyOwn.text = own.ToString();
		}
	}

	int GetKeyOwn(int costID)
	{
		PotionTable potionTable = Configurations.Instance.GetTabelByTabelType(ConfigType.PotionTable) as PotionTable;
		return potionTable.GetPotionOwn(costID);
	}
}
