using UnityEngine;

/// <summary>
/// Counts a number label from one value to another over a time, as the resource bar does when a
/// total changes.
/// </summary>
public class NumberAnimator : MonoBehaviour
{
	/// <summary>
	/// The label that counts; the label on this object when none is set.
	/// </summary>
	public UILabel numberLabel;

	private int mFrom;
	private int mTo;
	private float mDuration;
	private float mTime;
	private bool mRunning;

	/// <summary>
	/// Shows from at once and to when the time is up; a new call restarts from its own from.
	/// </summary>
	public void StartAnim(int from, int to, float duration)
	{
		if (numberLabel == null)
		{
			numberLabel = GetComponent<UILabel>();
		}

		mFrom = from;
		mTo = to;
		mDuration = duration;
		mTime = 0f;
		mRunning = true;
		Show(duration > 0f ? from : to);
		mRunning = duration > 0f;
	}

	void Update ()
	{
		if (!mRunning)
		{
			return;
		}

		mTime += Time.deltaTime;
		if (mTime >= mDuration)
		{
			mRunning = false;
			Show(mTo);
		}
		else
		{
			Show(Mathf.RoundToInt(Mathf.Lerp(mFrom, mTo, mTime / mDuration)));
		}
	}

	void Show(int value)
	{
		numberLabel.text = value.ToString();
	}
}
