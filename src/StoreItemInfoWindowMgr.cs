/*
 * Fills and shows a description popup for a store item or a package, and hides it when its mask is
 * clicked, calling onClose first.
 */
using UnityEngine;

public class StoreItemInfoWindowMgr : MonoBehaviour {
	
	[SerializeField]
	GameObject infoWindowMask;
	
	[SerializeField]
	UILabel label_Title;
	[SerializeField]
	UILabel label_Description;
	[SerializeField]
	UILabel label_Own;
	
	public UILabel QtyTextLabel;
	public UISprite QtySprite;
	
	public voidDelegate onClose = null;

	// Use this for initialization
	void Start () {
		UIEventListener.Get(infoWindowMask).onClick += this.OnInfoMaskClicked;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Title and description are localization keys; the quantity widgets are enabled here because
	/// ShowPackageInfo turns them off.
	/// </summary>
	public void Show(string title, string description, int own) {
		this.gameObject.SetActive(true);
		label_Title.text = TextLocalization.GetText(title);
		label_Description.text = TextLocalization.GetText(description);
		label_Own.text = own.ToString();

		QtyTextLabel.enabled = true;
		QtySprite.enabled = true;

	}

	public void ShowPackageInfo(StoreItem item) {
		this.gameObject.SetActive(true);
		label_Title.text = TextLocalization.GetText(item.itemName);
		label_Description.text = TextLocalization.GetText(item.itemDesc);
		label_Own.text = string.Empty;
		QtyTextLabel.enabled = false;
		QtySprite.enabled = false;

		// A description taller than the viewport is pinned to the top so its start is visible, and
		// a shorter one is centered; ResetPosition then applies the pivot.
		UIScrollView descroll = label_Description.GetComponentInParent<UIScrollView>();
		if (label_Description.height > descroll.panel.GetViewSize().y) {
			descroll.contentPivot = UIWidget.Pivot.Top;
		} else {
			descroll.contentPivot = UIWidget.Pivot.Center;
		}
		descroll.ResetPosition();
	}
	
	public void OnInfoMaskClicked (GameObject go) {
		if (onClose != null) {
			onClose();
		}
		this.gameObject.SetActive(false);
	}
}
