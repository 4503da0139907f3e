using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A short notice from PopupLayer.PopUpText: the text shows for showTime seconds, then the notice
/// leaves the layer's list (so the next notice can show), goes away and calls onCloseCallback.
/// </summary>
public class PopupText : MonoBehaviour
{
	[SerializeField]
	private UILabel label_Text;

	public float showTime = 2f;

	/// <summary>
	/// The PopupLayer's list of notices on screen; this notice takes itself out of it.
	/// </summary>
	public List<GameObject> gameObectList;

	public ViewCloseCallback onCloseCallback;

	public void setText(string text)
	{
		label_Text.text = text;
		StopCoroutine("CloseLater");
		StartCoroutine("CloseLater");
	}

	IEnumerator CloseLater()
	{
		yield return new WaitForSeconds(showTime);
		Close();
	}

	void Close()
	{
		if (gameObectList != null)
		{
			gameObectList.Remove(gameObject);
		}
		Destroy(gameObject);

		if (onCloseCallback != null)
		{
			onCloseCallback();
		}
	}
}
