/*
 * Tracks the buffs active on a unit and turns them into stat changes. Each Buff is a pooled
 * instance of a Buff-table row. Its Init uses the row's Apply_Time to decide whether it triggers a
 * skill or runs on a timer. Init also draws a pooled ApplySkill for the hit effect and tint, which
 * CleanUp returns. BuffList holds the active buffs, and its ApplyBuff and GetBuffValue overloads
 * fold each matching buff into a value in list order. Every removal in BuffList goes through
 * RemoveAt, which releases the removed buff to the pool.
 */
#region Using

using System.Collections.Generic;

using UnityEngine;

using Core.Utils;

using static App.Data.Unit;

using static Table.Sheet.Buff;
using App.Enum;
using Table.Ganerate;
using Core.BigInt;
using App.Game;

#endregion

namespace App
{
	/// <summary>
	/// <list type="bullet">
	/// <item>
	/// <term>Desc</term>
	/// <description>테이블 원본 정보</description>
	/// </item>
	/// <item>
	/// <term>Remain</term>
	/// <description>버프 타이머, -1 이면 사용하지 않는 버프</description>
	/// </item>
	/// <item>
	/// <term>Skill</term>
	/// <description>적이랑 부딫혔을때 발현되는 스킬 넘버, -1이면 발현되지 않음</description>
	/// </item>
	/// </list>
	/// </summary>
	public class Buff : PooledObject
	{
		// Shop.Type of the sleep-mode shop row (the Goodnight panels look it up by this)
		public enum BUFF_TYPE
		{
			SLEEP = 34,	// after the last SHOP_BUFF type
		}

		//--------------------------------------------------
		// VARIABLES
		//--------------------------------------------------

		//Table원판
		protected	Table.Sheet.Buff.Item	desc;

		/// <summary>
		/// 테이블 원본 정보
		/// </summary>
		public Table.Sheet.Buff.Item	 Desc	{ get { return desc; } }

		/// <summary>
		/// Set only by the value overload of Init, from desc.Key.
		/// </summary>
		public int		Index;
		/// <summary>
		/// 버프 타이머, -1 이면 사용하지 않는 버프
		/// </summary>
		public float	Remain;
		public float	Period;
		/// <summary>
		/// 적이랑 부딫혔을때 발현되는 스킬 넘버, -1이면 발현되지 않음
		/// </summary>
		public int		Skill;
		/// <summary>
		/// Set only by the value overload; the BuffList math reads Desc.Apply_Value instead.
		/// </summary>
		public BigInteger Value;
		public ApplySkill Apply;

		public string	Icon;
		/// <summary>
		/// Set only by the value overload, from the row's Overlap.
		/// </summary>
		public int	    Overlap;


		public GameObject Effect;

		private CActive   active;

		//--------------------------------------------------
		// PROPERTIES
		//--------------------------------------------------
		/// <summary>
		/// 버프를 사용한 유닛의 레벨
		/// </summary>
		public int Level { get {
				// With no owning unit the level is 1, which zeroes the Apply_Level term in
				// BuffList's formulas.
				if ( active == null )
					return 1;

				return active.Level;
			} }
		//--------------------------------------------------
		// METHODS
		//--------------------------------------------------

		public override void CleanUp()
		{
			// Resets the table link, timers and skill number; Index, Value, Overlap, Icon and the
			// owning unit are left as they were.
			desc = null;
			Remain = 0f;
			Period = 0f;
			Skill = 0;

			// Returns the ApplySkill drawn in Init to its pool.
			Global.Pool.ApplySkill.ReleaseObject(Apply);
		}

