/*
 * Describes one kind of buff as a plain data record: the value it applies, which property it
 * targets and how, its chance, its resistance and bonus properties, its stacking rule, timing and
 * effects. The copy constructor copies every field, so each applied buff can change its own copy.
 */
using System;
using LitJson;

public class BuffData
{

    public int ID;
    public object Value;						//被Buff的属性修改的值（float，Vector3，int）
    /// <summary>
    /// Below 1, a random roll decides; 1 or more always applies.
    /// </summary>
    public float Chance;						//Buff触发概率
    public UnitProperty TargetProp;				//被Buff的属性
    public EffectType EffectType;	//Buff的效果类型
    public bool ChangeDef;						//被Buff的属性是否为Def
    public UnitProperty BonusType;				//依附的属性
    public UnitProperty ResistanceType;			//抗性属性
    public StackType StackType;		//堆叠类型
    public int EffectTimes;						//效果生效次数
    public float LastTime;						//持续时间

    /// <summary>
    /// Permanent buffs apply once per LastTime period and lose one EffectTimes count per period;
    /// temporary ones last LastTime in total.
    /// </summary>
    public bool Permanent = true;				//是否是永久Buff（如果是永久Buff，则LastTime为每次生效时间）

    public String BuffVfx = String.Empty;		//Buff生效时播放的VFX
    public String BuffSfx = String.Empty;		//Buff生效时播放的SFX
    public int SfxMixID = -1;					//Buff发声时选用的播放源，初始化为-1
    /// <summary>
    /// A value of -1 means no child buff.
    /// </summary>
    public int ChildBuffID = -1;				//子Buff（该Buff添加时递归添加子Buff）

    public BuffData(BuffData buffData)
    {
        ID = buffData.ID;
        Value = buffData.Value;
        Chance = buffData.Chance;
        TargetProp = buffData.TargetProp;
        EffectType = buffData.EffectType;
        ChangeDef = buffData.ChangeDef;
        BonusType = buffData.BonusType;
        ResistanceType = buffData.ResistanceType;
        StackType = buffData.StackType;
        EffectTimes = buffData.EffectTimes;
        LastTime = buffData.LastTime;
        Permanent = buffData.Permanent;
        BuffVfx = buffData.BuffVfx;
        BuffSfx = buffData.BuffSfx;
        SfxMixID = buffData.SfxMixID;
        ChildBuffID = buffData.ChildBuffID;
    }


    public BuffData()
    {
    }

    public static BuffData LoadFromJson(JsonData jsonData)
    {
        return null;
    }

}
