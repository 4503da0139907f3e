/*
 * Lays out every child of tf_ButtonsParent in ascending name order, with the first at the origin
 * and each later one at the y offset taken from distance_Buttons[i-1].
 */
using UnityEngine;
using System.Collections.Generic ;

public class HeroSwitchSortBtns : MonoBehaviour 
{
	[SerializeField]
	private float[] distance_Buttons ;
	
	[SerializeField]
	private Transform tf_ButtonsParent ;
	
	void Start () 
	{
	}
	
	void Update () 
	{
	
	}
	
	public void SortButtons ()
	{	
		List< Transform > list = new List<Transform>();
		for ( int i = 0; i < tf_ButtonsParent.childCount; i ++ )
		{
			list.Add( tf_ButtonsParent.GetChild( i ) ) ;
		}
		
		// Swap sort on names with string.Compare; e.g. children named B, A, C end as A at 0, B at
		// distance_Buttons[0] and C at distance_Buttons[1].
		for ( int i = 0; i < list.Count - 1; i ++ ) 
		{
			for ( int j = i + 1; j < list.Count; j ++ ) 
			{
				if ( string.Compare( list[ i ].name, list[ j ].name ) > 0 ) 
				{
					Transform tempTf = list[ i ] ;
					list[ i ] = list[ j ] ;
					list[ j ] = tempTf ;
				}
			}
		}
		
		list[ 0 ].localPosition = Vector3.zero ;
		for ( int i = 1; i < tf_ButtonsParent.childCount; i ++ ) 
		{
			list[ i ].localPosition = new Vector3( 0f, distance_Buttons[ i - 1 ], 0f ) ;
		}
	}
}
