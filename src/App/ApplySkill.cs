/*
 * Holds the data one skill or buff effect needs when it lands, read from a table row and kept in a
 * pooled object. The Active-sheet Init fills the full skill set: range, parameters, targets and
 * attack attributes. It also looks up the matching list in the table manager when the row links a
 * buff list. The Buff-sheet Init is called by Buff.Init on each pooled instance and sets only the
 * hit effect and the fill tint. CleanUp resets the fill and buff fields, and the read-only
 * properties expose the fields to callers.
 */
#region Using

using System.Collections.Generic;
using UnityEngine;
using Core.Utils;
using static Table.Sheet.Active;
using static Table.Sheet.Buff;
using static App.Data.Unit;

using Table.Ganerate;

#endregion

namespace App
{
    public class ApplySkill : PooledObject
    {


       
        //--------------------------------------------------
        // PROPERTIES
        //--------------------------------------------------

        #region Properties
     
        public int ID { get { return _ID; } }

        public Enum.SKILL_RANGE RangeType { get { return _RangeType; } }

        public List<float> RangeValue { get { return _RangeValue; } }

        public List<float> Parameter { get { return _Parameter; } }

        public int DamagedEffect { get { return _DamagedEffect; } }

        public string DamagedSound { get { return _DamagedSound; } }

        public Enum.SKILL_BUFF Buff { get { return _Buff; } }

        public List<float> Buff_Par { get { return _Buff_Par; } }

        public float Distance { get { return _Distance; } }

		public bool IsSkill { get { return _IsSkill; } }

        public List<int> Target { get { return _Target; } }

        public List<Enum.UNIT_TYPE_AIRGROUND> AirGround { get { return _AirGround; } }

        public float Value_Level { get { return _Value_Level; } }

        //Unit-----------------------------------------------
        public CActive Parent { get { return parent; } }
        /// <summary>
        /// Typed from Table.Ganerate, not the BuffList in App; it is null unless the Active row's
        /// Buff is 2 and the table holds a matching key.
        /// </summary>
        public Table.Ganerate.BuffList BuffList { get { return buffList; } }
        #endregion Properties

        //--------------------------------------------------
        // VARIALBLES
        //--------------------------------------------------

        #region Variables

        protected int _ID;

        protected Enum.SKILL_RANGE _RangeType;

        protected List<float> _RangeValue;

        protected List<float> _Parameter;

        protected int _DamagedEffect;

        protected string _DamagedSound;

        protected Enum.SKILL_BUFF _Buff;

        protected List<float> _Buff_Par;

        protected float _Distance;

		protected bool _IsSkill;

        protected List<int> _Target;

        protected List<Enum.UNIT_TYPE_AIRGROUND> _AirGround;

        protected float _Value_Level;

        //Unit---------------------------------------------------
        protected CActive parent;
        protected Table.Ganerate.BuffList buffList;

        public float FillAlpha;
        public Color FillColor;
       
        public float Scale;

        #endregion Variables

        //--------------------------------------------------
        // METHODS
        //--------------------------------------------------

        #region Methods
        private string[] _Init_colors;

        private char _Init_Comma = ',';

        /// <summary>
        /// Active-sheet path; every field except the fill tint comes from the row, and the fill is
        /// set to opaque white.
        /// </summary>
        public void Init( Table.Sheet.Active.Item data, CActive parent)
        {
            _ID = data.ID;

            _RangeType = (Enum.SKILL_RANGE)data.RangeType;

            _RangeValue = data.RangeValue;

            _DamagedEffect = data.DamagedEffect;

            // Both Init overloads set the sound to empty, so DamagedSound is empty after either.
            _DamagedSound = string.Empty;

            _Distance = data.Distance;

            _Parameter = data.Parameter;

            _Buff = (Enum.SKILL_BUFF)data.Buff;

            _Buff_Par = data.Buff_Par;

			// Only 1 counts as true; 0, 2 or any other value gives false.
			_IsSkill = (data.IsSkill == 1);
            
            _AirGround = new List<Enum.UNIT_TYPE_AIRGROUND>();


            _Value_Level = data.Value_Level;

			//FillEffect---------------------------------------
			FillAlpha = 1f;
			FillColor = Color.white;

            // Attribute 3 expands into two entries, MAGIC and PHYSICAL; any other value is cast
            // straight to one entry, so the list ends with one or two items.
            if (data.ATK_Attribute == 3)
            {
                _AirGround.Add(Enum.UNIT_TYPE_AIRGROUND.MAGIC);
                _AirGround.Add(Enum.UNIT_TYPE_AIRGROUND.PHYSICAL);
            }
            else
            {
                _AirGround.Add((Enum.UNIT_TYPE_AIRGROUND)data.ATK_Attribute);
            }

            _Target = new List<int>();
            // Copying stops at the first zero, which ends the list; Target [3, 5, 0, 7] gives [3,
            // 5].
            for (int i = 0; i < data.Target.Count; ++i)
            {
                int pos = data.Target[i];

                if (pos == 0)
                {
                    break;
                }
               

                _Target.Add(pos);

            }

            

			//Unit--------------------------------------------
			this.parent = parent;
            // Because of the && short-circuit, Buff_Par[0] is read only when Buff is 2; the float
            // is truncated to an int key, so 12.0 selects entry 12.
            if (data.Buff == 2 && Singleton<Table.Manager>.Inst.GenData.Buff.ContainsKey((int)data.Buff_Par[0]) == true)
            {
                buffList = Singleton<Table.Manager>.Inst.GenData.Buff[(int)data.Buff_Par[0]];
            }else
            {
                buffList = null;
            }
        }

        /// <summary>
        /// Buff-sheet path; it sets only the effect, the sound and the fill tint, so range, targets
        /// and buff fields keep whatever they held.
        /// </summary>
        public void Init( Table.Sheet.Buff.Item data )
        {
            _IsSkill = false;

            _DamagedEffect = data.Effect;

            _DamagedSound = string.Empty;

            // With Fill_Alpha at zero or below, FillAlpha and FillColor keep their previous
            // values.
            if (data.Fill_Alpha > 0f)
            {
                FillAlpha = data.Fill_Alpha;

                _Init_colors = data.Fill_Color.Split(_Init_Comma);

                // The invariant culture reads '.' as the decimal point on any device locale. For
                // example, "1,0.5,0" gives red 1, green 0.5 and blue 0. Unity's three-argument
                // Color sets alpha to 1, and transparency is carried separately in FillAlpha.
                FillColor = new Color(  (float)System.Convert.ToDouble(_Init_colors[0], System.Globalization.CultureInfo.InvariantCulture), 
                                        (float)System.Convert.ToDouble(_Init_colors[1], System.Globalization.CultureInfo.InvariantCulture), 
                                        (float)System.Convert.ToDouble(_Init_colors[2], System.Globalization.CultureInfo.InvariantCulture)
                );
            }
        }

		/// <summary>
		/// Sets the fill to alpha 0 white and clears the buff kind and parameters; other fields
		/// keep their values until the next Init.
		/// </summary>
		public override void CleanUp()
		{
		
			//FillEffect---------------------------------------
			FillAlpha = 0f;
			FillColor = Color.white;
       
            _Buff = Enum.SKILL_BUFF.NONE;
            _Buff_Par = null;
		}

        #endregion Methods
    }
}
