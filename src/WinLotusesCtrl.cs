/*
 * Reveals the first num lotus sprites one after another by enabling their alpha and position
 * tweens 0.25 s apart, then calls the optional callback.
 */
using UnityEngine;
using System.Collections;

public class WinLotusesCtrl : MonoBehaviour 
{
	public GameObject[] lotuses;
	public UISprite[] lotusSprites;

	void Start () 
	{
	}

	public void ShowLotuses(int num, voidDelegate finishCallback)
	{
		StartCoroutine( DoShowLotuses( num, finishCallback ) );
	}
	
	IEnumerator DoShowLotuses(int num, voidDelegate finishCallback)
	{
		for( int i = 0; i < lotuses.Length; i ++ )
		{
			// The loop runs over lotuses but indexes lotusSprites, so that array needs at least
			// min(num, lotuses.Length) entries. A num of 0 or less breaks at once and calls the
			// callback straight away.
			if( i < num )
			{
				TweenAlpha ta = lotusSprites[i].GetComponent<TweenAlpha>();
				ta.enabled = true;
				TweenPosition tp =lotusSprites[i].GetComponent<TweenPosition>();
				tp.enabled = true;
				yield return new WaitForSeconds( 0.25f );
			}
			else
				break;
		}

		if( finishCallback != null )
			finishCallback();
	}
}