		/// <summary>
		/// Apply_Time selects the mode. A value of -1 keeps the given skill number as the trigger,
		/// and -2 stores -2. Any other value is timed: Remain takes Apply_Time, Period comes from
		/// the row and Skill is set to -1. In the first two modes Remain and Period are not
		/// written, so they keep their prior values (0 after CleanUp).
		/// </summary>
		public void Init(Table.Sheet.Buff.Item desc, int skill, CActive active)
		{
			this.desc = desc;

			if (desc.Apply_Time == -1f)
			{
				Skill = skill;
			}
			else if (desc.Apply_Time == -2f)
			{
				Skill = -2;
			}
			else
			{
				Skill = -1;

				Period = desc.Period;
				Remain = desc.Apply_Time;
				

			}

			// Each buff gets its own pooled ApplySkill, initialised from the same row for the
			// effect and fill tint.
			Apply = Global.Pool.ApplySkill.GetObject(null);
			Apply.Init( desc );
			this.active = active;
			Icon = desc.Icon;





		}
        /// <summary>
        /// Works like the three-argument Init, except that a timed buff starts from _BuffTIme
        /// instead of the row's Apply_Time. A row with Apply_Time 10 passed 4 begins with Remain 4,
        /// and -1 or -2 rows ignore the argument.
        /// </summary>
        public void Init(Table.Sheet.Buff.Item desc, int skill, CActive active ,float _BuffTIme)
        {
            this.desc = desc;

            if (desc.Apply_Time == -1f)
            {
                Skill = skill;
            }
            else if (desc.Apply_Time == -2f)
            {
                Skill = -2;
            }
            else
            {
                Skill = -1;

                Period = desc.Period;
                Remain = _BuffTIme;


            }

            Apply = Global.Pool.ApplySkill.GetObject(null);
            Apply.Init(desc);
            this.active = active;
            Icon = desc.Icon;





        }
        /// <summary>
        /// Calls the three-argument Init with skill 0 and no unit, so Level is 1, then records the
        /// row key, the value and the overlap count.
        /// </summary>
        public void Init(Table.Sheet.Buff.Item desc, BigInteger value)
		{
            Init(desc, 0, null);

            Index = desc.Key;
            Value = value;
            Overlap = desc.Overlap;


            Apply = Global.Pool.ApplySkill.GetObject(null);
            Apply.Init(desc);

            Icon = desc.Icon;
			
		}


	}

	//==============================================================================
	//==============================================================================
	public class BuffList : List<Buff>
	{
		//--------------------------------------------------
		// Constructor
		//--------------------------------------------------
		public BuffList()
		{

		}

		//--------------------------------------------------
		// Destructor
		//--------------------------------------------------
		~BuffList()
		{
			// The finalizer calls BuffList's own Clear, so any remaining buffs are handed back to
			// the pool.
			Clear();
		}

		//--------------------------------------------------
		// Clear
		//--------------------------------------------------		
		public new void Clear()
		{
			// Removes items through the overridden RemoveAt, so each buff is released to the pool.
			// Because this method hides List.Clear rather than overriding it, code that holds the
			// list as List<Buff> reaches List.Clear, which skips the release.
			while( Count > 0 )
			{
				RemoveAt( 0 );
			}
		}

        //--------------------------------------------------
        // ApplyBuff
        //--------------------------------------------------
        private Buff _ApplyBuff_Buff;
        private float _ApplyBuff_pValue;

        /// <summary>
        /// Folds each buff with When 1 and the requested stat type into value, in list order. Calc
        /// 1 or 3 multiplies, 2 or 4 adds, and other calc values are skipped. Order matters: 100
        /// with +20 then ×2 gives 240, while ×2 then +20 gives 220. bOut is not read.
        /// </summary>
        public BigInteger ApplyBuff(BigInteger value, int stats , bool bOut = false)
        {
             
			if ( Count == 0 )
				return value;

            // ==================================================
            for (int i = 0; i < Count; i++)
			{
				_ApplyBuff_Buff = this[ i ];

				if ( _ApplyBuff_Buff.Desc.When != 1 || _ApplyBuff_Buff.Desc.Stat_Type != stats )
					continue;

                // The per-buff amount is the base plus per-level growth. Apply_Value 1.5,
                // Apply_Level 0.1 and Level 6 give 1.5 + 0.1 × 5 = 2.0, which is converted to
                // BigInteger before the operation.
                _ApplyBuff_pValue = _ApplyBuff_Buff.Desc.Apply_Value
			   + (_ApplyBuff_Buff.Desc.Apply_Level  * ( _ApplyBuff_Buff.Level - 1 ));

                switch (_ApplyBuff_Buff.Desc.Apply_Calc)
				{
					case 1: 
					case 3:		value = value * (BigInteger)_ApplyBuff_pValue;		break;

					case 2: 
					case 4:		value = value + (BigInteger)_ApplyBuff_pValue;		break;
				}

			}

			// RESULT -------------------------------------
			return  value;
		}



     
        //--------------------------------------------------
        // GetBuffValue
        //--------------------------------------------------
        Buff _GetBuffValue_Buff = new Buff();

