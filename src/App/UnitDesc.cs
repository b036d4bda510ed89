/*
 * Holds a unit's static stats and skill layout copied from a table row. There are three Init
 * overloads, for character, monster and helper rows, and each fills its own subset of fields. The
 * character and monster versions also scan the pActive table to map skill sequence numbers to open
 * grades, then build an ordered list of sequence and grade pairs. Being a PooledObject, CleanUp
 * drops the two skill collections, and the next Init refills the fields.
 */
using System;
using System.Collections.Generic;

namespace App {
    using Table;
    using Table.Sheet;
    using Core.Utils;

    public class UnitDesc : PooledObject {

        protected int _ID;
		protected string _Name;
        protected string _CharacterIcon;
        protected string _Weapon;
        protected App.Enum.UNIT_TYPE_AIRGROUND _ATK_Attribute;

        /// <summary>
        /// The sum of the attack-type and size codes, while Type1 and Type2 keep the separate enum
        /// values.
        /// </summary>
        protected int _Type;
        protected App.Enum.UNIT_TYPE_ATK _Type1;
        protected App.Enum.UNIT_TYPE_SIZE _Type2;
        protected int _Pos;

        protected float _HP;
        protected float _ATK;
        protected float _DEF;
        protected float _CRIT;
        protected float _CPOW;
		protected float _HIT;
		protected float _DOD;
        protected float _ATTDELAY;
        /// <summary>
        /// Public fields that only the monster Init assigns.
        /// </summary>
        public int HIT_inc_start_Lv;
        public float HIT_inc;
        public float DOD_inc;
        /// <summary>
        /// Characters and helpers take this from MOVSPD, monsters from WalkorRun. _WALK and _RUN
        /// are only set for monsters.
        /// </summary>
        protected float _WALKORRUN;
        protected float _WALK;
        protected float _RUN;

        protected float _HP_inc;
        protected float _ATT_inc;
        protected float _DEF_inc;

        /// <summary>
        /// Characters take these caps from the table. Monsters and helpers use the fixed values
        /// 0.01 and 14.
        /// </summary>
        protected float _Max_ATTDELAY;
        protected float _Max_MOVSPD;

        protected List<int> _SkillSeq;
        protected int _RageSkill;

        /// <summary>
        /// Maps a skill sequence number to the grade at which it opens, filled from pActive rows
        /// whose charIdx matches _ID.
        /// </summary>
        protected Dictionary<int, int> _SkillOpen;             
        /// <summary>
        /// _SkillSeq entries paired with their open grade, in order, up to the first 0 entry.
        /// </summary>
        protected List<CSeqNo> _SkillSeq2;

        protected App.Enum.ACHIEVE_KILL_MON _AchieveType;

        protected string _RunSound;
        protected string _Skin;


        #region property

        public int ID { get { return _ID; } }
		public string Name { get { return _Name; } }
        /// <summary>
        /// 얼굴 아이콘(일러스트)
        /// </summary>
        public string CharacterIcon { get { return _CharacterIcon; } }
        public string Weapon { get { return _Weapon; } }
        public App.Enum.UNIT_TYPE_AIRGROUND ATK_Attribute { get { return _ATK_Attribute; } }
                
        public int Type { get { return _Type; } }
        public App.Enum.UNIT_TYPE_ATK Type1 { get { return _Type1; } }
        public App.Enum.UNIT_TYPE_SIZE Type2 { get { return _Type2; } }
        public int Pos { get { return _Pos; } }

        public float HP { get { return _HP; } }
        public float ATK { get { return _ATK; } }
        public float DEF { get { return _DEF; } }
        public float CRIT { get { return _CRIT; } }
        public float CPOW { get { return _CPOW; } }
        public float HIT { get { return _HIT; } }
        public float DOD { get { return _DOD; } }
        public float ATTDELAY { get { return _ATTDELAY; } }
        public float WALKORRUN { get { return _WALKORRUN; } }
        public float WALK { get { return _WALK; } }
        public float RUN { get { return _RUN; } }

