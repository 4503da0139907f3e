using UnityEngine;

/// <summary>
/// 挂载于UIManager, 用于炸弹类技能教学时, 默认收起炸弹技能条
/// </summary>
public class Tutorial_CloseBombBtns : MonoBehaviour
{
	/// <summary>
	/// Must hold a UIToggle; otherwise Start throws after the null check.
	/// </summary>
	public GameObject obj_OpenBombsBtn;		// reference of "Open Bombs Btn" of UIManager

	// Use this for initialization
	void Start ()
	{
		if ( obj_OpenBombsBtn == null )
		{
			OutLog.Instance.LogError("Reference of [OpenBombsBtn] lost !");
			return;
		}

		// 收起炸弹技能条
		var btn = obj_OpenBombsBtn.GetComponent<UIToggle>();
		btn.value = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
