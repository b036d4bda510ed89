//--------------------------------------------------
// USING
//--------------------------------------------------
#region Using Def

using System.Collections.Generic;
using Core.Utils;
using static Table.Sheet.ArmsLvUp;
using static Table.Sheet.ArmsPassive;
using App.Game;
using Core.BigInt;
using App.Enum;

#endregion Using Def

namespace App
{
	/// <summary>
	/// Holds one weapon passive stat built from an ArmsPassive row, together with the level-up row
	/// chosen by the weapon's grade. GetValue turns a level into the stat amount, and StatsList
	/// returns entries to the Stats pool when cleared.
	/// </summary>
	public class Stats : PooledObject
    {
		//----------------------------------------------------------------------
		// VARIABLES
		//----------------------------------------------------------------------
		protected Enum.STATS	            _Type;					//해당 스텟의 종류
		protected Enum.STAT_TARGET	        _Target;
		protected List<float>	            _Parameter;
		protected int			            _OpenLevel;
		protected int			            _ID;
		/// <summary>
		/// True when the stat type appears in GameStats.ADH; set in Init.
		/// </summary>
		protected bool		                bADH;
		protected Table.Sheet.ArmsLvUp.Item _ArmLvUp;
		protected Table.Sheet.ArmsPassive.Item _ArmsPassive;
		/// <summary>
		/// Shared by all instances and loaded from TableConst on the first Init that finds it at 0;
		/// if the table value is 0, every Init loads it again.
		/// </summary>
		public static float pADH1 = 0;
		public const int IAP_VALID = 3;					// 결제 이력 상태 (Net.IAP.State): 받은 상품이 유효
		//----------------------------------------------------------------------
		// PROPERTIES
		//----------------------------------------------------------------------
		#region Properties
		
        public Enum.STATS    Type      { get { return _Type; } }
        public Enum.STAT_TARGET  Target      { get { return _Target; } }
        public List<float>   Parameter { get { return _Parameter; } }
        public int	            OpenLevel	{ get { return _OpenLevel; } }
        public int	            ID	        { get { return _ID; } }
		#endregion Properties


		//----------------------------------------------------------------------
		// METHODS
		//----------------------------------------------------------------------
		#region Methods

		//--------------------------------------------------
		// Init
		//--------------------------------------------------
		public void Init( Table.Sheet.ArmsPassive.Item data )
		{
			_Type	= (Enum.STATS)data.Type;
			_Target = (Enum.STAT_TARGET)data.Target;
			_ArmsPassive=data;
			if (pADH1 == 0)
				pADH1 = Singleton<TableConst>.Instance.ADH_par;


			bADH = (GameStats.ADH.IndexOf(_Type) >= 0);

			// armIdx holds the weapon's Grade, read from the Arms row at data.armIdx, and that
			// grade indexes the level-up rows.
			int	armIdx = Singleton<Table.Manager>.Inst.Data.pArms.Items[ data.armIdx].Grade;
			_ArmLvUp = Singleton<Table.Manager>.Inst.Data.pArmsLvUp.Items[ armIdx ];

			_OpenLevel	=_ArmsPassive.OpenLevel;
			_ID			= _ArmsPassive.ID;
		}

		public float GetValue( int level ,int grade =0)
		{
            // Levels below 1 yield 0; grade defaults to 0 when the caller omits it.
            if ( level < 1 )
				return 0;

			return GameStats.GetWeaponValue( grade , level, _ArmLvUp ,_ArmsPassive);
		}

		#endregion Methods


		//----------------------------------------------------------------------
		// MEMBER FUNCTION : Pooled Object
		//----------------------------------------------------------------------
		#region MemberFunction : Pooled Object
		public override void CleanUp()
		{
			
		}
		#endregion MemberFunction : Pooled Object
	}

	//==============================================================================
	//==============================================================================
	public class StatsList : List<Stats>
	{
		//--------------------------------------------------
		// Constructor
		//--------------------------------------------------
		public StatsList()
		{

		}

		//--------------------------------------------------
		// Destructor
		//--------------------------------------------------
		~StatsList()
		{
			// The finalizer calls StatsList's own Clear, so any remaining entries go back to the
			// Stats pool.
			Clear();
		}

		//--------------------------------------------------
		// Clear
		//--------------------------------------------------		
		public new void Clear()
		{
			// Releases each stat to the Stats pool before removing it; RemoveAt here is List's
			// own, so each entry is released once.
			while( Count > 0 )
			{
				Global.Pool.Stats.ReleaseObject( this[ 0 ] );
				RemoveAt( 0 );
			}
		}

		public override string ToString()
		{
			string result = string.Empty;

			for( int i = 0; i < Count; ++i )
			{
				// Writes one bracketed entry per stat with no separator, for example "<ID:5,
				// OpenLevel:1><ID:7, OpenLevel:10>"; an empty list gives an empty string.
				result += string.Format( "<ID:{0}, OpenLevel:{1}>", this[i].ID, this[i].OpenLevel );
			}

			return result;
		}
	}
}
