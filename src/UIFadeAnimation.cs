using UnityEngine;

/// <summary>
/// Fades a piece of the screen in or out: the panel on this object, or else every widget on it
/// and under it, goes from its alpha to 1 (in) or 0 (out) over duration seconds. A piece parked
/// out of view comes back to where it was laid out when it fades in.
/// </summary>
public class UIFadeAnimation : MonoBehaviour
{
	public float duration = 0.5f;

	private Vector3 mHomePosition;
	private float mFrom;
	private float mTo;
	private float mTime;
	private bool mInFade;

	/// <summary>
	/// immediately sets the end alpha at once; otherwise the fade runs and IsInFade is true
	/// until it ends.
	/// </summary>
	public void PlayAnim(bool fadeIn, bool immediately)
	{
		if (fadeIn)
		{
			transform.localPosition = mHomePosition;
		}

		mTo = fadeIn ? 1f : 0f;
		if (immediately || duration <= 0f)
		{
			mInFade = false;
			SetAlpha(mTo);
			return;
		}

		mFrom = fadeIn ? 0f : GetAlpha();
		mTime = 0f;
		mInFade = true;
		SetAlpha(mFrom);
	}

	void Awake ()
	{
		mHomePosition = transform.localPosition;
	}

	public bool IsInFade()
	{
		return mInFade;
	}

	void Update ()
	{
		if (!mInFade)
		{
			return;
		}

		mTime += Time.deltaTime;
		if (mTime >= duration)
		{
			mInFade = false;
			SetAlpha(mTo);
		}
		else
		{
			SetAlpha(Mathf.Lerp(mFrom, mTo, mTime / duration));
		}
	}

	float GetAlpha()
	{
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			return panel.alpha;
		}
		UIWidget widget = GetComponentInChildren<UIWidget>(true);
		return widget != null ? widget.alpha : 1f;
	}

	void SetAlpha(float alpha)
	{
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			panel.alpha = alpha;
			return;
		}
		foreach (UIWidget widget in GetComponentsInChildren<UIWidget>(true))
		{
			widget.alpha = alpha;
		}
	}
}
