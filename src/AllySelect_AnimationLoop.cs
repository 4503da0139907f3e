/*
 * Loops an ally model's idle animation on the selection screen. At random intervals it plays extra
 * animations picked from the character animation table for the model ID of the slot above it.
 * Start looks up the slot three parents up, sets idle to loop and idle_1 to play once on layer 1
 * when it exists, then starts the coroutine. OnEnable restarts the coroutine when the object is
 * re-enabled. The picked animations go on layer 10 so they play over the looping idle.
 */
using UnityEngine;
using System.Collections;

public class AllySelect_AnimationLoop : MonoBehaviour
{
    private Animation mAnim;
    /// <summary>
    /// These are seconds: the first pick comes after 2 to 8 s, and later picks come every 8 to 15
    /// s.
    /// </summary>
    private float firstSwitchTime_Min = 2f;
    private float firstSwitchTime_Max = 8f;
    private float commonSwitchTime_Min = 8f;
    private float commonSwitchTime_Max = 15f;

    private string animName_idle = "idle";
    private string animName_idle1 = "idle_1";
    private bool mHasIdle1;
    CharacterAnimTable animTable;

    AllySelect_AllySlotCtrl allyselect;

    void Start()
    {
        this.allyselect =transform.parent.parent.parent.GetComponent<AllySelect_AllySlotCtrl>();
        animTable = Configurations.Instance.GetTabelByTabelType(ConfigType.CharacterAnimTable) as CharacterAnimTable;
        this.mAnim = this.animation;
        this.mAnim[this.animName_idle].wrapMode = WrapMode.Loop;
        this.mHasIdle1 = (this.mAnim[this.animName_idle1] != null);

        if (this.mHasIdle1)
        {
            this.mAnim[this.animName_idle1].wrapMode = WrapMode.Once;
            this.mAnim[this.animName_idle1].layer = 1;
        }

        this.StartCoroutine(this.DoAnimLoop());
    }

    IEnumerator DoAnimLoop()
    {
        this.mAnim.Play(this.animName_idle);
        yield return new WaitForSeconds(Random.Range(this.firstSwitchTime_Min, this.firstSwitchTime_Max));
        // The model ID is checked once, after the first wait. A value of 0 from an empty slot ends
        // the coroutine and leaves only the idle, while the loop below reads allyModelID again for
        // every pick.
        if (allyselect.allyModelID != 0)
        {
            randomanimplay(animTable.GetRandomAnim(allyselect.allyModelID));
            while (true)
            {
                yield return new WaitForSeconds(Random.Range(this.commonSwitchTime_Min, this.commonSwitchTime_Max));
                randomanimplay(animTable.GetRandomAnim(allyselect.allyModelID));
            }
        }
    }

    void OnEnable()
    {
        // On the first enable OnEnable runs before Start, while mAnim is still null, so the
        // coroutine is started only once, by Start.
        if (this.mAnim != null)
        {
            this.StartCoroutine(this.DoAnimLoop());
        }
    }

    void randomanimplay(CharacterAnim anim)
    {
        if (anim != null)
        {
            // The first name crossfades in over 0.1 s, and the rest are queued with 0.2 s
            // crossfades so they play one after another. Names the model lacks are logged and
            // skipped.
            string[] animnames=anim.animNames;
            for (int i = 0; i < animnames.Length; i++)
            {
                if (this.mAnim[animnames[i]] != null)
                {
                    this.mAnim[animnames[i]].layer = 10;
                    this.mAnim[animnames[i]].wrapMode = anim.isLoop ? WrapMode.Loop : WrapMode.Once;
                    if (i == 0)
                    { 
                        this.mAnim.CrossFade(animnames[i], 0.1f);
                    }
                    else
                    {
                        this.mAnim.CrossFadeQueued(animnames[i], 0.2f);
                    }
                    
                }
                else
                {
                    Debug.LogWarning(animnames[i]);
                }
            }
        }
    }
}
