using UnityEngine;

/// <summary>
/// The offer to revive Tang Seng when he falls, a paid product (PayCode.ReviveTsUIController_*):
/// reviving costs gems, the more the more often he has been revived in this level
/// (Configurations.reviveLotusNumMap by the revive count). Without the gems the player is told so
/// and the offer stays up. The choice goes back as true (revived) or false (given up).
/// </summary>
public class ReviveTsUIController : MonoBehaviour
{
	[SerializeField]
	private UILabel label_Cost;
	[SerializeField]
	private GameObject gobj_ButtonRevive;
	[SerializeField]
	private GameObject gobj_ButtonGiveUp;

	private boolDelegate onClose;
	private int cost;

	/// <summary>
	/// Puts the offer up under parent.
	/// </summary>
	public static ReviveTsUIController show(Transform parent, boolDelegate onCloseCallback)
	{
		GameObject go = Instantiate(Resources.Load(Const.IngamePath + Const.ReviveTS)) as GameObject;
		Transform tf = go.transform;
		tf.parent = parent;
		tf.localPosition = Vector3.zero;
		tf.localScale = Vector3.one;

		ReviveTsUIController ctrl = go.GetComponent<ReviveTsUIController>();
		ctrl.Init(onCloseCallback);
		return ctrl;
	}

	void Init(boolDelegate onCloseCallback)
	{
		onClose = onCloseCallback;
		cost = Configurations.reviveLotusNumMap[GameManager.Instance.reviveCount];
		label_Cost.text = cost.ToString();

		UIEventListener.Get(gobj_ButtonRevive).onClick = OnButtonClick;
		UIEventListener.Get(gobj_ButtonGiveUp).onClick = OnButtonClick;
	}

	void OnButtonClick(GameObject go)
	{
		bool isRevive = false;
		if (go == gobj_ButtonRevive)
		{
			if (!TempleData.Instance.CostResource(StoreType.Gem, cost))
			{
				PopupNotEnoughDialog.ShowDialog(ResourceType.Gem, null);
				return;
			}
			GameManager.Instance.ReviveTangSForContinue();
			isRevive = true;
		}

		Destroy(gameObject);
		if (onClose != null)
		{
			onClose(isRevive);
		}
	}
}
