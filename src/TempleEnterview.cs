/*
 * Component with no members, used only as a type.
 */
using UnityEngine;

public class TempleEnterView : MonoBehaviour {

}
