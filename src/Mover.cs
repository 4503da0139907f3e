/*
 * Moves and turns a Unit toward a target a little each frame, scaled by Time.deltaTime. Units with
 * a zero NavMask slide straight at the target. Other units follow PathFind waypoints, one waypoint
 * at a time. Init must run first so owner is set.
 */
using UnityEngine;

public class Mover
{ 
    private Unit owner;
    private Vector3 lastTargetPos;
    private Vector2[] pathPoints;
    private int		  navIndex;

    public Mover()
    {
    
    }

    public void Init(Unit _owner)
    {
        owner = _owner;

        if (owner.props.HaveProp(UnitProperty.Position))
        {
            owner.Position = new Vector3(10000, 10000, 0);
        }
    }

    public void MoveTo(Unit unit)
    {
        MoveTo(unit.Position);
    }

    public void MoveTo(Vector3 targetPos)
    {
		// Height is dropped so that only horizontal distance affects the route and the 0.1 replan
		// test.
		targetPos.y = 0;

        if (owner.NavMask == 0)
        {
            TransTo(targetPos);
            FaceTo(targetPos);
            return;
        }

        // Replans only when the target moved over 0.1 units or no path exists, so navIndex
        // otherwise keeps its progress.
        if (Vector3.Distance(targetPos, lastTargetPos) > 0.1f || pathPoints == null)
        {
            pathPoints = PathFind.FindPath(new Vector2(owner.Position.x, owner.Position.z),
                                           new Vector2(targetPos.x, targetPos.z),
										   owner.NavMask);

            navIndex = 0;
            lastTargetPos = targetPos;
        }

		// A null, empty or finished path leaves the unit where it is.
		if (pathPoints == null
            || pathPoints.Length == 0 
            || navIndex >= pathPoints.Length)
            return;


		// Waypoints are (x, z) pairs, mapped back to 3D at y = 0.
		var pos = new Vector3(pathPoints[navIndex].x, 0, pathPoints[navIndex].y);
		FaceTo(pos);
		if (TransTo(pos))
		{
			navIndex++;
		}
    }

    private bool TransTo(Vector3 targetPos)
    {
        Vector3 ownerPos = owner.Position;
        
        ownerPos.y = 0;
        targetPos.y = 0;
        
        float dist = Vector3.Distance(targetPos, ownerPos);
        // Step length: Speed 5 at deltaTime 0.02 gives 0.1, so a target 0.05 away is snapped to
        // and counted reached.
        float dt = owner.Speed * Time.deltaTime;
        if (dt < dist)
        {
            // Steps horizontally and keeps the owner's current height.
            owner.Position = ownerPos + dt * (targetPos - ownerPos).normalized + Vector3.up * owner.Position.y;
            return false;
        }
        else
        {
            owner.Position = targetPos;

			return true;
        }
    }

    public void FaceTo(Unit unit)
    {
		FaceTo(unit.Position);
    }

	public void FaceTo(Vector3 targetPos)
    {
		targetPos.y = 0;
        Vector3 forward = targetPos - owner.Position;
        forward.y = 0;

        Quaternion dstQuat = Quaternion.identity;

        // Skips turning when the target is within about 0.01 units horizontally, where
        // LookRotation has no usable direction.
        if (forward.sqrMagnitude > 1e-4f)
        {
            dstQuat = Quaternion.LookRotation(forward, Vector3.up);

            // Turns by at most RotSpeed times deltaTime degrees per call.
            Quaternion newQuat = Quaternion.RotateTowards(Quaternion.Euler(owner.Rotation),
                                                          dstQuat,
                                                          owner.RotSpeed * Time.deltaTime);

            owner.Rotation = newQuat.eulerAngles;
        }
    }
}