        public float HP_inc { get { return _HP_inc; } }
        public float ATT_inc { get { return _ATT_inc; } }
        public float DEF_inc { get { return _DEF_inc; } }

        public float Max_ATTDELAY { get { return _Max_ATTDELAY; } }
        public float Max_MOVSPD { get { return _Max_MOVSPD; } }
        public List<int> SkillSeq { get { return _SkillSeq; } }
        public int RageSkill { get { return _RageSkill; } }
        public Dictionary<int, int> SkillOpen { get { return _SkillOpen; } }
        public List<CSeqNo> SkillSeq2 { get { return _SkillSeq2; } }
        public App.Enum.ACHIEVE_KILL_MON AchieveType { get { return _AchieveType; } }

        /// <summary>
        /// 뛰는 사운드 리소스
        /// </summary>
        public string RunSound { get { return _RunSound; } }
        public string Skin { get { return _Skin; } }

        #endregion

        #region methods

        /// <summary>
        /// Copies character stats, icons, skills and caps. _SkillSeq is set to the row's list
        /// itself, and the skill collections are rebuilt at the end.
        /// </summary>
        public void Init(Character.Item data)
        {
            _ID = data.ID;
	    _Name = data.Name;
            _CharacterIcon = data.CharacterIcon;
            _Weapon = data.Weapon;

            _ATK_Attribute = (App.Enum.UNIT_TYPE_AIRGROUND)data.ATK_Attribute;
            _Type = data.Type1 + data.Type2;
            _Type1 = (App.Enum.UNIT_TYPE_ATK)data.Type1;
            _Type2 = (App.Enum.UNIT_TYPE_SIZE)data.Type2;
            _Pos = data.Pos;

            _HP = data.HP;
            _ATK = data.ATK;
            _DEF = data.DEF;
            _CRIT = data.CRIT;
            _CPOW = data.CPOW;
			_HIT = data.HIT;
			_DOD = data.DOD;
            _ATTDELAY = data.ATTDELAY;
            _WALKORRUN = data.MOVSPD;

            _HP_inc = data.HP_inc;
            _ATT_inc = data.ATT_inc;
            _DEF_inc = data.DEF_inc;

            _RageSkill = data.RageSkill;
            _SkillSeq = data.SkillSeq;
            _SkillOpen = new Dictionary<int, int>();      

            _RunSound = data.RunSound;


            _Max_ATTDELAY = data.Max_ATTDELAY;
            _Max_MOVSPD = data.Max_MOVSPD;
            _Skin = data.Skin;

            #region Skill Open Level
            
            // Scans every active-skill row. A later row with the same SeqNo overwrites the earlier
            // grade.
            var it = Core.Utils.Singleton<Table.Manager>.Inst.Data.pActive.Items.GetEnumerator();
            while (it.MoveNext())
            {
                var current = it.Current;
                if (current.Value.charIdx != _ID)
                    continue;

                _SkillOpen[current.Value.SeqNo] = current.Value.OpenGrade;
            }
            it.Dispose();

            #endregion

            #region Seq 2nd

            // Stops at the first 0, so [11, 12, 0, 13] yields two entries. Each listed index must
            // be a key in _SkillOpen, or the indexer throws KeyNotFoundException.
            _SkillSeq2 = new List<CSeqNo>();
            for (int i = 0; i < _SkillSeq.Count; i++)
            {
                int idx = _SkillSeq[i];
                if (idx == 0)
                    break;

                _SkillSeq2.Add(new CSeqNo(idx, _SkillOpen[idx]));
            }

            #endregion


        }

