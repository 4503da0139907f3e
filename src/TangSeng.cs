/*
 * TangSeng is an AggresiveUnit that is pulled back to idle by an HP change callback whenever HP
 * changes while staying above zero. Each idle frame uses its special skill, adds buff 1007 if HP
 * differs from the previous idle frame, and sets UnitBlock only when MP has changed.
 */
using UnityEngine;

public class TangSeng:AggresiveUnit {

	float lastMp;
	float lastHP;

	public TangSeng() {	
	}

	public override void Init () {
		base.Init();
		LogicState="idle";
		lastHP = HP;
		props.AddPropChangeCallbacks(UnitProperty.HP,IsUnitRevive,UnitReviveCallback);
	}

	object UnitReviveCallback(UnitProperty prop,object origValue,object newValue,int instigator) {
		if(prop!=UnitProperty.HP) {
			OutLog.Instance.LogError("UnitDiedCallback should always use on prop "+UnitProperty.HP);
			return newValue;
		}
		LogicState="idle";
		Animation="idle";
		return newValue;
	}

	/// <summary>
	/// Fires only when both old and new HP are above 0; a null old value or any zero or negative
	/// side returns false, so changes into or out of death do not trigger it.
	/// </summary>
	bool IsUnitRevive(UnitProperty prop,object origValue,object newValue) {
		if(prop!=UnitProperty.HP) {
			OutLog.Instance.LogError("IsUnitDied should always use on prop "+UnitProperty.HP);
			return false;
		}
		if(origValue==null) return false;
		float origHP=(float)origValue;
		float newHP=(float)newValue;
		if(origHP>0f && newHP>0f) {
			return true;
		}
		return false;
	}

	protected override string OnIdle (string state)
	{
		UseSpecialSkill();

		// lastHP holds the HP seen at the previous idle frame, so any HP change between idle
		// frames adds the buff once.
		if (lastHP != HP)
		{
			buffResolver.AddBuff(1007, ID);
		}

		lastHP = HP;

		// lastMp starts at 0, so a unit whose MP starts at 0 changes nothing here until its MP
		// changes.
		if(lastMp == MP)
			return state;

		// MP is truncated, so 0.7 counts as 0 and sets UnitBlock to 1000; any MP of 1 or more
		// removes rage and sets UnitBlock to 0.
		if((int)MP==0)
		{
			props.SetProp<int>(UnitProperty.UnitBlock,1000,false);
		}
		else
		{
			RemoveRage();
			props.SetProp<int>(UnitProperty.UnitBlock,0,false);
		}
		lastMp = MP;

		return state; 
	}

	protected override string OnDying (string state)
	{
		OutLog.Instance.Log("Tangseng on Dying!" + state)
;		return state;
	}
}
