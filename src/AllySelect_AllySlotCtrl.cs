/*
 * Drives one ally slot on the selection screen. It spawns the ally's 3D model under a parent node,
 * shows the type icon, and forwards clicks on its trigger to the slot manager along with
 * slotIndex. A slot counts as empty only when allyTower is null, and the manager relies on this
 * for filling, removing and counting. It also restarts a particle effect when an ally is used and
 * a colour tween on the base when the slots are full.
 */
using UnityEngine;

public class AllySelect_AllySlotCtrl : MonoBehaviour {

    /// <summary>
    /// 在槽位中的索引
    /// </summary>
    public int slotIndex;
    /// <summary>
    /// 替身本身的编号
    /// </summary>
    public int allyModelID;
    /// <summary>
    /// 替换数据
    /// </summary>
    public AllyTower allyTower;
    /// <summary>
    /// 替身模型
    /// </summary>
    public Transform tfAlly;
    /// <summary>
    /// 飞行动画的终点
    /// </summary>
    public Transform tf_FlyPosition;

    /// <summary>
    /// 使用替身时的特效
    /// </summary>
    public GameObject gobj_UseAllyEffect;

    /// <summary>
    /// 点击时的响应区域
    /// </summary>
    [SerializeField]
    GameObject gobj_ClickTrigger;
    /// <summary>
    /// 3D模型的父节点，在 spot light 里面
    /// </summary>
    [SerializeField]
    GameObject gobj_3DRoot;
    /// <summary>
    /// 渲染替身时作为父节点的对象
    /// </summary>
    [SerializeField]
    GameObject gobj_ModelParent;
    /// <summary>
    /// 基座模型
    /// </summary>
    [SerializeField]
    GameObject gobj_ModelBase;

    [SerializeField]
    AllySelect_AllySlotsMgr csSlotsMgr;

    public UISprite typeIcon;
    
    void Start()
    {
        // A click reports this slot's index to the manager and then hides the type icon.
        UIEventListener.Get(gobj_ClickTrigger).onClick = OnModelClick;
    }

	void Update () {
	
	}

    void OnModelClick(GameObject go)
    {
        csSlotsMgr.OnSlotClick(slotIndex);
        typeIcon.transform.gameObject.SetActive(false);
    }

    /// <summary>
    /// 设置替身信息
    /// </summary>
    /// <param name="at"></param>
    public void SetAlly(AllyTower at)
    {
        // Clearing destroys the model and hides the 3D root. It also resets allyModelID to 0,
        // which AllySelect_AnimationLoop reads to skip its random animations.
        if (at == null)  // 换成空的
        {
            if (this.tfAlly != null)
            {
                Destroy(this.tfAlly.gameObject);
            }

            this.allyTower = null;
            this.allyModelID = 0;

            this.gobj_3DRoot.SetActive(false);
        }
        else  // 换成替身信息
        {
            // When no prefab exists for modelID, allyTower is left as it was and the icon is
            // hidden, but the 3D root is still activated below.
            Transform tf = UnitManager.GetModelPrefabeOfUnit(at.modelID);
            
            if (tf != null)
            {
                this.tfAlly = Instantiate(tf) as Transform;
                this.tfAlly.parent = this.gobj_ModelParent.transform;
                this.tfAlly.localPosition = Vector3.zero;
                this.tfAlly.localRotation = Quaternion.identity;
                this.tfAlly.localScale = Vector3.one;
                // AllySelect_AnimationLoop finds this component three parents above the model, so
                // gobj_ModelParent must sit two levels below this object.
                this.tfAlly.gameObject.AddComponent<AllySelect_AnimationLoop>();
                this.allyTower = at;
                this.allyModelID = at.modelID;

                this.typeIcon.transform.gameObject.SetActive(true);
                this.typeIcon.atlas = UISupport.GetAtlasByName(at.Type_Symbols.Atlas);
                this.typeIcon.spriteName = at.Type_Symbols.IconName;
            }
            else
            {
                this.typeIcon.transform.gameObject.SetActive(false);
            }

            this.gobj_3DRoot.SetActive(true);
        }
    }

    /// <summary>
    /// 当前格子是否为空
    /// </summary>
    /// <returns></returns>
    public bool IsEmpty()
    {
        return this.allyTower == null;
    }

    /// <summary>
    /// 播放使用替身后当前格子的特效
    /// </summary>
    public void PlayEffect_UseAlly()
    {
        ParticleSystem ps = this.gobj_UseAllyEffect.GetComponent<ParticleSystem>();
        // Calling Stop before Play restarts the effect from its start even while it is still
        // playing. The true argument includes child particle systems.
        ps.Stop(true);
        ps.Play(true);
    }
    /// <summary>
    /// 当替身集齐后播放的动效
    /// </summary>
    public void PlayEffect_SlotFull()
    {
        TweenColor tc = this.gobj_ModelBase.GetComponent<TweenColor>();
        // Resetting before PlayForward lets repeated calls replay the flash from the start colour.
        tc.ResetToBeginning();
        tc.PlayForward();
    }
}
