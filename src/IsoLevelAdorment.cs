/*
 * Holds one inspector-set Height value, with no behaviour of its own.
 */
using UnityEngine;

public class IsoLevelAdorment : MonoBehaviour
{
	public float Height;
}
