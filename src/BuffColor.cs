/*
 * Component that holds one colour value, white unless set in the inspector.
 */
using UnityEngine;

public class BuffColor : MonoBehaviour
{
    public Color Color = Color.white;
}
