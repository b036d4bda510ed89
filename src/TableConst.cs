            using UnityEngine;
            using Core.Utils;
            using Table;
            /// <summary>
            /// Holds the game's tuning constants as public float fields, one per row of the pCONST
            /// table, and reaches callers through the Singleton base. Every value is stored as a
            /// float, including counts, stage numbers, IDs, prices, times and on/off settings.
            /// Units differ from field to field and are only those the field notes state, such as
            /// minutes, seconds or hours. The fields are public and writable, so any code can
            /// change a value after Load, and the next Load overwrites that change with the table
            /// value.
            /// </summary>
            public class TableConst : Singleton<TableConst>
        {
        
            /// <summary>
            /// name: 레이지 모드 게이지 충전 개수
            /// </summary>
            public float RAGEMODE_GAUGE_COUNT;	
        
            /// <summary>
            /// name: 레이지 모드 게이지 충전 시간
            /// </summary>
            public float RAGEMODE_GAUGE_COOLTIME;	
        
            /// <summary>
            /// name: 일정 스테이지마다 획득할수있는 보석의 갯수
            /// </summary>
            public float STAGE_BOX_CASH_LIMIT;	
        
            /// <summary>
            /// name: 여행모드 캐릭터 슬롯
            /// </summary>
            public float Char_Slot_Travel;	
        
            /// <summary>
            /// name: 보석 보상 선형함수
            /// </summary>
            public float STAGE_BOX_Plus_Value;	
        
            /// <summary>
            /// name: 던전 캐릭터 슬롯
            /// </summary>
            public float Char_Slot_Dungeon;	
        
            /// <summary>
            /// name: 던전 시작 시 분노 게이지
            /// </summary>
            public float Dungeon_Rage_Init;	
        
            /// <summary>
            /// name: 세팅된 최대 보유 가능한 입장권
            /// </summary>
            public float Dungeon_Ticket_Max;	
        
            /// <summary>
            /// name: 던전 초기화 시 분노게이지 충전 속도
            /// </summary>
            public float Dungeon_Rage_Recover;	
        
            /// <summary>
            /// name: 비트. 몇 비트당 1스테이지 증가하는 길이.
            /// </summary>
            public float STAGE_MAP_LENGTH_1;	
        
            /// <summary>
            /// name: 강화 수치당 능력치 상승 포인트
            /// </summary>
            public float CHAR_GRADEUP_INC_PAR1;	
        
            /// <summary>
            /// name: 입장권 자동회복 시간(분)
            /// </summary>
            public float Dungeon_Ticket_Recover;	
        
            /// <summary>
            /// name: 던전 제한 시간 초기화 시 초단위로 들어감
            /// </summary>
            public float Dungeon_TimeLimit;	
        
            /// <summary>
            /// name: 기연 추가 데미지 수치
            /// </summary>
            public float ADH_par;	
        
            /// <summary>
            /// name: 폐관 수련 증가 쿨타임
            /// </summary>
            public float REBORN_QUEST_COOLTIME_REWARD;	
        
            /// <summary>
            /// name: 폐관 수련 쿨타임 최대치
            /// </summary>
            public float REBORN_QUEST_COOLTIME_REWARD_MAX;	
        
            /// <summary>
            /// name: 결투장 초기 분노 게이지
            /// </summary>
            public float PvP_Rage_Count;	
        
            /// <summary>
            /// name: 결투장 1초당 분노게이지 회복량
            /// </summary>
            public float PvP_Rage_Recover;	
        
            /// <summary>
            /// name: 레이드 전투에 참가하는 캐릭터 진입시간
            /// </summary>
            public float Raid_Char_Enter_Time;	
        
            /// <summary>
            /// name: 레이드 타임리밋
            /// </summary>
            public float Raid_Time;	
        
            /// <summary>
            /// name: 레이드 1초당 분도게이지 회복량
            /// </summary>
            public float Raid_Rage_Recover;	
        
            /// <summary>
            /// name: 밤 대화 출현에 필요한 폐관 획득 수치
            /// </summary>
            public float Rand_Dialogue_Need_Reborn;	
        
            /// <summary>
            /// name: 레이드 시작 시 분노 게이지
            /// </summary>
            public float Raid_Rage_Count;	
        
            /// <summary>
            /// name: 임시 테이블
            /// </summary>
            public float Stage_Max;	
        
            /// <summary>
            /// name: 스테이지에 따른 보상
            /// </summary>
            public float STAGE_REWARD_BASE;	
        
            /// <summary>
            /// name: 폐관보상 구성 파라미터 1
            /// </summary>
            public float REBORN_REWARD_PAR1;	
        
            /// <summary>
            /// name: 폐관보상 구성 파라미터 2
            /// </summary>
            public float REBORN_REWARD_PAR2;	
        
            /// <summary>
            /// name: 폐관보상 구성 파라미터 3
            /// </summary>
            public float REBORN_REWARD_PAR3;	
        
            /// <summary>
            /// name: 폐관보상 기본 공식
            /// </summary>
            public float REBORN_REWARD_PAR4;	
        
            /// <summary>
            /// name: 폐관보상 실제 보상 배율 파라미터 1
            /// </summary>
            public float REBORN_REWARD_PAR1_1;	
        
            /// <summary>
            /// name: 폐관보상 실제 보상 배율 파라미터 2
            /// </summary>
            public float REBORN_REWARD_PAR2_1;	
        
            /// <summary>
            /// name: 폐관보상 실제 보상 배율 파라미터 3
            /// </summary>
            public float REBORN_REWARD_PAR3_1;	
        
            /// <summary>
            /// name: 폐관보상 실제 보상 배율 파라미터 4
            /// </summary>
            public float REBORN_REWARD_PAR4_1;	
        
            /// <summary>
            /// name: 신수 대화 시작하는 파티 레벨
            /// </summary>
            public float Karma_Init_Party_Level;	
        
            /// <summary>
            /// name: 스테이지 보상 파라미터 1
            /// </summary>
            public float STAGE_REWARD_PAR1;	
        
            /// <summary>
            /// name: 스테이지 보상 파라미터 2
            /// </summary>
            public float STAGE_REWARD_PAR2;	
        
            /// <summary>
            /// name: 최대 풀 스택
            /// </summary>
            public float GrassValueMax;	
        
            /// <summary>
            /// name: 풀 스택 이상 얻었을 경우의 계수
            /// </summary>
            public float GrassValueOverRate;	
        
            /// <summary>
            /// name: 레이드 시작 초기 분노게이지
            /// </summary>
            public float Raid_Rage_Init;	
        
            /// <summary>
            /// name: 결투장 초기 분노 게이지
            /// </summary>
            public float PvP_Rage_Init;	
        
            /// <summary>
            /// name: 스테이지 진행 속도 조정 매개변수
            /// </summary>
            public float STAGE_PROGRESS_SPEED;	
        
            /// <summary>
            /// name: 최소 폐관 스테이지
            /// </summary>
            public float REBORN_MIN_STAGE;	
        
            /// <summary>
            /// name: 폐관보상 파라미터 0
            /// </summary>
            public float REBORN_REWARD_PAR0;	
        
            /// <summary>
            /// name: %%n({0}) > {1} 에서 n값 나타내는 필드
            /// </summary>
            public float STAGE_PROGRESS_HP_COMPARE;	
        
            /// <summary>
            /// name: PvP 라운드 1회당 시간
            /// </summary>
            public float PvP_Time;	
        
            /// <summary>
            /// name: 마지막 대화 출현 후 해금 시간
            /// </summary>
            public float Scenario_End_Delay;	
        
            /// <summary>
            /// name: 전투 중 이동할 수 있는 속도
            /// </summary>
            public float Camera_Drag_Speed;	
        
            /// <summary>
            /// name: 스테이지 진행 속도 차이 조정
            /// </summary>
            public float STAGE_PROGRESS_PAR2;	
        
            /// <summary>
            /// name: 레벨을 이용한 스테이지 진행 속도 조정
            /// </summary>
            public float STAGE_PROGRESS_PAR3;	
        
            /// <summary>
            /// name: 캐릭터 합성 최대 레벨
            /// </summary>
            public float CHAR_MAX_LEVEL;	
        
            /// <summary>
            /// name: 길드생성가능한 폐관레벨량
            /// </summary>
            public float Guild_Button_Reborn;	
        
            /// <summary>
            /// name: 맵 반복이 어느 스테이지 이상이서 동작할것인지
            /// </summary>
            public float STAGE_CYCLE_COUNT;	
        
            /// <summary>
            /// name: 펭귄 출현 스테이지
            /// </summary>
            public float Penguin_Notify_Level;	
        
            /// <summary>
            /// name: 펭귄 임시 출현 확률
            /// </summary>
            public float Penguin_Notify;	
        
            /// <summary>
            /// name: 이벤트 수명
            /// </summary>
            public float Event_Notify_LifeTime;	
        
            /// <summary>
            /// name: 닉네임 변경에 필요한 보석
            /// </summary>
            public float NickName_Price;	
        
            /// <summary>
            /// name: 폐관 보상량에 곱하는 배율
            /// </summary>
            public float REBORN_REWARD_UNIT;	
        
            /// <summary>
            /// name: 대화 카드 자동으로 사라지는 시간
            /// </summary>
            public float Dialogue_CloseTime;	
        
            /// <summary>
            /// name: 주기적으로 획득 정보 갱신 위한 주기
            /// </summary>
            public float SleepMode_Refresh_Time;	
        
            /// <summary>
            /// name: 초기 영웅 ID
            /// </summary>
            public float Init_Character_ID;	
        
            /// <summary>
            /// name: 폐관 보상의 최대 아이템 수
            /// </summary>
            public float REBORN_REWARD_MAX;	
        
            /// <summary>
            /// name: 폐관 보상 재화 추출 비용
            /// </summary>
            public float REBORN_REWARD_PRICE;	
        
            /// <summary>
            /// name: 휴면 모드 팁 교체 시간
            /// </summary>
            public float SleepMode_TipRotation_Time;	
        
            /// <summary>
            /// name: 운영 중 길드 최대 수량
            /// </summary>
            public float Guild_Limit;	
        
            /// <summary>
            /// name: 유저가 가입할 수 있는 최대 길드 수
            /// </summary>
            public float Guild_Max_Member;	
        
            /// <summary>
            /// name: 길드마스터 위임 비용
            /// </summary>
            public float Guild_Settle_Price;	
        
            /// <summary>
            /// name: 휴면 현재 폐관의 몇 %를 지급할 것인지
            /// </summary>
            public float SleepMode_Reborn_Rate;	
        
            /// <summary>
            /// name: PvP 라운드 표시 시간
            /// </summary>
            public float PvP_Time_Delay;	
        
            /// <summary>
            /// name: 탈주 유저 판정 유예 길드마스터 손 못써!
            /// </summary>
            public float Guild_Master_Ban_Time;	
        
            /// <summary>
            /// name: PvP 라운드 시작까지 남은 시간에서 표시할 라운드 보정 시작 시간
            /// </summary>
            public float PvP_StartTime;	
        
            /// <summary>
            /// name: 초월시스템 진입 레벨
            /// </summary>
            public float Transcendence_Need_Lv;	
        
            /// <summary>
            /// name: 1일간 구매 가능한 최대 결투장 도전권 수량
            /// </summary>
            public float PvPCount_RecoverMax;	
        
            /// <summary>
            /// name: 길드마스터 손 못써! 유예 길드 내부 인원
            /// </summary>
            public float Guild_Master_Ban_Need_Member;	
        
            /// <summary>
            /// name: PvP 승리 후 획득 가능한 배속 시간
            /// </summary>
            public float PvP_Reward_Speedx3_time;	
        
            /// <summary>
            /// name: 레이드 최대 입장권
            /// </summary>
            public float Raid_Open_Count;	
        
            /// <summary>
            /// name: 레이드
            /// </summary>
            public float Raid_Battle_Count;	
        
            /// <summary>
            /// name: 캐릭터상점 필요 계정레벨
            /// </summary>
            public float Shop_AccLv_Condition;	
        
            /// <summary>
            /// name: 게임 3배속 구매 회수 제한
            /// </summary>
            public float Game_Speed_3_Buy_Limit;	
        
            /// <summary>
            /// name: 골드 피버 강화 시간 제한
            /// </summary>
            public float GoldFever_Upgrade_Time_Limit;	
        
            /// <summary>
            /// name: 하루 페이스북 공유 횟수 제한
            /// </summary>
            public float Daily_FacebookShare_Limit;	
        
            /// <summary>
            /// name: 휴면 진입 레벨 제한
            /// </summary>
            public float SleepMode_Level_Limit;	
        
            /// <summary>
            /// name: 전투 하단 UI 이동 폐관수치
            /// </summary>
            public float Combat_Under_UI_Reborn;	
        
            /// <summary>
            /// name: 전투 하단 UI 이동 스테이지 값
            /// </summary>
            public float Combat_Under_UI_Stage;	
        
            /// <summary>
            /// name: 던전 보상 초기화 가격
            /// </summary>
            public float Dungeon_Reward_Reset_Price;	
        
            /// <summary>
            /// name: Pvp 각 진영당 캐릭터
            /// </summary>
            public float PvP_CharCount;	
        
            /// <summary>
            /// name: 결투장 도전 구매 비용 시작 개수
            /// </summary>
            public float PvPCount_Price;	
        
            /// <summary>
            /// name: 최대 도전 구매 지급량 증가값
            /// </summary>
            public float PvPCount_Price_inc;	
        
            /// <summary>
            /// name: 도전 구매 가격 최대 수치
            /// </summary>
            public float PvPCount_Price_Max;	
        
            /// <summary>
            /// name: 보석상점 스폰 주기
            /// </summary>
            public float STAGE_BOX_SPAWN_RATIO;	
        
            /// <summary>
            /// name: 하루 동안 터치 가능한 최대 개수
            /// </summary>
            public float STAGE_BOX_TOUCH_MAX;	
        
            /// <summary>
            /// name: 보물 상자 스폰 주기
            /// </summary>
            public float STAGE_BOX_SPAWN_DELAY;	
        
            /// <summary>
            /// name: 보석 터지는 확률
            /// </summary>
            public float STAGE_BOX_CASH_RATIO;	
        
            /// <summary>
            /// name: 한 개의 상자가 보유한 보석 수 최대치
            /// </summary>
            public float STAGE_BOX_CASH_VALUE_MAX;	
        
            /// <summary>
            /// name: 한 개의 상자가 보유한 보석 수 최소치
            /// </summary>
            public float STAGE_BOX_CASH_VALUE_MIN;	
        
            /// <summary>
            /// name: 100%당 증가하는 보석 수량
            /// </summary>
            public float STAGE_BOX_CASH_Lucky_Amount;	
        
            /// <summary>
            /// name: 스테이지 진입 시 피버 동작을 하지 않고 멈추는 거리
            /// </summary>
            public float STAGE_FEVER_STOP_DISTANCE;	
        
            /// <summary>
            /// name: 스테이지에 따른 보상
            /// </summary>
            public float STAGE_BOX_REWARD_PAR1;	
        
            /// <summary>
            /// name: 게임 배속 가능한 횟수
            /// </summary>
            public float Game_Speed_2;	
        
            /// <summary>
            /// name: 게임 배속 가능한 횟수
            /// </summary>
            public float Game_Speed_3;	
        
            /// <summary>
            /// name: 레이지모드 지속 시간
            /// </summary>
            public float RAGEMODE_DURATION;	
        
            /// <summary>
            /// name: 스테이지 치킨 보상 배율
            /// </summary>
            public float RAGEMODE_EFFECT;	
        
            /// <summary>
            /// name: 대화 카드 유지 시간 short = 2 long = 5
            /// </summary>
            public float Dialogue_Sustain;	
        
            /// <summary>
            /// name: 힐모드 게이지 충전 개수
            /// </summary>
            public float HELAMODE_GAUGE_COUNT;	
        
            /// <summary>
            /// name: 힐모드 게이지 충전 시간
            /// </summary>
            public float HEALMODE_GAUGE_COOLTIME;	
        
            /// <summary>
            /// name: 던전 시작 시 초기 힐게이지
            /// </summary>
            public float Dungeon_Heal_Count;	
        
            /// <summary>
            /// name: 던전 시작 시 초기 힐 게이지
            /// </summary>
            public float Dungeon_Heal_Init;	
        
            /// <summary>
            /// name: 탐험모드에서 초기화 시간초당 힐게이지 회복
            /// </summary>
            public float Dungeon_Heal_Recover;	
        
            /// <summary>
            /// name: 피버타임 제한 피버 화면이 보여지지 않게하는 임시 조치 1이상일때만 피버화면 보여짐
            /// </summary>
            public float FeverLimiteStage;	
        
            /// <summary>
            /// name: 피버타임 제한 1이상일때만 피버화면 보여짐
            /// </summary>
            public float FeverLimiteRebornCount;	
        
            /// <summary>
            /// name: 캐릭터 획득 순서. 무기
            /// </summary>
            public float CHARACTER_GET_ORDER_1;	
        
            /// <summary>
            /// name: 캐릭터 획득 순서. 악세사리
            /// </summary>
            public float CHARACTER_GET_ORDER_2;	
        
            /// <summary>
            /// name: 캐릭터 획득 순서. 의상
            /// </summary>
            public float CHARACTER_GET_ORDER_3;	
        
            /// <summary>
            /// name: 캐릭터 획득 순서. 스킬
            /// </summary>
            public float CHARACTER_GET_ORDER_4;	
        
            /// <summary>
            /// name: 건 게이지 충전 개수
            /// </summary>
            public float HELPER_FULL_GAUGE_COUNT;	
        
            /// <summary>
            /// name: 점프 제한 1이상일 때 버튼 생성
            /// </summary>
            public float JumpLimiteRebornCount;	
        
            /// <summary>
            /// name: 단순 보정값
            /// </summary>
            public float ATTACK_DEBUFF_Default;	
        
            /// <summary>
            /// name: 전사 > 기공 타격 패널티
            /// </summary>
            public float ATTACK_DEBUFF_P_M;	
        
            /// <summary>
            /// name: 기공 > 전사 타격 패널티
            /// </summary>
            public float ATTACK_DEBIFF_M_P;	
        
            /// <summary>
            /// name: 도적 > 기공 타격 패널티
            /// </summary>
            public float ATTACK_DEBUFF_B_M;	
        
            /// <summary>
            /// name: 무기점수 계산에 필요한 파라메터
            /// </summary>
            public float WEAPON_SCORE_CONSTANT;	
        
            /// <summary>
            /// name: 무기점수 계산에 필요한 파라메터
            /// </summary>
            public float WEAPON_SCORE_CONSTANT2;	
        
            /// <summary>
            /// name: 무기점수 계산에 필요한 파라메터
            /// </summary>
            public float WEAPON_SCORE_CONSTANT3;	
        
            /// <summary>
            /// name: 캐릭터점수 계산에 필요한 파라메터
            /// </summary>
            public float CHARACTER_SCORE_CONSTANT;	
        
            /// <summary>
            /// name: 캐릭터점수 계산에 필요한 파라메터
            /// </summary>
            public float CHARACTER_SCORE_CONSTANT2;	
        
            /// <summary>
            /// name: 캐릭터점수 계산에 필요한 파라메터
            /// </summary>
            public float CHARACTER_SCORE_CONSTANT3;	
        
            /// <summary>
            /// name: 스킬점수 계산에 필요한 파라메터
            /// </summary>
            public float SKILL_SCORE_CONSTANT;	
        
            /// <summary>
            /// name: 스킬점수 계산에 필요한 파라메터
            /// </summary>
            public float SKILL_SCORE_CONSTANT2;	
        
            /// <summary>
            /// name: 스킬점수 계산에 필요한 파라메터
            /// </summary>
            public float SKILL_SCORE_CONSTANT3;	
        
            /// <summary>
            /// name: 스킬점수 계산에 필요한 파라메터
            /// </summary>
            public float SKILL_SCORE_CONSTANT4;	
        
            /// <summary>
            /// name: 이벤트 가위바위보 이길 때 칩 얻는 최소값
            /// </summary>
            public float GAME_EVENT_RPS_WIN_MIN_NUMBER;	
        
            /// <summary>
            /// name: 이벤트 가위바위보 이길 때 칩 얻는 최대값
            /// </summary>
            public float GAME_EVENT_RPS_WIN_MAX_NUMBER;	
        
            /// <summary>
            /// name: 이벤트 가위바위보 질 때 칩 잃는 최소값
            /// </summary>
            public float GAME_EVENT_RPS_LOSE_MIN_NUMBER;	
        
            /// <summary>
            /// name: 이벤트 가위바위보 질 때 칩 잃는 최대값
            /// </summary>
            public float GAME_EVENT_RPS_LOSE_MAX_NUMBER;	
        
            /// <summary>
            /// name: 이벤트 가위바위보 비길 때 칩 얻는 최소값
            /// </summary>
            public float GAME_EVENT_RPS_DRAW_MIN_NUMBER;	
        
            /// <summary>
            /// name: 이벤트 가위바위보 비길 때 칩 얻는 최대값
            /// </summary>
            public float GAME_EVENT_RPS_DRAW_MAX_NUMBER;	
        
            /// <summary>
            /// name: 길드 랭킹 갱신 주기 단위는 시간
            /// </summary>
            public float GUILD_RANK_REFRESH_TIME;	
        
            /// <summary>
            /// name: 인게임 광고 출현 여부
            /// </summary>
            public float INGAME_NOTI;	
        
            /// <summary>
            /// name: 타임 세일 이벤트 사용 OS(aos)
            /// </summary>
            public float TIME_SALE_EVENT_ENABLE_AOS;	
        
            /// <summary>
            /// name: 타임 세일 이벤트 사용 OS(ios)
            /// </summary>
            public float TIME_SALE_EVENT_ENABLE_IOS;	
        
            /// <summary>
            /// name: 타임 세일 이벤트 서버 사이드 이벤트로 변경 true:클라이언트 이벤트 , false:서버 이벤트
            /// </summary>
            public float TIME_SALE_EVENT_CLIENT_SIDE;	
        
            /// <summary>
            /// name: 타임 세일 이벤트 팝업 생명 주기
            /// </summary>
            public float TIME_SALE_EVENT_POPUP_LIFETIME;	
        
            /// <summary>
            /// name: 타임 세일 이벤트 팝업 지속 시간
            /// </summary>
            public float TIME_SALE_EVENT_POPUP_DURATION;	
        
            /// <summary>
            /// name: 그룹 랭크 관련 보여 줄 컨텐츠
            /// </summary>
            public float GROUP_RANK_SHOW_CONTENT;	
        
            /// <summary>
            /// name: 일반 일일 임무 갱신 횟수
            /// </summary>
            public float NORMAL_MISSION_RESET_COUNT;	
        
            /// <summary>
            /// name: 일반 일일 임무 갱신 가격
            /// </summary>
            public float NORMAL_MISSION_RESET_COST;	
        
            /// <summary>
            /// name: 일반 일일 임무 도전 제한 시간 (단위 : 시간)
            /// </summary>
            public float NORMAL_MISSION_LIMIT_TIME;	
        
            /// <summary>
            /// name: 일반 일일 임무가 1단계인 경우 강화단계가 2씩 증가
            /// </summary>
            public float NORMAL_MISSION_VALUE;	
        
            /// <summary>
            /// name: 미션 새로 고침 횟수
            /// </summary>
            public float SPECIAL_MISSION_RESET_COUNT;	
        
            /// <summary>
            /// name: 미션 리셋 비용
            /// </summary>
            public float SPECIAL_MISSION_RESET_COST;	
        
            /// <summary>
            /// name: 임무수행 시간
            /// </summary>
            public float SPECIAL_MISSION_LIMIT_TIME;	
        
            /// <summary>
            /// name: 강화단계 한당 강화수치 합
            /// </summary>
            public float SPECIAL_MISSION_VALUE;	
        
            /// <summary>
            /// name: DASH의 이동속도
            /// </summary>
            public float TAYCAN_DASH_SPEED;	
        
            /// <summary>
            /// The constructor loads nothing; the fields stay at 0f until Load is called.
            /// </summary>
            public TableConst() : base()
            {
        
            }
            /// <summary>
            /// Copies every constant from the pCONST table held by Manager.Inst.Data into the
            /// fields of this instance. It must run after that table has been filled. Until it
            /// runs, every field holds the float default of 0f, so a cooldown, duration or price
            /// read earlier comes back as zero. Each assignment stands alone and reads no other
            /// field, so the order of the lines carries no meaning. A second call overwrites every
            /// field with the table's current values. Keys are plain strings, so a misspelled key
            /// or a renamed row is not caught when the code compiles and only shows when that
            /// lookup runs.
            /// </summary>
            public void Load()
            {
        		
        
                SKILL_SCORE_CONSTANT4 	    		    = Manager.Inst.Data.pCONST.Items["SKILL_SCORE_CONSTANT4"].Value;
        
        		
        
                CHARACTER_SCORE_CONSTANT3 	    		    = Manager.Inst.Data.pCONST.Items["CHARACTER_SCORE_CONSTANT3"].Value;
        
        		
        
                ATTACK_DEBUFF_Default 	    		    = Manager.Inst.Data.pCONST.Items["ATTACK_DEBUFF_Default"].Value;
        
        		
        
                ATTACK_DEBUFF_P_M 	    		    = Manager.Inst.Data.pCONST.Items["ATTACK_DEBUFF_P_M"].Value;
        
        		
        
                // The key keeps the spelling DEBIFF, the same as the field. The key string must
                // stay that way for as long as the table row is named so, even if the field itself
                // is renamed.
                ATTACK_DEBIFF_M_P 	    		    = Manager.Inst.Data.pCONST.Items["ATTACK_DEBIFF_M_P"].Value;
        
        		
        
                ATTACK_DEBUFF_B_M 	    		    = Manager.Inst.Data.pCONST.Items["ATTACK_DEBUFF_B_M"].Value;
        
        		
        
                JumpLimiteRebornCount 	    		    = Manager.Inst.Data.pCONST.Items["JumpLimiteRebornCount"].Value;
        
        		
        
                HELPER_FULL_GAUGE_COUNT 	    		    = Manager.Inst.Data.pCONST.Items["HELPER_FULL_GAUGE_COUNT"].Value;
        
        		
        
                CHARACTER_GET_ORDER_1 	    		    = Manager.Inst.Data.pCONST.Items["CHARACTER_GET_ORDER_1"].Value;
        
        		
        
                CHARACTER_GET_ORDER_2 	    		    = Manager.Inst.Data.pCONST.Items["CHARACTER_GET_ORDER_2"].Value;
        
        		
        
                CHARACTER_GET_ORDER_3 	    		    = Manager.Inst.Data.pCONST.Items["CHARACTER_GET_ORDER_3"].Value;
        
        		
        
                CHARACTER_GET_ORDER_4 	    		    = Manager.Inst.Data.pCONST.Items["CHARACTER_GET_ORDER_4"].Value;
        
        		
        
                FeverLimiteRebornCount 	    		    = Manager.Inst.Data.pCONST.Items["FeverLimiteRebornCount"].Value;
        
        		
        
                // This setting and FeverLimiteRebornCount just above are compared as floats. A
                // table value such as 0.5 is below 1, while an exact 1 meets the threshold of 1 or
                // more given in the field notes.
                FeverLimiteStage 	    		    = Manager.Inst.Data.pCONST.Items["FeverLimiteStage"].Value;
        
        		
        
                Dungeon_Heal_Recover 	    		    = Manager.Inst.Data.pCONST.Items["Dungeon_Heal_Recover"].Value;
        
        		
        
                // Dungeon_Heal_Init and Dungeon_Heal_Count, read next, carry the same field note
                // but come from different keys. They can hold different values.
                Dungeon_Heal_Init 	    		    = Manager.Inst.Data.pCONST.Items["Dungeon_Heal_Init"].Value;
        
        		
        
                Dungeon_Heal_Count 	    		    = Manager.Inst.Data.pCONST.Items["Dungeon_Heal_Count"].Value;
        
        		
        
                HEALMODE_GAUGE_COOLTIME 	    		    = Manager.Inst.Data.pCONST.Items["HEALMODE_GAUGE_COOLTIME"].Value;
        
        		
        
                // The field and the key are spelled differently here: the field is
                // HELAMODE_GAUGE_COUNT while the key is HEALMODE_GAUGE_COUNT. If either one is
                // renamed, the key string must still match the row name in the table, not the
                // field name.
                HELAMODE_GAUGE_COUNT 	    		    = Manager.Inst.Data.pCONST.Items["HEALMODE_GAUGE_COUNT"].Value;
        
        		
        
                Dialogue_Sustain 	    		    = Manager.Inst.Data.pCONST.Items["Dialogue_Sustain"].Value;
        
        		
        
                RAGEMODE_EFFECT 	    		    = Manager.Inst.Data.pCONST.Items["RAGEMODE_EFFECT"].Value;
        
        		
        
                RAGEMODE_DURATION 	    		    = Manager.Inst.Data.pCONST.Items["RAGEMODE_DURATION"].Value;
        
        		
        
                Game_Speed_2 	    		    = Manager.Inst.Data.pCONST.Items["Game_Speed_2"].Value;
        
        		
        
                Game_Speed_3 	    		    = Manager.Inst.Data.pCONST.Items["Game_Speed_3"].Value;
        
        		
        
                STAGE_BOX_REWARD_PAR1 	    		    = Manager.Inst.Data.pCONST.Items["STAGE_BOX_REWARD_PAR1"].Value;
        
        		
        
                STAGE_FEVER_STOP_DISTANCE 	    		    = Manager.Inst.Data.pCONST.Items["STAGE_FEVER_STOP_DISTANCE"].Value;
        
        		
        
                STAGE_BOX_CASH_Lucky_Amount 	    		    = Manager.Inst.Data.pCONST.Items["STAGE_BOX_CASH_Lucky_Amount"].Value;
        
        		
        
                // The minimum and maximum gem counts per box come from separate rows. Load does
                // not check that the minimum is at or below the maximum, so the table has to keep
                // them in that order.
                STAGE_BOX_CASH_VALUE_MIN 	    		    = Manager.Inst.Data.pCONST.Items["STAGE_BOX_CASH_VALUE_MIN"].Value;
        
        		
        
                STAGE_BOX_CASH_VALUE_MAX 	    		    = Manager.Inst.Data.pCONST.Items["STAGE_BOX_CASH_VALUE_MAX"].Value;
        
        		
        
                STAGE_BOX_CASH_RATIO 	    		    = Manager.Inst.Data.pCONST.Items["STAGE_BOX_CASH_RATIO"].Value;
        
        		
        
                STAGE_BOX_SPAWN_DELAY 	    		    = Manager.Inst.Data.pCONST.Items["STAGE_BOX_SPAWN_DELAY"].Value;
        
        		
        
                STAGE_BOX_TOUCH_MAX 	    		    = Manager.Inst.Data.pCONST.Items["STAGE_BOX_TOUCH_MAX"].Value;
        
        		
        
                STAGE_BOX_SPAWN_RATIO 	    		    = Manager.Inst.Data.pCONST.Items["STAGE_BOX_SPAWN_RATIO"].Value;
        
        		
        
                PvPCount_Price_Max 	    		    = Manager.Inst.Data.pCONST.Items["PvPCount_Price_Max"].Value;
        
        		
        
                PvPCount_Price_inc 	    		    = Manager.Inst.Data.pCONST.Items["PvPCount_Price_inc"].Value;
        
        		
        
                // The starting price, its step and its cap come from three separate rows. Load
                // does not check that the cap is at least the starting price.
                PvPCount_Price 	    		    = Manager.Inst.Data.pCONST.Items["PvPCount_Price"].Value;
        
        		
        
                PvP_CharCount 	    		    = Manager.Inst.Data.pCONST.Items["PvP_CharCount"].Value;
        
        		
        
                Dungeon_Reward_Reset_Price 	    		    = Manager.Inst.Data.pCONST.Items["Dungeon_Reward_Reset_Price"].Value;
        
        		
        
                Combat_Under_UI_Stage 	    		    = Manager.Inst.Data.pCONST.Items["Combat_Under_UI_Stage"].Value;
        
        		
        
                Combat_Under_UI_Reborn 	    		    = Manager.Inst.Data.pCONST.Items["Combat_Under_UI_Reborn"].Value;
        
        		
        
                SleepMode_Level_Limit 	    		    = Manager.Inst.Data.pCONST.Items["SleepMode_Level_Limit"].Value;
        
        		
        
                Daily_FacebookShare_Limit 	    		    = Manager.Inst.Data.pCONST.Items["Daily_FacebookShare_Limit"].Value;
        
        		
        
                GoldFever_Upgrade_Time_Limit 	    		    = Manager.Inst.Data.pCONST.Items["GoldFever_Upgrade_Time_Limit"].Value;
        
        		
        
                Game_Speed_3_Buy_Limit 	    		    = Manager.Inst.Data.pCONST.Items["Game_Speed_3_Buy_Limit"].Value;
        
        		
        
                Shop_AccLv_Condition 	    		    = Manager.Inst.Data.pCONST.Items["Shop_AccLv_Condition"].Value;
        
        		
        
                Raid_Battle_Count 	    		    = Manager.Inst.Data.pCONST.Items["Raid_Battle_Count"].Value;
        
        		
        
                Raid_Open_Count 	    		    = Manager.Inst.Data.pCONST.Items["Raid_Open_Count"].Value;
        
        		
        
                PvP_Reward_Speedx3_time 	    		    = Manager.Inst.Data.pCONST.Items["PvP_Reward_Speedx3_time"].Value;
        
        		
        
                Guild_Master_Ban_Need_Member 	    		    = Manager.Inst.Data.pCONST.Items["Guild_Master_Ban_Need_Member"].Value;
        
        		
        
                PvPCount_RecoverMax 	    		    = Manager.Inst.Data.pCONST.Items["PvPCount_RecoverMax"].Value;
        
        		
        
                Transcendence_Need_Lv 	    		    = Manager.Inst.Data.pCONST.Items["Transcendence_Need_Lv"].Value;
        
        		
        
                PvP_StartTime 	    		    = Manager.Inst.Data.pCONST.Items["PvP_StartTime"].Value;
        
        		
        
                Guild_Master_Ban_Time 	    		    = Manager.Inst.Data.pCONST.Items["Guild_Master_Ban_Time"].Value;
        
        		
        
                PvP_Time_Delay 	    		    = Manager.Inst.Data.pCONST.Items["PvP_Time_Delay"].Value;
        
        		
        
                SleepMode_Reborn_Rate 	    		    = Manager.Inst.Data.pCONST.Items["SleepMode_Reborn_Rate"].Value;
        
        		
        
                Guild_Settle_Price 	    		    = Manager.Inst.Data.pCONST.Items["Guild_Settle_Price"].Value;
        
        		
        
                Guild_Max_Member 	    		    = Manager.Inst.Data.pCONST.Items["Guild_Max_Member"].Value;
        
        		
        
                Guild_Limit 	    		    = Manager.Inst.Data.pCONST.Items["Guild_Limit"].Value;
        
        		
        
                SleepMode_TipRotation_Time 	    		    = Manager.Inst.Data.pCONST.Items["SleepMode_TipRotation_Time"].Value;
        
        		
        
                REBORN_REWARD_PRICE 	    		    = Manager.Inst.Data.pCONST.Items["REBORN_REWARD_PRICE"].Value;
        
        		
        
                REBORN_REWARD_MAX 	    		    = Manager.Inst.Data.pCONST.Items["REBORN_REWARD_MAX"].Value;
        
        		
        
                // An ID held as a float is exact only for whole numbers up to 16,777,216 (2^24).
                // Above that, neighbouring integers share one float value, so an ID of 16,777,217
                // would read back as 16,777,216. A table ID also needs a cast back to an integer
                // before it is used as one.
                Init_Character_ID 	    		    = Manager.Inst.Data.pCONST.Items["Init_Character_ID"].Value;
        
        		
        
                SleepMode_Refresh_Time 	    		    = Manager.Inst.Data.pCONST.Items["SleepMode_Refresh_Time"].Value;
        
        		
        
                Dialogue_CloseTime 	    		    = Manager.Inst.Data.pCONST.Items["Dialogue_CloseTime"].Value;
        
        		
        
                REBORN_REWARD_UNIT 	    		    = Manager.Inst.Data.pCONST.Items["REBORN_REWARD_UNIT"].Value;
        
        		
        
                NickName_Price 	    		    = Manager.Inst.Data.pCONST.Items["NickName_Price"].Value;
        
        		
        
                Event_Notify_LifeTime 	    		    = Manager.Inst.Data.pCONST.Items["Event_Notify_LifeTime"].Value;
        
        		
        
                Penguin_Notify 	    		    = Manager.Inst.Data.pCONST.Items["Penguin_Notify"].Value;
        
        		
        
                Penguin_Notify_Level 	    		    = Manager.Inst.Data.pCONST.Items["Penguin_Notify_Level"].Value;
        
        		
        
                STAGE_CYCLE_COUNT 	    		    = Manager.Inst.Data.pCONST.Items["STAGE_CYCLE_COUNT"].Value;
        
        		
        
                Guild_Button_Reborn 	    		    = Manager.Inst.Data.pCONST.Items["Guild_Button_Reborn"].Value;
        
        		
        
                CHAR_MAX_LEVEL 	    		    = Manager.Inst.Data.pCONST.Items["CHAR_MAX_LEVEL"].Value;
        
        		
        
                STAGE_PROGRESS_PAR2 	    		    = Manager.Inst.Data.pCONST.Items["STAGE_PROGRESS_PAR2"].Value;
        
        		
        
                STAGE_PROGRESS_PAR3 	    		    = Manager.Inst.Data.pCONST.Items["STAGE_PROGRESS_PAR3"].Value;
        
        		
        
                Camera_Drag_Speed 	    		    = Manager.Inst.Data.pCONST.Items["Camera_Drag_Speed"].Value;
        
        		
        
                Scenario_End_Delay 	    		    = Manager.Inst.Data.pCONST.Items["Scenario_End_Delay"].Value;
        
        		
        
                PvP_Time 	    		    = Manager.Inst.Data.pCONST.Items["PvP_Time"].Value;
        
        		
        
                // The field note describes how this value is used inside a formatted comparison.
                // Load copies the number unchanged.
                STAGE_PROGRESS_HP_COMPARE 	    		    = Manager.Inst.Data.pCONST.Items["STAGE_PROGRESS_HP_COMPARE"].Value;
        
        		
        
                REBORN_REWARD_PAR0 	    		    = Manager.Inst.Data.pCONST.Items["REBORN_REWARD_PAR0"].Value;
        
        		
        
                REBORN_MIN_STAGE 	    		    = Manager.Inst.Data.pCONST.Items["REBORN_MIN_STAGE"].Value;
        
        		
        
                STAGE_PROGRESS_SPEED 	    		    = Manager.Inst.Data.pCONST.Items["STAGE_PROGRESS_SPEED"].Value;
        
        		
        
                // PvP_Rage_Init and PvP_Rage_Count, which is read further down, carry the same
                // field note but come from different keys. They can therefore hold different
                // values, and the code that uses them must pick the one it means.
                PvP_Rage_Init 	    		    = Manager.Inst.Data.pCONST.Items["PvP_Rage_Init"].Value;
        
        		
        
                // Raid_Rage_Init and Raid_Rage_Count, which is read further down, are separate
                // rows with overlapping notes. They can hold different values.
                Raid_Rage_Init 	    		    = Manager.Inst.Data.pCONST.Items["Raid_Rage_Init"].Value;
        
        		
        
                GrassValueOverRate 	    		    = Manager.Inst.Data.pCONST.Items["GrassValueOverRate"].Value;
        
        		
        
                GrassValueMax 	    		    = Manager.Inst.Data.pCONST.Items["GrassValueMax"].Value;
        
        		
        
                STAGE_REWARD_PAR1 	    		    = Manager.Inst.Data.pCONST.Items["STAGE_REWARD_PAR1"].Value;
        
        		
        
                STAGE_REWARD_PAR2 	    		    = Manager.Inst.Data.pCONST.Items["STAGE_REWARD_PAR2"].Value;
        
        		
        
                Karma_Init_Party_Level 	    		    = Manager.Inst.Data.pCONST.Items["Karma_Init_Party_Level"].Value;
        
        		
        
                REBORN_REWARD_PAR1_1 	    		    = Manager.Inst.Data.pCONST.Items["REBORN_REWARD_PAR1_1"].Value;
        
        		
        
                REBORN_REWARD_PAR2_1 	    		    = Manager.Inst.Data.pCONST.Items["REBORN_REWARD_PAR2_1"].Value;
        
        		
        
                REBORN_REWARD_PAR3_1 	    		    = Manager.Inst.Data.pCONST.Items["REBORN_REWARD_PAR3_1"].Value;
        
        		
        
                REBORN_REWARD_PAR4_1 	    		    = Manager.Inst.Data.pCONST.Items["REBORN_REWARD_PAR4_1"].Value;
        
        		
        
                REBORN_REWARD_PAR1 	    		    = Manager.Inst.Data.pCONST.Items["REBORN_REWARD_PAR1"].Value;
        
        		
        
                REBORN_REWARD_PAR2 	    		    = Manager.Inst.Data.pCONST.Items["REBORN_REWARD_PAR2"].Value;
        
        		
        
                REBORN_REWARD_PAR3 	    		    = Manager.Inst.Data.pCONST.Items["REBORN_REWARD_PAR3"].Value;
        
        		
        
                REBORN_REWARD_PAR4 	    		    = Manager.Inst.Data.pCONST.Items["REBORN_REWARD_PAR4"].Value;
        
        		
        
                STAGE_REWARD_BASE 	    		    = Manager.Inst.Data.pCONST.Items["STAGE_REWARD_BASE"].Value;
        
        		
        
                Stage_Max 	    		    = Manager.Inst.Data.pCONST.Items["Stage_Max"].Value;
        
        		
        
                Raid_Rage_Count 	    		    = Manager.Inst.Data.pCONST.Items["Raid_Rage_Count"].Value;
        
        		
        
                Rand_Dialogue_Need_Reborn 	    		    = Manager.Inst.Data.pCONST.Items["Rand_Dialogue_Need_Reborn"].Value;
        
        		
        
                Raid_Rage_Recover 	    		    = Manager.Inst.Data.pCONST.Items["Raid_Rage_Recover"].Value;
        
        		
        
                Raid_Time 	    		    = Manager.Inst.Data.pCONST.Items["Raid_Time"].Value;
        
        		
        
                Raid_Char_Enter_Time 	    		    = Manager.Inst.Data.pCONST.Items["Raid_Char_Enter_Time"].Value;
        
        		
        
                PvP_Rage_Recover 	    		    = Manager.Inst.Data.pCONST.Items["PvP_Rage_Recover"].Value;
        
        		
        
                PvP_Rage_Count 	    		    = Manager.Inst.Data.pCONST.Items["PvP_Rage_Count"].Value;
        
        		
        
                // The cap is read before the step it limits. Since each assignment stands alone,
                // that order does not matter, and Load does not check that the step stays under
                // the cap.
                REBORN_QUEST_COOLTIME_REWARD_MAX 	    		    = Manager.Inst.Data.pCONST.Items["REBORN_QUEST_COOLTIME_REWARD_MAX"].Value;
        
        		
        
                REBORN_QUEST_COOLTIME_REWARD 	    		    = Manager.Inst.Data.pCONST.Items["REBORN_QUEST_COOLTIME_REWARD"].Value;
        
        		
        
                ADH_par 	    		    = Manager.Inst.Data.pCONST.Items["ADH_par"].Value;
        
        		
        
                Game_Speed_2 	    		    = Manager.Inst.Data.pCONST.Items["Game_Speed_2"].Value;
        
        		
        
                // The rage gauge count and its cooldown are read from separate rows and are not
                // checked against each other. A cooldown of 0 leaves the field at zero.
                RAGEMODE_GAUGE_COUNT 	    		    = Manager.Inst.Data.pCONST.Items["RAGEMODE_GAUGE_COUNT"].Value;
        
        		
        
                RAGEMODE_GAUGE_COOLTIME 	    		    = Manager.Inst.Data.pCONST.Items["RAGEMODE_GAUGE_COOLTIME"].Value;
        
        		
        
                // This is the only value Load changes on the way in: 25 is added to the table
                // entry, so a table value of 100 leaves 125 in the field. Code that reads the
                // field already gets the shifted value and should not add 25 again. The offset is
                // added to the table entry, not to the field, so calling Load again still gives
                // 125 and the offset never builds up across calls.
                STAGE_MAP_LENGTH_1 	    		    = Manager.Inst.Data.pCONST.Items["STAGE_MAP_LENGTH_1"].Value + 25f;
        
        		
        
                STAGE_BOX_CASH_LIMIT 	    		    = Manager.Inst.Data.pCONST.Items["STAGE_BOX_CASH_LIMIT"].Value;
        
        		
        
                CHAR_GRADEUP_INC_PAR1 	    		    = Manager.Inst.Data.pCONST.Items["CHAR_GRADEUP_INC_PAR1"].Value;
        
        		
        
                Char_Slot_Travel 	    		    = Manager.Inst.Data.pCONST.Items["Char_Slot_Travel"].Value;
        
        		
        
                STAGE_BOX_Plus_Value 	    		    = Manager.Inst.Data.pCONST.Items["STAGE_BOX_Plus_Value"].Value;
        
        		
        
                Char_Slot_Dungeon 	    		    = Manager.Inst.Data.pCONST.Items["Char_Slot_Dungeon"].Value;
        
        		
        
                Dungeon_Rage_Init 	    		    = Manager.Inst.Data.pCONST.Items["Dungeon_Rage_Init"].Value;
        
        		
        
                Dungeon_Ticket_Max 	    		    = Manager.Inst.Data.pCONST.Items["Dungeon_Ticket_Max"].Value;
        
        		
        
                // This recovery interval is in minutes, according to its field note, while
                // Dungeon_TimeLimit just below is in seconds. A value of 30 here means 1,800
                // seconds, so convert one of them before comparing the two.
                Dungeon_Ticket_Recover 	    		    = Manager.Inst.Data.pCONST.Items["Dungeon_Ticket_Recover"].Value;
        
        		
        
                // Seconds, according to the field note, unlike the minutes used by the ticket
                // recovery above.
                Dungeon_TimeLimit 	    		    = Manager.Inst.Data.pCONST.Items["Dungeon_TimeLimit"].Value;
        
        		
        
                Dungeon_Rage_Recover 	    		    = Manager.Inst.Data.pCONST.Items["Dungeon_Rage_Recover"].Value;
        
        		
        
                WEAPON_SCORE_CONSTANT 	    		    = Manager.Inst.Data.pCONST.Items["WEAPON_SCORE_CONSTANT"].Value;
        
        		
        
                WEAPON_SCORE_CONSTANT2 	    		    = Manager.Inst.Data.pCONST.Items["WEAPON_SCORE_CONSTANT2"].Value;
        
        		
        
                WEAPON_SCORE_CONSTANT3 	    		    = Manager.Inst.Data.pCONST.Items["WEAPON_SCORE_CONSTANT3"].Value;
        
        		
        
                CHARACTER_SCORE_CONSTANT 	    		    = Manager.Inst.Data.pCONST.Items["CHARACTER_SCORE_CONSTANT"].Value;
        
        		
        
                CHARACTER_SCORE_CONSTANT2 	    		    = Manager.Inst.Data.pCONST.Items["CHARACTER_SCORE_CONSTANT2"].Value;
        
        		
        
                SKILL_SCORE_CONSTANT 	    		    = Manager.Inst.Data.pCONST.Items["SKILL_SCORE_CONSTANT"].Value;
        
        		
        
                SKILL_SCORE_CONSTANT2 	    		    = Manager.Inst.Data.pCONST.Items["SKILL_SCORE_CONSTANT2"].Value;
        
        		
        
                SKILL_SCORE_CONSTANT3 	    		    = Manager.Inst.Data.pCONST.Items["SKILL_SCORE_CONSTANT3"].Value;
        
        		
        
                // Each outcome of the rock-paper-scissors event has its own minimum and maximum
                // row, six in all. Load reads them separately and does not check that each minimum
                // is at or below its maximum.
                GAME_EVENT_RPS_WIN_MIN_NUMBER 	    		    = Manager.Inst.Data.pCONST.Items["GAME_EVENT_RPS_WIN_MIN_NUMBER"].Value;
        
        		
        
                GAME_EVENT_RPS_WIN_MAX_NUMBER 	    		    = Manager.Inst.Data.pCONST.Items["GAME_EVENT_RPS_WIN_MAX_NUMBER"].Value;
        
        		
        
                GAME_EVENT_RPS_LOSE_MIN_NUMBER 	    		    = Manager.Inst.Data.pCONST.Items["GAME_EVENT_RPS_LOSE_MIN_NUMBER"].Value;
        
        		
        
                GAME_EVENT_RPS_LOSE_MAX_NUMBER 	    		    = Manager.Inst.Data.pCONST.Items["GAME_EVENT_RPS_LOSE_MAX_NUMBER"].Value;
        
        		
        
                GAME_EVENT_RPS_DRAW_MIN_NUMBER 	    		    = Manager.Inst.Data.pCONST.Items["GAME_EVENT_RPS_DRAW_MIN_NUMBER"].Value;
        
        		
        
                GAME_EVENT_RPS_DRAW_MAX_NUMBER 	    		    = Manager.Inst.Data.pCONST.Items["GAME_EVENT_RPS_DRAW_MAX_NUMBER"].Value;
        
        		
        
                // Hours, according to the field note. A value of 2 means a refresh every 7,200
                // seconds.
                GUILD_RANK_REFRESH_TIME 	    		    = Manager.Inst.Data.pCONST.Items["GUILD_RANK_REFRESH_TIME"].Value;
        
        		
        
                // This on/off setting arrives as a number, not a bool. The same holds for the two
                // platform switches that follow.
                INGAME_NOTI 	    		    = Manager.Inst.Data.pCONST.Items["INGAME_NOTI"].Value;
        
        		
        
                TIME_SALE_EVENT_ENABLE_AOS 	    		    = Manager.Inst.Data.pCONST.Items["TIME_SALE_EVENT_ENABLE_AOS"].Value;
        
        		
        
                TIME_SALE_EVENT_ENABLE_IOS 	    		    = Manager.Inst.Data.pCONST.Items["TIME_SALE_EVENT_ENABLE_IOS"].Value;
        
        		
        
                // The field note speaks of true and false, but the value arrives as a float like
                // every other constant here. Load applies no conversion, so the code that reads
                // the field decides which numbers mean client side and which mean server side.
                TIME_SALE_EVENT_CLIENT_SIDE 	    		    = Manager.Inst.Data.pCONST.Items["TIME_SALE_EVENT_CLIENT_SIDE"].Value;
        
        		
        
                TIME_SALE_EVENT_POPUP_LIFETIME 	    		    = Manager.Inst.Data.pCONST.Items["TIME_SALE_EVENT_POPUP_LIFETIME"].Value;
        
        		
        
                TIME_SALE_EVENT_POPUP_DURATION 	    		    = Manager.Inst.Data.pCONST.Items["TIME_SALE_EVENT_POPUP_DURATION"].Value;
        
        		
        
                GROUP_RANK_SHOW_CONTENT 	    		    = Manager.Inst.Data.pCONST.Items["GROUP_RANK_SHOW_CONTENT"].Value;
        
        		
        
                NORMAL_MISSION_RESET_COUNT 	    		    = Manager.Inst.Data.pCONST.Items["NORMAL_MISSION_RESET_COUNT"].Value;
        
        		
        
                NORMAL_MISSION_RESET_COST 	    		    = Manager.Inst.Data.pCONST.Items["NORMAL_MISSION_RESET_COST"].Value;
        
        		
        
                // Hours, according to the field note. SPECIAL_MISSION_LIMIT_TIME near the end of
                // Load has no stated unit, so it should not be assumed to share this one.
                NORMAL_MISSION_LIMIT_TIME 	    		    = Manager.Inst.Data.pCONST.Items["NORMAL_MISSION_LIMIT_TIME"].Value;
        
        		
        
                NORMAL_MISSION_VALUE 	    		    = Manager.Inst.Data.pCONST.Items["NORMAL_MISSION_VALUE"].Value;
        
        		
        
                SPECIAL_MISSION_RESET_COUNT 	    		    = Manager.Inst.Data.pCONST.Items["SPECIAL_MISSION_RESET_COUNT"].Value;
        
        		
        
                SPECIAL_MISSION_RESET_COST 	    		    = Manager.Inst.Data.pCONST.Items["SPECIAL_MISSION_RESET_COST"].Value;
        
        		
        
                SPECIAL_MISSION_LIMIT_TIME 	    		    = Manager.Inst.Data.pCONST.Items["SPECIAL_MISSION_LIMIT_TIME"].Value;
        
        		
        
                SPECIAL_MISSION_VALUE 	    		    = Manager.Inst.Data.pCONST.Items["SPECIAL_MISSION_VALUE"].Value;
        
        		
        
                TAYCAN_DASH_SPEED 	    		    = Manager.Inst.Data.pCONST.Items["TAYCAN_DASH_SPEED"].Value;
        	}
        }
