/*
 * Moves the background away from its starting local position by an offset driven by device tilt.
 * The offset eases toward a tilt target, and that target changes only when the tilt moves more
 * than 1.33 units.
 */
using UnityEngine;

public class BattleBGParallax:MonoBehaviour 
{

	private Vector3 origPos;
	private Vector3 acceleraMove = Vector3.zero;
	private Vector3 acceleraTarget = Vector3.zero;
	private float parallexSpeed = 80f;

    public BattleBGParallax()
    {
    }
	void Start () 
	{
		origPos = this.transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () 
	{
		Vector3 moveTarget = Vector3.zero;
		moveTarget.x = Input.acceleration.x * -3 * 20;
		moveTarget.y =  2 * ( Input.acceleration.y + 0.5f ) * -40;
		if(Vector3.Distance(moveTarget,acceleraTarget) > 1.33f){
			acceleraTarget = moveTarget;
		}
		if(Vector3.Distance(acceleraMove,acceleraTarget) > 0.01f){
			// The Lerp fraction is speed × deltaTime ÷ remaining distance, so the offset moves
			// about 80 units per second. Lerp clamps the fraction, so a near target is reached
			// exactly.
			acceleraMove = Vector3.Lerp(acceleraMove, acceleraTarget,parallexSpeed*Time.deltaTime/(acceleraTarget-acceleraMove).magnitude);
		}
		this.transform.localPosition = origPos + acceleraMove;
	}
}
