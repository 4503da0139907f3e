/// <summary>
/// Holds one applied instance of a buff: a private copy of its table data, a timer, a remaining
/// count and the unit that applied it. The constructor scales the copied value by the instigator's
/// bonus property. GetBuffEffectType builds the key that groups buffs with the same effect on the
/// same property. BuffStack merges a repeated buff of the same ID into this one.
/// </summary>
public class Buff
{

    public BuffData buffData;
    public float curTime = 0f;					//Buff的记时
    public int remainEffectTimes = 0;			//剩余生效次数
    public int instigator = -1;					//谁加的buff？

    public Buff(BuffData _buffData, int _instigator)
    {
        // Copied so that scaling and stacking change only this instance, not the shared table
        // entry it came from.
        buffData = new BuffData(_buffData);
        remainEffectTimes = buffData.EffectTimes;
        instigator = _instigator;
        Unit instigatorUnit = UnitManager.GetUnit(_instigator);
        if (instigatorUnit != null)
        {
            if (instigatorUnit.props.HaveProp(buffData.BonusType))
            {
                object _value = instigatorUnit.props.GetProp<object>(buffData.BonusType);
                // Only float values are scaled: a buff value of 10 with a bonus property of 1.5
                // becomes 15. Any other pairing leaves the value as it is.
                if (_value is float && buffData.Value is float)
                {
                    buffData.Value = (float)_value * (float)buffData.Value;//计算好附属属性对buff value的影响
                }
            }
        }
    }

    public BuffEffectType GetBuffEffectType()
    {
        BuffEffectType bet = new BuffEffectType();
        bet.effectType = buffData.EffectType;
        bet.targetProp = buffData.TargetProp;
        bet.changeDef = buffData.ChangeDef;
        return bet;
    }

    public void BuffStack(Buff newBuff)
    {//BUFF堆叠
        if (buffData.ID != newBuff.buffData.ID)
        {
            OutLog.Instance.LogError("Cannot stach two kind of buff!");
        }

        switch (buffData.StackType)
        {
            case StackType.TimePlus://延长时间
                buffData.Value = newBuff.buffData.Value;
                // Permanent buffs gain the new buff's remaining count. Timed buffs extend their
                // duration.
                if (buffData.Permanent) { remainEffectTimes += newBuff.remainEffectTimes; }
                else { buffData.LastTime += newBuff.buffData.LastTime; }
                break;
            case StackType.TimeRefresh://刷新时间、次数
                buffData.Value = newBuff.buffData.Value;
                curTime = 0f;
                remainEffectTimes = newBuff.buffData.EffectTimes;
                break;
            case StackType.ValuePlus://值相加
                // Both values must hold the same boxed type; a float 2 plus a float 3 gives 5.
                if (buffData.Value is float)
                {
                    buffData.Value = (float)buffData.Value + (float)newBuff.buffData.Value;
                }
                else if (buffData.Value is int)
                {
                    buffData.Value = (int)buffData.Value + (int)newBuff.buffData.Value;
                }
                break;
            case StackType.NONE:
                break;
        }
        // Whatever the stack type, the newest applier becomes the instigator.
        instigator = newBuff.instigator;
    }

}

public class BuffEffectType
{//一种buff效果的标识类，用于buff字典的key

    public UnitProperty targetProp;
    public EffectType effectType;
    public bool changeDef;

    public BuffEffectType() { }

    /// <summary>
    /// Packs the three fields into one number: effect type 2, property 3 and changeDef true give
    /// 2301. Equals still compares the fields, so keys that share a hash stay distinct.
    /// </summary>
    public override int GetHashCode()
    {
        return (int)effectType * 1000 + (int)targetProp * 100 + (changeDef ? 1 : 0);
    }

    public override bool Equals(object obj)
    {
        BuffEffectType oType = (BuffEffectType)obj;
        if (oType == null) { return false; }
        return targetProp == oType.targetProp && effectType == oType.effectType && changeDef == oType.changeDef;
    }

}
