/*
 * Flashes the lightings one at a time in a loop until StopPlay stops every coroutine and hides
 * them all.
 */
using UnityEngine;
using System.Collections;

public class LoseLightingsCtrl : MonoBehaviour 
{
	[SerializeField]
	private GameObject[]	lightings ;
	
	void Start () 
	{
	
	}
	
	public void PlayLightings ()
	{
		StartCoroutine( DoPlayLightings() ) ;
	}
	
	public void StopPlay ()
	{
		StopAllCoroutines() ;
		foreach ( GameObject lighting in lightings )
		{
			lighting.SetActive( false ) ;
		}
	}
	
	private IEnumerator DoPlayLightings () 
	{
		// Each object blinks on three times at 0.05-second steps, then stays off for 0.5 seconds
		// before the next one; index wraps, so with three objects the order is 0, 1, 2, 0. One
		// object's turn lasts 0.75 seconds.
		int index = 0 ;
		while ( true ) 
		{
			lightings[ index ].SetActive( true ) ;
			yield return new WaitForSeconds( 0.05f ) ;
			
			lightings[ index ].SetActive( false ) ;
			yield return new WaitForSeconds( 0.05f ) ;
			
			lightings[ index ].SetActive( true ) ;
			yield return new WaitForSeconds( 0.05f ) ;
			
			lightings[ index ].SetActive( false ) ;
			yield return new WaitForSeconds( 0.05f ) ;
			
			lightings[ index ].SetActive( true ) ;
			yield return new WaitForSeconds( 0.05f ) ;
			
			lightings[ index ].SetActive( false ) ;
			yield return new WaitForSeconds( 0.5f ) ;
			
			index = ( index + 1 ) % lightings.Length ;
		}
	}
}
