using UnityEngine;

/// <summary>
/// One step of the tutorial, a child of the tutorial's step list (its order is the step order):
/// its key, the step after it, the checkpoint it saves, the wait before it shows, the tracking
/// events it sends, and the places it points at. A click on a place whose group is armed
/// (isUseButtonClickToCompleteThisTutorialAction) ends the step.
/// </summary>
public class TutorialActionView : MonoBehaviour
{
	/// <summary>
	/// A place the step points at: the button there and whether a click on it ends the step.
	/// </summary>
	[System.Serializable]
	public class PositionGroup
	{
		public GameObject button;
		public bool isUseButtonClickToCompleteThisTutorialAction;
	}

	public string actionKey;
	public string nextActionKey;
	public string saveActionKey;
	public float beforeShowCurrentActionDelayTime;
	public string startActionTrackingEventID;
	public string finishActionTrackingEventID;
	public PositionGroup[] positionGroups;

	void Start ()
	{
		foreach (PositionGroup group in positionGroups)
		{
			if (group.button != null)
			{
				UIEventListener.Get(group.button).onClick += OnButtonClick;
			}
		}
	}

	void OnButtonClick(GameObject go)
	{
		foreach (PositionGroup group in positionGroups)
		{
			if (group.button == go && group.isUseButtonClickToCompleteThisTutorialAction)
			{
				// One click ends the step once; the manager arms the next step itself.
				group.isUseButtonClickToCompleteThisTutorialAction = false;
				TutorialManager.Instance.ExecuteNextTutorialAction();
				return;
			}
		}
	}
}
