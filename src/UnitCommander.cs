/*
 * Turns taps into unit commands through static state shared with other code: the selected unit and
 * a pending point-targeted skill. Each frame it first refreshes the selection and range decals,
 * then handles a tap that did not land on UI. A tap on another unit with no pending skill changes
 * the selection. Otherwise the tap position goes to the pending skill if there is one, or else to
 * the selected unit's move command. OnWaitPointCmdExecute reports whether a pending skill was
 * actually used.
 */
using UnityEngine;

public class UnitCommander : MonoBehaviour
{
    /// <summary>
    /// Receives true when the pending skill was issued and false when the unit's state blocked it.
    /// </summary>
    public delegate void onWaitPointDelegate(bool sure);
    public static onWaitPointDelegate OnWaitPointCmdExecute;
    public LayerMask pickLayers = new LayerMask();
    public Transform PickedDecal;
    public Transform RangeDecal;
    public string pickVfxName = string.Empty;
    public string pickInvalidName = string.Empty;
    
    /// <summary>
    /// Set by other code to make the next valid tap use this skill at a point instead of moving.
    /// </summary>
    public static Skill WaitPointCmd = null;
    public static Unit Selection = null;
    /// <summary>
    /// True only while the selected unit's ID is 25.
    /// </summary>
    public static bool skiiActive;
    public static void CancelSelection()
    {
        Selection = null;
        WaitPointCmd = null;
    }

    void Start()
    {
        // Replaces the prefab references with scene instances, so the later SetActive and position
        // changes act on these copies.
        PickedDecal = (Transform)GameObject.Instantiate(PickedDecal);
        RangeDecal = (Transform)GameObject.Instantiate(RangeDecal);
        Selection = null;
    }

	void Update ()
	{
        if (GameManager.Instance.isPreLoading)
            return;

        UpdateSelectionUI();
        UpdateRangeUI();

        if (Selection != null && Selection.NeedDestroy()) 
        {
			CancelSelection ();
		}

        // Reaches the code below only on a frame with a tap that is not over in-game UI.
        if (!TouchInput.Tapped) 
        {
			return;
		}

        if (InGameUIManager.IsPosOnUI((Vector3)TouchInput.TapPosition))
            return;

        Vector3 tapPos = (Vector3)TouchInput.TapPosition;
		Ray screenRay = Camera.main.ScreenPointToRay (tapPos);
		RaycastHit hit;
		Unit hitU = null;
		// A hit on the selected unit itself, or any hit while a skill is pending, falls through to
		// the command code below.
		if (Physics.Raycast(screenRay,out hit,10000f,pickLayers.value))
		{
			hitU = UnitManager.FindUnitOfCollider(hit.collider);
			// A hit collider with no unit visual makes hitU null and clears the selection.
			if (hitU != Selection && WaitPointCmd == null) 
            {
				CancelSelection();
				Selection = hitU;
				if (Selection.ID == 25)
				{
					skiiActive = true;
				}
				else
				{
					skiiActive = false;
				}
				return;
			}
		}
		if (Selection != null && Selection.NeedDestroy())
			Selection = null;

		if (Selection != null)
		{
			Vector3 hitPosition;
			// The ray origin, offset by this object's position, is converted into the ground
			// position that serves as the command target.
			Vector3 position = IsoUtility.VecIsoTo3D (screenRay.origin - transform.position,0);

			if (WaitPointCmd != null)
			{
				// A NavMask of 0 lets the unit target any point; otherwise the point must be valid
				// in PathFind for that mask.
				if (Selection.NavMask == 0 || PathFind.IsPositionValide (new Vector2 (position.x, position.z), Selection.NavMask)) 
				{
					// The skill is withheld in these three states, but it is still cleared below,
					// so the player has to arm it again.
					if(Selection.LogicState != "swing" && Selection.LogicState != "stunned" && Selection.LogicState != "frozen")
					{
						if (Physics.Raycast(screenRay,out hit,10000f,pickLayers.value))
						{
							hitPosition = UnitManager.FindUnitOfCollider(hit.collider).Position;
							Vector3 PreTarget;
							Vector3 dir;
							// Aims a point up to 2.4 units from the tapped unit toward the tap.
							// Example: hit at (0,0,0), tap at (1,0,0), so the target is (101,0,0)
							// and the result is (2.4,0,0).
							dir = (position - hitPosition) * 100;
							PreTarget = Vector3.MoveTowards(hitPosition,(position + dir),2.4f);
							Selection.skillCaster.UseCmd (WaitPointCmd, PreTarget);
                        }
						else
							Selection.skillCaster.UseCmd (WaitPointCmd, position);
						OnWaitPointCmdExecute(true);
					}
					else
					{
						OnWaitPointCmdExecute(false);
					}
					// An invalid point leaves the pending skill armed so the player can tap again.
					WaitPointCmd = null;
                    VFXPlayer.Play(pickVfxName, position, Quaternion.identity, true);
				} 
				else
					VFXPlayer.Play(pickInvalidName, position, Quaternion.identity, true);
            } 
            else 
            {
				// A unit without a move command cannot take a ground tap, so the tap drops the
				// selection.
				Skill moveCmd = Selection.skillCaster.GetMoveCmd();
                if (moveCmd != null) 
                {
					if (Selection.NavMask == 0 || PathFind.IsPositionValide (new Vector2 (position.x, position.z), Selection.NavMask))
					{
						Selection.skillCaster.UseCmd (moveCmd,position);

                        VFXPlayer.Play(pickVfxName, position, Quaternion.identity, true);
                    } 
                    else 
                    {
                        VFXPlayer.Play(pickInvalidName, position, Quaternion.identity, true);
                    }
                }
				else
				{
					CancelSelection(); 
				}
			}
		}
	}

    void UpdateSelectionUI() 
    {
		if (Selection == null) 
        {
			PickedDecal.gameObject.SetActive (false);
			return;
		}

		PickedDecal.gameObject.SetActive (true);
		PickedDecal.position = Selection.Position;

        PickedDecal.up = Vector3.up;
    }

    void UpdateRangeUI() 
    {
		// The range ring is shown only for a selected Tower.
		if (Selection == null || !(Selection is Tower)) 
        {
			RangeDecal.gameObject.SetActive(false);
			return;
		}

		RangeDecal.gameObject.SetActive (true);
		RangeDecal.position = Selection.Position;
        RangeDecal.up = Vector3.up;
		Tower tower;
		tower = (Tower)Selection;
		Skill skill;
		// The range comes from the unit type spawned by the tower's special skill for its current
		// level, not from the tower's own props.
		skill = tower.skillCaster.specialSkills[tower.level];
		Props props;
		props = UnitManager.GetOrigProps(skill.props.GetProp<int>(UnitProperty.SpawnUnit));
		float height;
		height = props.GetProp<float>(UnitProperty.Range);
		// Range drives both x and z because the decal lies flat with its up along world up.
		RangeDecal.localScale = new Vector3 (height, 1f, height);
	}

}
