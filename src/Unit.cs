/*
 * Abstract base for game entities that keep all their state in a Props instance. The typed
 * properties below read and write it, logging an error and returning a fallback when a value is
 * missing; Camp, TargetCamp, RecoverTime, TargetUnit and NavMask fall back without logging. props
 * must be assigned before Init, which builds the BuffResolver over it and registers the HP limit.
 * Update resolves buffs and then runs logic each tick. Destroy unlinks the unit from a transform
 * chain, flags it for removal through NeedDestroy and tears down its skills and logic.
 */
using UnityEngine;

	public abstract class Unit
	{
		protected Unit(){
			
		}
		public int ID;
		public Props props;
		public BuffResolver buffResolver;
		public SkillCaster skillCaster;
		public Mover mover;
		public Logic logic;

		/// <summary>
		/// Set only by Destroy; NeedDestroy reports it.
		/// </summary>
		private bool tobeDestroy = false;

            
		// Region cache
		public int typeID;
		public GameObject gobj_Unit;
		// !Region cache

		public Unit unit_TransformSrc = null;
		/// <summary>
		/// Links of a transform chain: following unit_TransformSrc from a transformer leads to a
		/// unit that is not one. Init sets unit_TransformTarget to the unit itself.
		/// </summary>
		public Unit unit_TransformTarget = null;
		public bool isTransformer;

        #region Preper Region
		public virtual void Init()
		{
			buffResolver = new BuffResolver(props);
                    
			// HP writes above MaxHP are replaced by MaxHP through the detector pair at the end of
			// the class.
			props.AddPropChangeCallbacks(UnitProperty.HP, OnHPOverflow, OnHPOverflowCallback);

			unit_TransformTarget = this;
		}

		#endregion

		public void Update()
		{
			// Buffs are resolved before logic runs on the same tick.
			buffResolver.Resolve();
			if (logic != null)
				logic.Update(this);
		}

		public void Destroy()
		{
			if(isTransformer){
				// A transformer is spliced out: the unit after it now points back to the one
				// before it. Take chain R, T1, T2, where R's target is T2, T1's target is T2 and
				// T2's target is itself. Destroying T2 skips this step, walks back to R and sets
				// R's target to T1. Destroying T1 sets T2's source to R and leaves R alone.
				// unit_TransformSrc must be non-null here, and the walk must reach a
				// non-transformer.
				if(unit_TransformTarget != this){
					unit_TransformTarget.unit_TransformSrc = this.unit_TransformSrc;
				}
				Unit t = unit_TransformSrc;
				while(t.isTransformer)
					t = t.unit_TransformSrc;
				if(t.unit_TransformTarget == this){
					t.unit_TransformTarget = this.unit_TransformSrc;
				}
			}
			tobeDestroy = true;
			if (skillCaster != null)
				skillCaster.Destroy();
			if(logic != null)
				logic.OnUnitDestroy();
		}

		public bool NeedDestroy()
		{
			return tobeDestroy;
		}        

		#region Data Pool
		// main
		public string Name
		{
			get
			{
				if (!props.HaveProp(UnitProperty.Name))
				{
					OutLog.Instance.LogError("This Unit don't have Property " + UnitProperty.Name);
					return string.Empty;
				}
				return props.GetProp<string>(UnitProperty.Name);
			}
			set
			{
				props.SetProp<string>(UnitProperty.Name, value);
			}
		}

		public int TypeID
		{
			get
			{
				if (!props.HaveProp(UnitProperty.TypeID))
				{
					OutLog.Instance.LogError("This Unit don't have Property " + UnitProperty.TypeID);
					return -1;
				}
				return props.GetProp<int>(UnitProperty.TypeID);
			}
			set
			{
				props.SetProp<int>(UnitProperty.TypeID, value);
			}
		}

		public int Camp
		{
			get
			{
				if (!props.HaveProp(UnitProperty.Camp))
					return 0;
				return props.GetProp<int>(UnitProperty.Camp);
			}
			set
			{
				props.SetProp<int>(UnitProperty.Camp, value);
			}
		}

		public int TargetCamp
		{
			get
			{
				if (!props.HaveProp(UnitProperty.TargetCamp))
					return 0;
				return props.GetProp<int>(UnitProperty.TargetCamp);
			}
			set
			{
				props.SetProp<int>(UnitProperty.TargetCamp, value);
			}
		}

		public string LogicState
		{
			get
			{
				if (!props.HaveProp(UnitProperty.LogicState))
				{
					OutLog.Instance.LogError("This Unit don't have Property " + UnitProperty.LogicState);
					return string.Empty;
				}
				return props.GetProp<string>(UnitProperty.LogicState);
			}
			set
			{
				props.SetProp<string>(UnitProperty.LogicState, value);
			}
		}

		public float RecoverTime
		{
			get
			{
				if (!props.HaveProp(UnitProperty.HeroRecoverTime))
					return 0f;
				return props.GetProp<float>(UnitProperty.HeroRecoverTime);
			}
			set
			{
				props.SetProp<float>(UnitProperty.HeroRecoverTime, value);
			}
		}

		// internal

		public float HP
		{
			get
			{
				if (!props.HaveProp(UnitProperty.HP))
				{
					OutLog.Instance.LogError("This Unit don't have HP Property. " + TypeID);
					return 0f;
				}
				return props.GetProp<float>(UnitProperty.HP);
			}
			set
			{
				props.SetProp<float>(UnitProperty.HP, value);
			}
		}

		public float MaxHP
		{
			get
			{
				// MaxHP is the default HP, while HP is the current one. The setter writes only the
				// default, so current HP is unchanged until the next HP write.
				if (!props.HaveProp(UnitProperty.HP, true))
				{
					OutLog.Instance.LogError("This Unit don't have Default HP Property.");
					return 0f;
				}
				return props.GetProp<float>(UnitProperty.HP, true);
			}
			set
			{
				props.SetProp<float>(UnitProperty.HP, value, true);
			}
		}

		public float MP
		{
			get
			{
				if (!props.HaveProp(UnitProperty.MP))
				{
					OutLog.Instance.LogError("This Unit don't have MP Property. " + TypeID);
					return 0f;
				}
				return props.GetProp<float>(UnitProperty.MP);
			}
			set
			{
				props.SetProp<float>(UnitProperty.MP, value);
			}
		}

		public float Speed
		{
			get
			{
				if (!props.HaveProp(UnitProperty.Speed))
				{
					OutLog.Instance.LogError("This Unit don't have Speed Property.");
					return 0f;
				}
				// mult comes from TerrainSpeeds, one factor per collision layer, up to the shorter
				// of the two lengths. Each layer that is valid at the position and has a factor
				// other than 1 overrides mult, so the last such layer wins. Factors [1, 0.5, 0.8]
				// with the position valid in layers 1 and 2 give 0.8, and a base Speed of 4
				// returns 3.2.
				float mult = 1f;
				if(props.HaveProp(UnitProperty.TerrainSpeeds)){
					float[] speed = props.GetProp<float[]>(UnitProperty.TerrainSpeeds);
					for(int i = 0; i < CollisionLayers.LayerInfos.Length && i < speed.Length; i++){
						var layer = CollisionLayers.LayerInfos[i];
						if(PathFind.IsPositionValide(new Vector2(Position.x, Position.z), layer.value)
							&& speed[i] != 1f){
							mult = speed[i];
						}
					}
				}

				return props.GetProp<float>(UnitProperty.Speed) * mult;
			}
			set
			{
				props.SetProp<float>(UnitProperty.Speed, value);
			}
		}

		public float RotSpeed
		{
			get
			{
				if (!props.HaveProp(UnitProperty.RotateSpeed))
				{
					OutLog.Instance.LogError("This Unit ["+Name+"] don't have Property RotateSpeed");
					return 0f;
				}
				return props.GetProp<float>(UnitProperty.RotateSpeed);
			}
			set
			{
				props.SetProp<float>(UnitProperty.RotateSpeed, value);
			}
		}

		// outside
		public Vector3 Position
		{
			get
			{
				if (!props.HaveProp(UnitProperty.Position))
				{
					OutLog.Instance.LogError("This Unit ["+Name+"] don't have Property Position");
					return Vector3.zero;
				}
				return props.GetProp<Vector3>(UnitProperty.Position);
			}
			set
			{
				props.SetProp<Vector3>(UnitProperty.Position, value);
			}
		}

		public Vector3 Rotation
		{
			get
			{
				if (!props.HaveProp(UnitProperty.Rotation))
				{
					OutLog.Instance.LogError("This Unit ["+Name+"] don't have Property Rotation");
					return Vector3.zero;
				}
				return props.GetProp<Vector3>(UnitProperty.Rotation);
			}
			set
			{
				props.SetProp<Vector3>(UnitProperty.Rotation, value);
			}
		}

		public Vector3 Scale
		{
			get
			{
				if (!props.HaveProp(UnitProperty.Scale))
				{
					OutLog.Instance.LogError("This Unit ["+Name+"] don't have Property Scale");
					return new Vector3(1f, 1f, 1f);
				}
				return props.GetProp<Vector3>(UnitProperty.Scale);
			}
			set
			{
				props.SetProp<Vector3>(UnitProperty.Scale, value);
			}
		}

		public Unit TargetUnit
		{
			get
			{
				if (!props.HaveProp(UnitProperty.TargetID))
					return null;
				int id = props.GetProp<int>(UnitProperty.TargetID);
				Unit targetUnit = UnitManager.GetUnit(id);
				return targetUnit;
			}
			set
			{
				if (value == null)
				{
					// A null target is stored as ID -1.
					props.SetProp<int>(UnitProperty.TargetID, -1);
				}
				else
				{
					props.SetProp<int>(UnitProperty.TargetID, value.ID);
				}
			}
		}

		public string Animation
		{
			get
			{
				if (!props.HaveProp(UnitProperty.Animation))
				{
					OutLog.Instance.LogError("This Unit ["+Name+"] don't have Property Animation");
					return string.Empty;
				}
				return props.GetProp<string>(UnitProperty.Animation);
			}
			set
			{
				props.SetProp<string>(UnitProperty.Animation, value);
			}
		}
            
		public byte NavMask{
			get{
				if(!props.HaveProp(UnitProperty.NavMask))
					return 0;
				// Stored as int; the cast keeps the low 8 bits.
				return (byte)props.GetProp<int>(UnitProperty.NavMask);
			}
			set{
				props.SetProp<int>(UnitProperty.NavMask, value);
			}
		}

		#endregion
		public virtual void KillCallback(int id)
		{
			
		}

		/// <summary>
		/// The base class allows every transition.
		/// </summary>
		public virtual bool isLogicTransitionValid(string fromState, string toState)
		{      
			return true;
		}

		/// <summary>
		/// Detector for HP writes that returns true when the new value exceeds MaxHP. Both values
		/// must be non-null, and the (float) unboxing needs curValue to be a boxed float. With
		/// MaxHP 100, a write of 130 returns true.
		/// </summary>
		private bool OnHPOverflow(UnitProperty prop, object origValue, object curValue)
		{
			int orig = (int)float.Parse(origValue.ToString());
			int cur = (int)float.Parse(curValue.ToString());
			return (float)curValue > MaxHP;
		}

		/// <summary>
		/// Replaces the written HP with MaxHP, so the write of 130 stores 100.
		/// </summary>
		private object OnHPOverflowCallback(UnitProperty prop, object origValue, object curValue, int instigator){
			return MaxHP;
		}
	}