		/// <summary>
		/// Uses the same filter and fold as ApplyBuff but in float, starting from the value
		/// argument (0 by default). With the default start, add buffs 5 and 3 sum to 8, while a
		/// multiply buff leaves 0. An empty list returns 0 even when a start value is passed.
		/// </summary>
		public float GetBuffValue( int stats , float value = 0f)
		{
			if ( Count == 0 )
				return 0f;

			// ==================================================
			for( int i = 0; i < Count; i++ )
			{
				_GetBuffValue_Buff = this[ i ];

				if ( _GetBuffValue_Buff.Desc.When != 1 || _GetBuffValue_Buff.Desc.Stat_Type != stats )
					continue;

				float cVal = _GetBuffValue_Buff.Desc.Apply_Value
                           + (_GetBuffValue_Buff.Desc.Apply_Level * ( _GetBuffValue_Buff.Level - 1 ));

				switch( _GetBuffValue_Buff.Desc.Apply_Calc )
				{
					case 1: 
					case 3:		value = value * cVal;		break;

					case 2: 
					case 4:		value = value + cVal;		break;
				}
			}

			// RESULT -------------------------------------
			return  value;
		}


		//--------------------------------------------------
		// ApplyBuff
		//--------------------------------------------------
		private Buff	__ApplyBuff_Buff = new Buff();
		private int		__ApplyBuff_pValue;

		public int ApplyBuff( int value, int stats )
		{
			if ( Count == 0 )
				return value;

			// ==================================================
			for( int i = 0; i < Count; i++ )
			{
				__ApplyBuff_Buff = this[ i ];

				if ( __ApplyBuff_Buff.Desc.When != 1 || __ApplyBuff_Buff.Desc.Stat_Type != stats )
					continue;

				// Rounds the per-buff amount to the nearest int before applying it, so 1.5 + 0.2 ×
				// (3 − 1) = 1.9 becomes 2.
				__ApplyBuff_pValue = Mathf.RoundToInt(
						       __ApplyBuff_Buff.Desc.Apply_Value
					    + (__ApplyBuff_Buff.Desc.Apply_Level  * ( __ApplyBuff_Buff.Level - 1 ))
				);

				switch( __ApplyBuff_Buff.Desc.Apply_Calc )
				{
					case 1: 
					case 3:		value = value * __ApplyBuff_pValue;		break;

					case 2: 
					case 4:		value = value + __ApplyBuff_pValue;		break;
				}

			}

			// RESULT -------------------------------------
			return  value;
		}



		//--------------------------------------------------
		// RemoveSkillApply
		//--------------------------------------------------
		private Buff	__RemoveSkillApply_Buff = new Buff();

		/// <summary>
		/// Removes every buff whose Skill equals the argument. After each removal the scan restarts
		/// from index 0, since RemoveAt shifts later items, and it ends after a full pass finds no
		/// match.
		/// </summary>
		public void RemoveSkillApply( int skill )
		{
			bool	bLoop = false;

			do
			{
				bLoop = false;

				for( int i = 0; i < Count; i++ )
				{
					__RemoveSkillApply_Buff = this[ i ];

					if ( __RemoveSkillApply_Buff.Skill == skill )
					{
						bLoop = true;
						RemoveAt( i );

						break;
					}
				}
			}
			while( bLoop == true );
		}

		//--------------------------------------------------
		// RemoveAt
		//--------------------------------------------------
		private Buff		__RemoveAt_item = new Buff();

		/// <summary>
		/// Releases the buff to the Buff pool before taking it out of the list; Clear and
		/// RemoveSkillApply both remove through here.
		/// </summary>
		public new void	RemoveAt( int idx )
		{
			__RemoveAt_item = this[ idx ];
			Global.Pool.Buff.ReleaseObject( __RemoveAt_item );
			base.RemoveAt( idx );
		}



		//--------------------------------------------------
		// FindBuffGroup
		//--------------------------------------------------
		private int	 _FindBuffGroup_pos = -1;

		/// <summary>
		/// Returns the index of the first buff whose Buff_Group equals idx, or -1 when none matches
		/// or the list is empty.
		/// </summary>
		public int	FindBuffGroup( int idx )
		{
			_FindBuffGroup_pos = -1;

			for( int i = 0; i < Count; ++i )
			{
				if ( base[i].Desc.Buff_Group == idx )
				{
					_FindBuffGroup_pos = i;

					break;
				}
			}

			return _FindBuffGroup_pos;
		}


		//--------------------------------------------------
		// FindByIcon
		//--------------------------------------------------
		public bool	FindByIcon( string name )
		{
			for( int i = 0; i < Count; ++i )
			{
				// Compares the table row's icon name rather than the Icon field copied in Init;
				// the match is exact and case-sensitive.
				if ( base[i].Desc.Icon == name )
				{
					return true;
				}
			}

			return false;
		}
	}
}