	/// <summary>
	/// Monsters have no table position, rage skill or run sound, so those are fixed to -1, 0 and an
	/// empty string. Only this overload sets the HIT/DOD increment fields.
	/// </summary>
	public void Init(Monster.Item data)
        {
                _ID = data.ID;
		_Name = data.Name;

                _ATK_Attribute = (App.Enum.UNIT_TYPE_AIRGROUND)data.ATK_Attribute;
                _Type = data.Type1 + data.Type2;
                _Type1 = (App.Enum.UNIT_TYPE_ATK)data.Type1;
                _Type2 = (App.Enum.UNIT_TYPE_SIZE)data.Type2;
                _Pos = -1;

                _HP = data.HP;
                _ATK = data.ATK;
                _DEF = data.DEF;
                _CRIT = data.CRIT;
                _CPOW = data.CPOW;
                _HIT = data.HIT;
                _DOD = data.DOD;
                _WALKORRUN = data.WalkorRun;
                _WALK = data.Walk;
                _RUN = data.Run;

                _HP_inc = data.HP_inc;
                _ATT_inc = data.ATT_inc;
                _DEF_inc = data.DEF_inc;

                _RageSkill = 0;
                _SkillSeq = data.SkillSeq;
                _SkillOpen = new Dictionary<int, int>();

                _RunSound = string.Empty;
                HIT_inc_start_Lv = data.HIT_inc_start_Lv;
                HIT_inc = data.HIT_inc;
                DOD_inc = data.DOD_inc;

                _Max_ATTDELAY = 0.01f;
            	_Max_MOVSPD = 14f;

				// A null or empty skin falls back to "default".
				_Skin = (data.Skin == string.Empty || data.Skin == null) ? "default" : data.Skin;

                #region Skill Open Level

                var it = Core.Utils.Singleton<Table.Manager>.Inst.Data.pActive.Items.GetEnumerator();
                while (it.MoveNext())
                {
                    var current = it.Current;
                    if (current.Value.charIdx != _ID)
                        continue;

                    _SkillOpen[current.Value.SeqNo] = current.Value.OpenGrade;
                }
                it.Dispose();

                #endregion

                #region Seq 2nd

                _SkillSeq2 = new List<CSeqNo>();
                for (int i = 0; i < _SkillSeq.Count; i++)
                {
                    int idx = _SkillSeq[i];
                    if (idx == 0)
                        break;

                    _SkillSeq2.Add(new CSeqNo(idx, _SkillOpen[idx]));
                }

                #endregion

            	// The achievement kill type comes from the size code by cast, except that the
            	// MAGIC attack attribute forces AIR.
            	_AchieveType = (App.Enum.ACHIEVE_KILL_MON)_Type2;

            	if(_ATK_Attribute == App.Enum.UNIT_TYPE_AIRGROUND.MAGIC) _AchieveType = App.Enum.ACHIEVE_KILL_MON.AIR;
        }

        /// <summary>
        /// Sets only identity, icon, position, move speed, caps and skin, and sets the type fields
        /// to NONE. Stats and skill collections are not assigned here, so they keep whatever the
        /// instance last held.
        /// </summary>
        public void Init(Table.Sheet.Helper.Item data)
        {
        	_ID = data.ID;
			_Name = data.Name;

        	_CharacterIcon = data.CharacterIcon;
        	_Type = 0;
        	_Type1 = App.Enum.UNIT_TYPE_ATK.NONE;
        	_Type2 = App.Enum.UNIT_TYPE_SIZE.NONE;

            _Pos = data.Pos;

             _WALKORRUN = data.MOVSPD;

             _Max_ATTDELAY = 0.01f;
             _Max_MOVSPD = 14f;

             _Skin = data.Skin;
        }

        /// <summary>
        /// Only the two skill collections are dropped. Other fields keep their values until the
        /// next Init.
        /// </summary>
        public override void CleanUp()
        {
            _SkillOpen = null;
            _SkillSeq2 = null;
        }

        #endregion


        #region local method

        /// <summary>
        /// A skill sequence number paired with the grade at which it opens.
        /// </summary>
        public class CSeqNo {
            public int idx;
            public int grade;

            public CSeqNo(int idx, int grade) {
                this.idx = idx;
                this.grade = grade;
            }

        }

        #endregion
    }

}
