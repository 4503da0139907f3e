/*
 * Mirrors a Unit on screen. Each frame Update copies the unit's position, rotation and scale to
 * the transform, places a terrain decal, picks the animation and applies a tint. Each
 * moveModifiers entry links a PathFind mask to a ground decal and a move animation; the first
 * entry whose mask is valid at the unit's position wins. Buff events from the unit's buffResolver
 * add or remove effect objects and push or pop tint colors on a stack, whose top color is the one
 * shown. Start needs unit to be set beforehand, which CreateUnit does right after instantiating.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class UnitVisual : MonoBehaviour
{
    public int typeID;
    [System.NonSerialized]
    public Unit unit;
    [System.NonSerialized]
    public IsoAnimation isoAnim;
    public List<MoveVisualInfo> moveModifiers;
    
    IsoRenderer isoRenderer;
    /// <summary>
    /// Keyed by buff ID, so OnBuffRemoved can find the effect object that OnBuffAdded created.
    /// </summary>
    private Dictionary<int, IsoRenderer> buffVfxDict = new Dictionary<int, IsoRenderer>();    // Mapping Buff instance ID to buff vfx instantiate ID

    /// <summary>
    /// Starts with white in Start, which stays at the bottom as the untinted color.
    /// </summary>
    List<Color> buffColorStack = new List<Color>();

    private string lastPlayedAnim = string.Empty;
	// Use this for initialization
	protected void Start () 
    {
        isoAnim = GetComponent<IsoAnimation>();

        // Entries with no decal or a zero mask are logged and left as they are.
        foreach (MoveVisualInfo info in moveModifiers)
        {
            if (info.decalRender == null)
            {
                OutLog.Instance.LogError("Unit visual " + typeID + " have null decal object");
                continue;
            }

            if (info.showMask == 0)
            {
                OutLog.Instance.LogError("Unit visual " + typeID + " decal layer's show mask is 0. The decal will never show up");
                continue;
            }
            
            // Each usable entry gets its own decal instance in place of the prefab reference;
            // these instances are not children, so OnDestroy removes them.
            GameObject obj = (GameObject)GameObject.Instantiate(info.decalRender.gameObject);
            info.decalRender = obj.GetComponent<IsoRenderer>();
        }

        // Subscribes here, so unit must already be set before Start runs.
        unit.buffResolver.BuffAddedEvt += OnBuffAdded;
        unit.buffResolver.BuffRemovedEvt += OnBuffRemoved;

        isoRenderer = GetComponent<IsoRenderer>();
        if (isoRenderer == null)
        {
            OutLog.Instance.LogError("There's no iso render for this UnitVisual!");
        }

        buffColorStack.Add(Color.white);
	}
	
	protected void Update () 
    {
        if (unit == null)
            return;
        Vector3 pos = unit.Position;
        transform.position = pos;
        transform.rotation =  Quaternion.Euler(unit.Rotation);
        if(unit.props.HaveProp(UnitProperty.Scale))
            transform.localScale = unit.Scale;

        Vector2 pos2D = new Vector2(pos.x, pos.z);
        bool applied = false;
        foreach (MoveVisualInfo info in moveModifiers)
        {
            if (info.decalRender == null)
                continue;

            // Once one decal is shown, every later entry is disabled, so at most one decal shows
            // per frame.
            info.decalRender.enabled = applied ? false : PathFind.IsPositionValide(pos2D, info.showMask);

            if (info.decalRender.enabled == true)
            {
                // The decal sits flat at ground height and turns only with the unit's yaw.
                info.decalRender.transform.position = new Vector3(pos.x,0,pos.z);
                info.decalRender.transform.up = Vector3.up;
                info.decalRender.transform.Rotate(new Vector3(0,unit.Rotation.y,0));
                applied = true;
            }
        }

        if (isoAnim != null && unit.props.HaveProp(UnitProperty.Animation) )
        {
            string animName = unit.Animation;

            // A generic walk is swapped for the terrain-specific move animation, falling back to
            // "walk".
            if (unit.Animation == "walk")
            {
                animName = GetMoveAnim(pos2D);
            }

            // Play is called only when the animation is not already playing, so a running clip is
            // not restarted each frame.
            if (!isoAnim.IsPlaying(animName) && lastPlayedAnim != animName)
            {
                isoAnim.Play(animName);
            }
        }

        // Example: with white, then red, then blue pushed, blue is shown; removing red leaves
        // white, blue, so blue stays.
        Color newColor = buffColorStack[buffColorStack.Count - 1];
        if (isoRenderer.CurColor != newColor)
        {
            isoRenderer.CurColor = newColor;
        }
	}

    /// <summary>
    /// Returns the animName of the first entry whose mask is valid at pos, in list order.
    /// </summary>
    string GetMoveAnim(Vector2 pos)
    {
        foreach (MoveVisualInfo info in moveModifiers)
        {
            if (PathFind.IsPositionValide(pos, info.showMask))
            {
                return info.animName;
            }
        }
        return "walk";
    }

    void OnBuffAdded(BuffData buffData)
    {
        // Buffs without an effect name add neither an effect object nor a color.
        if (buffData.BuffVfx != string.Empty)
        {
            //Instantiate the buff vfx and add it as child of this object
            IsoRenderer buffVfx = VFXPlayer.Play(buffData.BuffVfx, unit.Position + Vector3.up, Quaternion.Euler(unit.Rotation), false);
            // Parenting makes the effect follow the unit.
            buffVfx.transform.parent = transform;

            // Dictionary.Add throws if an effect is already stored for the same buff ID.
            buffVfxDict.Add(buffData.ID, buffVfx);

            //Check if the buff vfx contains buff color component, if it does, add the color info to the Color Stack
            BuffColor buffColor = buffVfx.RenderObj.GetComponent<BuffColor>();
            if (buffColor != null)
            {
                buffColorStack.Add(buffColor.Color);
            }
        }
    }

    void OnBuffRemoved(BuffData buffData)
    {
        if (buffVfxDict.ContainsKey(buffData.ID))
        {
            IsoRenderer buffVfx = buffVfxDict[buffData.ID];
            if (buffVfx != null && buffVfx.RenderObj != null)
            {
                //Stop the buff vfx
                buffVfx.RenderObj.GetComponent<ParticleAutoDestroy>().StopLooping();

                //Remove the color info from the Color Stack
                BuffColor buffColor = buffVfx.RenderObj.GetComponent<BuffColor>();
                if (buffColor != null)
                {
                    // Removes the last stack entry equal to this color, so one matching entry goes
                    // away even when other buffs share the color.
                    buffColorStack.RemoveAt(buffColorStack.FindLastIndex(x => x == buffColor.Color));
                }
            }
            // The entry is dropped even if the effect object is already gone.
            buffVfxDict.Remove(buffData.ID);
        }
    }

    /// <summary>
    /// The decal instances are separate root objects and would otherwise outlive this visual.
    /// </summary>
    void OnDestroy()
    {
        foreach (MoveVisualInfo info in moveModifiers)
        {
            if (info.decalRender != null)
                GameObject.Destroy(info.decalRender.gameObject);
        }
    }
}
