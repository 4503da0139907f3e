/*
 * Message carries the text shown in a sliding dialog and the callback that is told which button
 * closed it; InvitationMessage adds inviter and invitee fields. MessageController keeps a queue.
 * AddMessage appends unless the id is already queued, ShowMessage dequeues the next message into
 * the title and body labels and slides the panel in with a TweenPosition, and ButtonPressed slides
 * the panel out and passes OK or Cancel to the shown message's delegate.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Message
{
	public string id;
	public string title;
	public string contants;
	public MessageController.MessageDelegate ms_delegate;
}

public class InvitationMessage : Message {
	public string inviter_udid;
	public string invitee_udid;
	public string inviter_nickname;
	public string invitee_nickname;
}


public class MessageController : MonoBehaviour {

	/// <summary>
	/// This z value is used for every tween position, so the panel keeps its depth while it moves.
	/// </summary>
	public int zValue = -3;

	UILabel titleLabel,contantsLabel;
	TweenPosition tp;
	public float duration = 0.5f;

	public delegate void MessageDelegate(Message message,MessageStatus status);

	/// <summary>
	/// Created in Start, so AddMessage and ShowMessage need Start to have run first.
	/// </summary>
	Queue messageQue;
	// Use this for initialization
	void Start () {
		tp = GetComponent<TweenPosition>();
		tp.duration = duration;

		// Labels are found by child object name; if either one is missing, its field stays null.
		UILabel[] texts = gameObject.GetComponentsInChildren<UILabel>();


		foreach(UILabel label in texts){
			if(label.gameObject.name.Equals("TitleLabel"))
			{
				titleLabel = label;
			}
			if(label.gameObject.name.Equals("ContantsLabel"))
			{
				contantsLabel = label;
			}
		}

		messageQue = new Queue();

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Any button other than OKButton counts as Cancel. OK slides the panel up out of view, and
	/// Cancel slides it down.
	/// </summary>
	void ButtonPressed(GameObject go)
	{
		Debug.Log (go.name);
		MessageStatus status;
		if (go.name.Equals ("OKButton")) {
			status = MessageStatus.OK;
			StartTweenAnimation(false,status);
		}else {
			status = MessageStatus.Cancel;
			StartTweenAnimation(false,status);

		}

		if(currentMessage != null)
		{
			currentMessage.ms_delegate(currentMessage,status);
		}
	}

	Message currentMessage;
	public void ShowMessage(Message message, MessageDelegate messageDelegate)
	{
		StartTweenAnimation (true,MessageStatus.None);
	}

	public void TestAnimation(bool yes)
	{
		StartTweenAnimation (true,MessageStatus.None);
	}

	/// <summary>
	/// Showing slides from y -1000 to 0; hiding slides from 0 to 1000 for OK or to -1000 for
	/// Cancel.
	/// </summary>
	public void StartTweenAnimation(bool isShow,MessageStatus status = MessageStatus.None)
	{
		if(isShow)
		{
			tp.from = new Vector3(0,-1000,zValue);
			tp.to = new Vector3(0,0,zValue);
			tp.ResetToBeginning();
			tp.Play(true);
		}else {
			if(status == MessageStatus.OK)
			{
				tp.from = new Vector3(0,0,zValue);
				tp.to = new Vector3(0,1000,zValue);
				
				tp.ResetToBeginning();
				tp.Play(true);
				
				
			}else if(status == MessageStatus.Cancel)
			{
				
				tp.from = new Vector3(0,0,zValue);
				tp.to = new Vector3(0,-1000,zValue);
				
				tp.ResetToBeginning();
				tp.Play(true);
				
				
			}
		}
		tp.ResetToBeginning();
		tp.Play(true);
	}

	/// <summary>
	/// A linear scan by id drops any message whose id is already queued. The shown message has
	/// already been dequeued, so its id can be queued again. Above 100 messages only a warning is
	/// logged, and the message is still kept.
	/// </summary>
	public void AddMessage(Message message)
	{
		bool isExsit = false;
		
		foreach(Message msg in messageQue)
		{
			if(msg.id.Equals(message.id))
			{
				isExsit = true;
			}
		}
		if(isExsit)
			return;

		messageQue.Enqueue(message);
		if(messageQue.Count > 100)
		{
			Debug.LogWarning("message count > 100!!!");
		}
		OutLog.Instance.Log("add a message "+ message.id+ " que count" + messageQue.Count);
	}

	public void ShowMessage(){
		OutLog.Instance.Log ("ShowMessage");
		if (messageQue.Count > 0) {
			Message nextMessage = (Message)messageQue.Dequeue();
			currentMessage = nextMessage;
			titleLabel.text = nextMessage.title;
			contantsLabel.text = nextMessage.contants;
			StartTweenAnimation(true);
		}
	}

}
