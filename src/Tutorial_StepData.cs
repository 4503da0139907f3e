/*
 * Holds a UI name, a flag and a target object hidden from the inspector.
 */
using UnityEngine;

public class Tutorial_StepData : MonoBehaviour
{
	public string uiName;
	public int uiFlag;
	[HideInInspector]
	public GameObject targetGO;
}
