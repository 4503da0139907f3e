/*
 * Keeps the buffs on one unit and turns them, each frame, into property values on that unit's
 * Props. AddBuff checks chance, child buffs and immunity, then either files a new buff under its
 * effect key in the permanent or temporary dictionary or stacks it onto the buff already held for
 * that ID. Resolve runs permanent buffs first and temporary ones second, each sorted by
 * cmpBuffType, folding buff values into the current property value through the type-pair
 * calculators. permanentProps holds the base values temporary buffs start from, and the sound list
 * built during resolution decides which buff sounds start and stop.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BuffResolver
{

    private Props ownerProps;
    private List<int> childBuffIDs = new List<int>();
    /// <summary>
    /// Base values for properties touched by temporary buffs. Temporary resolution starts from here
    /// every frame instead of from the owner's value, which already includes last frame's temporary
    /// effects.
    /// </summary>
    private Props permanentProps = new Props();//记录permanentBuffDict中临时改变的prop值

    public bool Enabled = true;

    public delegate void BuffAddDelegate(BuffData buffData);
    public delegate void BuffRemoveDelegate(BuffData buffData);
    public event BuffAddDelegate BuffAddedEvt;
    public event BuffRemoveDelegate BuffRemovedEvt;

    private Dictionary<BuffEffectType, List<Buff>> tempBuffDict = new Dictionary<BuffEffectType, List<Buff>>();
    private Dictionary<BuffEffectType, List<Buff>> permanentBuffDict = new Dictionary<BuffEffectType, List<Buff>>();
    private List<string> currentAudioList;                              //当前发出声音的Buff
    /// <summary>
    /// One held buff per ID; a repeat AddBuff of the same ID stacks onto this entry instead of
    /// adding a second buff.
    /// </summary>
    private Dictionary<int, Buff> buffDict = new Dictionary<int, Buff>();

    /// <summary>
    /// Shared table of buff definitions by ID, replaced whole by InitBuffDatas.
    /// </summary>
    public static Dictionary<int, BuffData> buffDataDict = new Dictionary<int, BuffData>();

    public BuffResolver(Props prop)
    {
        currentAudioList = new List<string>();
        ownerProps = prop;
        // Links back so the owner's Props can reach this resolver.
        ownerProps.buffResolver = this;

        // Calculators are keyed first by the type of the buff's value, then by the type of the
        // property's current value.
        buffCalculators.Add(typeof(float), new Dictionary<Type, BuffCalculator>());
        buffCalculators[typeof(float)].Add(typeof(float), effectCalcFloatFloat);
        buffCalculators[typeof(float)].Add(typeof(int), effectCalcFloatInt);
        buffCalculators[typeof(float)].Add(typeof(Vector3), effectCalcFloatVec);

        buffCalculators.Add(typeof(Vector3), new Dictionary<Type, BuffCalculator>());
        buffCalculators[typeof(Vector3)].Add(typeof(Vector3), effectCalcVecVec);

        buffCalculators.Add(typeof(int), new Dictionary<Type, BuffCalculator>());
        buffCalculators[typeof(int)].Add(typeof(int), effectCalcIntInt);

        buffCalculators.Add(typeof(object), new Dictionary<Type, BuffCalculator>());
        buffCalculators[typeof(object)].Add(typeof(object), effectCalcObjectObject);
    }

    public static void InitBuffDatas(Dictionary<int, BuffData> dict)
    {//初始化Buff表
        buffDataDict = dict;
    }

    public void AddBuff(int id, int instigator)
    {
        if (!Enabled) return;

        BuffData bdata = null;
        if (!buffDataDict.TryGetValue(id, out bdata)) { return; }

        // The buff is built, and scaled by the instigator's bonus property, before the chance
        // roll.
        Buff newbuff = new Buff(buffDataDict[id], instigator);

        float random = 0;
        // With Chance 0.3, a roll of 0.5 skips the buff; a Chance of 1 or more never rolls.
        if (newbuff.buffData.Chance < 1.0f)
        {
            random = UnityEngine.Random.Range(0.0f, 1.0f);
            if (random > newbuff.buffData.Chance) { return; }//生成随机数检查是否需要添加buff      
        }

        if (newbuff.buffData.ChildBuffID != -1)
        {//有子buff
            // childBuffIDs stops a cycle of child IDs from recursing forever. It is cleared when a
            // buff without a child is reached, and each ID leaves it once its child has been tried.
            if (!childBuffIDs.Contains(newbuff.buffData.ID))
            {
                childBuffIDs.Add(newbuff.buffData.ID);
                // The child is added before this buff's immunity check, so it is added even if
                // this buff is then blocked.
                AddBuff(newbuff.buffData.ChildBuffID, instigator);//递归添加子Buff
                childBuffIDs.Remove(newbuff.buffData.ID);
            }
        }
        else
        {
            childBuffIDs.Clear();//回收子buff列表
        }

        // This result is only an immunity test; resolution computes the resisted value again each
        // frame.
        object value = CalcDefencedValue(newbuff.buffData.Value, newbuff.buffData.ResistanceType);
        if (value == null)
        {//计算免疫
            return;
        }

        if (!buffDict.ContainsKey(id))
        {
            buffDict.Add(id, newbuff);
            //触发BUFF加载事件
            if (BuffAddedEvt != null) { BuffAddedEvt(buffDataDict[id]); }

            // Permanent buffs apply in periodic steps that persist; temporary ones are recomputed
            // from the base every frame.
            Dictionary<BuffEffectType, List<Buff>> dict = null;
            if (newbuff.buffData.Permanent)
            {
                dict = permanentBuffDict;
            }
            else
            {
                dict = tempBuffDict;
            }
            BuffEffectType bet = newbuff.GetBuffEffectType();
            if (!dict.ContainsKey(bet))
            {
                dict.Add(bet, new List<Buff>());
            }
            // Buffs sharing a key are resolved in the order they were added.
            dict[bet].Add(newbuff);
        }
        else
        {
            Buff buffedBuff = buffDict[id];
            // The existing buff keeps its timer and count except where its stack type changes
            // them; the new instance is discarded.
            buffedBuff.BuffStack(newbuff);
        }
    }

    public void Resolve()
    {//依次解析被动和主动buff

        if (!Enabled) return;

        List<string> buffSfxList = new List<string>();

        // Order matters: permanent resolution may update permanentProps, which temporary
        // resolution then uses as its base.
        ResolvePermentalBuffs(buffSfxList);
        ResolveTempBuffs(buffSfxList);

        #region buff sfx play

        playBuffSound(buffSfxList);

        #endregion
    }

    private void playBuffSound(List<string> buffSfxList)
    {
        try
        {
			// Entries have the form name#mixID, so one name can play once per mix ID. Any entry
			// not yet playing is started.
			foreach (string sfx in buffSfxList) 
			{
				string buffSfxName = sfx.Split ('#') [0];
				if (!currentAudioList.Contains (sfx)) 
				{
					int sfxMixID = int.Parse (sfx.Split ('#') [1]);
					AudioManager.Instance.Play (buffSfxName, false, string.Empty, sfxMixID);
					currentAudioList.Add (sfx);
				}
			}

			// Sounds whose buff is no longer listed this frame are stopped; i-- keeps the loop on
			// the element that shifted into the removed slot.
			for (int i = 0; i < currentAudioList.Count; i++) 
			{
				string buffSfxName = currentAudioList [i].Split ('#') [0];
				if (!buffSfxList.Contains (currentAudioList [i])) 
				{
					AudioManager.Instance.StopPlayByName (buffSfxName);
					currentAudioList.RemoveAt (i--);
				}
			}
        }
        catch (Exception e)
        {
            // A malformed entry, for example one without a '#' or with a non-numeric mix ID, ends
            // this frame's sound update at that point.
            OutLog.Instance.LogError("playBuffSound: [" + e.Message + "]");
        }
    }

    private void ResolveTempBuffs(List<string> buffSfxList)
    {
        List<BuffEffectType> bets = new List<BuffEffectType>(tempBuffDict.Keys);
        // Keys are sorted on each call because dictionary order is not defined.
        bets.Sort(cmpBuffType);
        foreach (BuffEffectType bet in bets)
        {
            object currValue = null;
            // The first time a property is seen, its current owner value, or null if it has none,
            // is saved as the base.
            if (!permanentProps.HaveProp(bet.targetProp, bet.changeDef))
            {
                if (ownerProps.HaveProp(bet.targetProp, bet.changeDef))
                {
                    permanentProps.SetProp<object>(bet.targetProp, ownerProps.GetProp<object>(bet.targetProp, bet.changeDef), bet.changeDef);
                }
				else 
				{
					permanentProps.SetProp<object> (bet.targetProp, null, bet.changeDef);
				}

            }
            if (permanentProps.HaveProp(bet.targetProp, bet.changeDef))
            {
                currValue = permanentProps.GetProp<object>(bet.targetProp, bet.changeDef);
            }
            List<Buff> blist = tempBuffDict[bet];
            int caster = -1;

            for (int i = 0; i < blist.Count; )
            {
                Buff buff = blist[i];
                caster = buff.instigator;
                // Set replaces the running value; other effect types need a current value and are
                // skipped while it is null.
                if (bet.effectType == EffectType.Set)
                {
                    currValue = CalcDefencedValue(buff.buffData.Value, buff.buffData.ResistanceType);
                }
                else if (currValue != null)
                {
                    // For example, a float buff on an int property uses the float-int calculator.
                    BuffCalculator calculator = getCalculator(buff.buffData.Value.GetType(), currValue.GetType());
                    object defedValue = CalcDefencedValue(buff.buffData.Value, buff.buffData.ResistanceType);
                    currValue = calculator(defedValue, currValue, buff.buffData.EffectType);
                }

                buff.curTime += Time.deltaTime;

                // A negative LastTime never expires by time. The buff has still contributed this
                // frame before it is removed.
                if (buff.buffData.LastTime >= 0f && buff.curTime > buff.buffData.LastTime)
                {
                    buff.remainEffectTimes = 0;
                }

                // A buff whose EffectTimes is 0 is removed on its first resolution.
                if (buff.remainEffectTimes == 0)
                {//Buff失效
                    //触发BUFF移除事件
                    if (BuffRemovedEvt != null) { BuffRemovedEvt(buff.buffData); }
                    buffDict.Remove(buff.buffData.ID);
                    // The index is not advanced after a removal, since the next buff has moved
                    // into slot i.
                    blist.RemoveAt(i);
                }
                else
                {
                    i++;
                }
				if (buff.buffData.BuffSfx != string.Empty) 
				{
					string sfx = buff.buffData.BuffSfx + "#" + buff.buffData.SfxMixID;
					// Only buffs still in the list keep their sound playing.
					if (blist.Contains (buff) && !buffSfxList.Contains (sfx)) {
						buffSfxList.Add (sfx);
					}
				}
            }

            // Keys stay in the dictionary after their list empties, so the base value keeps being
            // written back each frame; a null base removes the property.
            if (currValue == null)
            {
                ownerProps.RemoveProp(bet.targetProp, bet.changeDef);
            }
            else
            {
                // The caster reported is the instigator of the last buff in the list, or -1 if the
                // list is empty.
                ownerProps.SetPropByBuff(bet.targetProp, currValue, bet.changeDef, caster);
            }
        }
    }

    private void ResolvePermentalBuffs(List<string> buffSfxList)
    {
        List<BuffEffectType> bets = new List<BuffEffectType>(permanentBuffDict.Keys);
        bets.Sort(cmpBuffType);
        foreach (BuffEffectType bet in bets)
        {
            object currValue = null;
            // Reads the tracked base if there is one, so a permanent step also lands under any
            // temporary buffs on the same property.
            if (permanentProps.HaveProp(bet.targetProp, bet.changeDef))
            {
                currValue = permanentProps.GetProp<object>(bet.targetProp, bet.changeDef);
            }
            else if (ownerProps.HaveProp(bet.targetProp, bet.changeDef))
            {
                currValue = ownerProps.GetProp<object>(bet.targetProp, bet.changeDef);
            }
            bool modifyProp = false;
            List<Buff> blist = permanentBuffDict[bet];
            int caster = -1;

            for (int i = 0; i < blist.Count;)
            {
                Buff buff = blist[i];
                caster = buff.instigator;
                // A permanent buff acts only when its timer is at zero: on its first frame and
                // after each completed period.
                if (buff.curTime == 0f)
                {
                    if (bet.effectType == EffectType.Set)
                    {
                        modifyProp = true;
                        currValue = CalcDefencedValue(buff.buffData.Value, buff.buffData.ResistanceType);
                    }
                    else if (currValue != null)
                    {
                        modifyProp = true;
                        BuffCalculator calculator = getCalculator(buff.buffData.Value.GetType(), currValue.GetType());
                        object defedValue = CalcDefencedValue(buff.buffData.Value, buff.buffData.ResistanceType);
                        currValue = calculator(defedValue, currValue, buff.buffData.EffectType);
                    }
                }

                buff.curTime += Time.deltaTime;

                // With LastTime 1 and EffectTimes 3, it applies at 0, again after the timer passes
                // 1, and again after it passes 1 once more; the third period end brings the count
                // to 0 and removes it. A negative LastTime applies once and never ends; a count
                // starting below zero never reaches zero.
                if (buff.buffData.LastTime >= 0f && buff.curTime > buff.buffData.LastTime)
                {
                    buff.curTime = 0f;
                    buff.remainEffectTimes--;
                }

                if (buff.remainEffectTimes == 0)
                {//Buff失效
                    //触发BUFF移除事件
                    if (BuffRemovedEvt != null) { BuffRemovedEvt(buff.buffData); }
                    buffDict.Remove(buff.buffData.ID);
                    blist.RemoveAt(i);
                }
                else
                {
                    i++;
                }
				if (buff.buffData.BuffSfx != string.Empty) 
				{
					string sfx = buff.buffData.BuffSfx + "#" + buff.buffData.SfxMixID;
					if (blist.Contains (buff) && !buffSfxList.Contains (sfx)) {
						buffSfxList.Add (sfx);
					}
				}
            }

            if (currValue != null)
            {
                // The owner is written only in a frame where some buff acted, so other changes to
                // the property stay untouched between steps.
                if (modifyProp)
                {
                    ownerProps.SetPropByBuff(bet.targetProp, currValue, bet.changeDef, caster);
                    // The base is updated only if temporary buffs already track this property.
                    if (permanentProps.HaveProp(bet.targetProp, bet.changeDef))
                    {
                        permanentProps.SetProp<object>(bet.targetProp, currValue, bet.changeDef);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Lets other code change the base under temporary buffs; properties not yet tracked are left
    /// alone.
    /// </summary>
    public void SetPermanentProp<T>(UnitProperty prop, T value, bool def)
    {
        if (permanentProps.HaveProp(prop, def))
        {
            permanentProps.SetProp(prop, value, def);
        }
    }

    public void ClearAllBuff()
    {
        // Removes from the end, firing the removal event for each buff. Keys, permanentProps and
        // the owner's current values are left as they are.
        foreach (BuffEffectType bet in permanentBuffDict.Keys)
        {
            List<Buff> buffs = permanentBuffDict[bet];
            while (buffs.Count > 0)
            {
                int index = buffs.Count - 1;
                if (BuffRemovedEvt != null) { BuffRemovedEvt(buffs[index].buffData); }
                buffDict.Remove(buffs[index].buffData.ID);
                buffs.RemoveAt(index);
            }
        }
        foreach (BuffEffectType bet in tempBuffDict.Keys)
        {
            List<Buff> buffs = tempBuffDict[bet];
            while (buffs.Count > 0)
            {
                int index = buffs.Count - 1;
                if (BuffRemovedEvt != null) { BuffRemovedEvt(buffs[index].buffData); }
                buffDict.Remove(buffs[index].buffData.ID);
                buffs.RemoveAt(index);
            }
        }
    }

    //Buff属性开始的作用顺序：先起作用的要排在前面返回-1
    private int cmpBuffType(BuffEffectType e1, BuffEffectType e2)
    {
        // LogicState keys sort first, then the rest follow the property enum's order.
        if (e1.targetProp != e2.targetProp)
        {
            //LogicState > 其他
            if (e1.targetProp == UnitProperty.LogicState) { return -1; }
            if (e2.targetProp == UnitProperty.LogicState) { return 1; }
            else return e1.targetProp.CompareTo(e2.targetProp);
        }
        else
        {
            if (e1.effectType != e2.effectType)
            {//按效果类型排序
                // Within one property, lower effect type values are applied first.
                return e1.effectType.CompareTo(e2.effectType);
            }
            else
            {//changeDef为true的优先
                // true.CompareTo(false) is 1, negated to -1, so a key with changeDef true comes
                // before one without.
                return e1.changeDef.CompareTo(e2.changeDef) * -1;
            }
        }
    }

    #region scripted buff functions

    private object CalcDefencedValue(object value, UnitProperty defenseProp)
    {
        // Float values are scaled by a float resistance: 10 with resistance 0.5 gives 5. A
        // non-float value with a float resistance of exactly 0 returns null, meaning immune; any
        // other mix is returned unchanged.
        if (ownerProps.HaveProp(defenseProp))
        {
            object defValue = ownerProps.GetProp<object>(defenseProp);
            if (value is float && defValue is float)
            {
                return (float)value * (float)defValue;
            }
            else
            {
                if (!(value is float) && defValue is float)
                {
                    if ((float)defValue == 0f)
                    {
                        return null;
                    }
                }
            }
        }
        return value;
    }

    private delegate object BuffCalculator(object evalue, object ovalue, EffectType effectType);

    private Dictionary<Type, Dictionary<Type, BuffCalculator>> buffCalculators = new Dictionary<Type, Dictionary<Type, BuffCalculator>>();

    /// <summary>
    /// A pair with no calculator is logged and falls back to the object calculator, which keeps
    /// the current value.
    /// </summary>
    private BuffCalculator getCalculator(Type effectType, Type origType)
    {
        if (buffCalculators.ContainsKey(effectType) && buffCalculators[effectType].ContainsKey(origType))
        {
            return buffCalculators[effectType][origType];
        }
        else
        {
            OutLog.Instance.LogError(effectType.ToString() + " / " + origType.ToString());
            return this.buffCalculators[typeof(object)][typeof(object)];
        }
    }

    private static object effectCalcIntInt(object evalue, object ovalue, EffectType effectType)
    {
        // Multiply and Plus work on the int values; BitAnd and BitOr combine bits. Any other type
        // logs and keeps the current value.
        if (effectType == EffectType.Multiply) { return (int)ovalue * (int)evalue; }
        if (effectType == EffectType.Plus) { return (int)ovalue + (int)evalue; }
        if (effectType == EffectType.Set) { return evalue; }
        else if (effectType == EffectType.BitAnd) { return (int)evalue & (int)ovalue; }
        else if (effectType == EffectType.BitOr) { return (int)evalue | (int)ovalue; }
        OutLog.Instance.LogError("Cannot apply int on int by " + effectType);
        return ovalue;
    }

    private static object effectCalcFloatFloat(object evalue, object ovalue, EffectType effectType)
    {
        if (effectType == EffectType.Multiply) { return (float)ovalue * (float)evalue; }
        if (effectType == EffectType.Plus) { return (float)ovalue + (float)evalue; }
        // PlusPercentage treats the buff value as a fraction: 100 with 0.2 gives 120.
        if (effectType == EffectType.PlusPercentage) { return (float)ovalue * (1 + (float)evalue); }
        if (effectType == EffectType.Set) { return evalue; }
        OutLog.Instance.LogError("Cannot apply float on float by " + effectType);
        return ovalue;
    }

    private static object effectCalcFloatInt(object evalue, object ovalue, EffectType effectType)
    {
        // Results are cut toward zero by the int cast: 7 multiplied by 1.5 gives 10.
        if (effectType == EffectType.Multiply) { return (int)((int)ovalue * (float)evalue); }
        if (effectType == EffectType.Plus) { return (int)((int)ovalue + (float)evalue); }
        if (effectType == EffectType.PlusPercentage) { return (int)((int)ovalue * (1 + (float)evalue)); }
        if (effectType == EffectType.Set) { return (int)(float)evalue; }
        OutLog.Instance.LogError("Cannot apply float on int by " + effectType);
        return ovalue;
    }
    private static object effectCalcFloatVec(object evalue, object ovalue, EffectType effectType)
    {
        // Only Multiply is supported, scaling each component by the float.
        if (effectType == EffectType.Multiply) { return (Vector3)ovalue * (float)evalue; }
        OutLog.Instance.LogError("Cannot apply float on Vector3 by " + effectType);
        return ovalue;
    }
    private static object effectCalcObjectObject(object evalue, object ovalue, EffectType effectType)
    {
        return ovalue;
    }
    private static object effectCalcVecVec(object evalue, object ovalue, EffectType effectType)
    {
        // Multiply on two vectors returns their cross product.
        if (effectType == EffectType.Multiply) { return Vector3.Cross((Vector3)ovalue, (Vector3)evalue); }
        if (effectType == EffectType.Plus) { return (Vector3)ovalue + (Vector3)evalue; }
        if (effectType == EffectType.Set) { return evalue; }
        OutLog.Instance.LogError("Cannot apply Vector3 on Vector3 by " + effectType);
        return ovalue;
    }

    #endregion
}
