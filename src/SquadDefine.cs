/// <summary>
/// Implicit values run from 0 to 15, so inserting a member shifts every later value.
/// </summary>
public enum E_GOALTYPE
{
    THINK = 0, 
    RECRUIT, 
    FOLLOW_PATH, 
    TRAVERSE_EDGE, 
    MOVE_TO_BARRACK, 
    MOVE_TO_POSITION, 
    ATTACK_TO_POSITION, 
    WANDER, 
    PICKUP_ITEM, 
    NEGOTIATE_DOOR, 
    STRAFE, 
    HUNT_TARGET, 
    ATTACK_TARGET, 
    FOLLOW_TARGET, 
    SAY_PHRASE, 
    ADJUST_RANGE
}

/// <summary>
/// NONE is -1, so zero is a real formation and not the empty value.
/// </summary>
public enum EFORMATION
{
	NONE = -1,
	GESTURE = 0,
    NORMAL = 1,
    SWARM = 2,
    CHARGE = 3,
    LEAPFROG = 4,
    V = 5,//V
    ARC = 6,//圆弧
    ARC2 = 7,//圆弧2
    GRID = 8,//棋盘
    WEDGE = 9,//楔形（上下）
    CIRCLE = 10,//环形
    /// <summary>包围方阵</summary>
	SQUARE = 11,
	DIAMOND = 12,
	TRIANGLE = 13,
    TRIAL = 14,
    COUPLE = 15,
    FMT_FREE = 16
    
}

/// <summary>
/// The explicit values leave gaps between groups; place a new member in a gap so it does not collide.
/// </summary>
public enum EREASEARCH_UPGRADE
{
    /// <summary> 步兵生命值+50%  SOLDIER_HPUP  </summary>
    SOLDIER_HPUP = 1,
    /// <summary> 步兵装甲+1 SOLDIER_ARMORUP </summary>              
    SOLDIER_ARMORUP = 2,
    /// <summary> 步兵攻击力 SOLDIER_ATTACKUP </summary>
    SOLDIER_ATTACKUP = 3, 
    /// <summary> 步兵护盾 SOLDIER_SHIELDUP </summary>
    SOLDIER_SHIELDUP = 4,  
    /// <summary> 视野范围 EYE_VIEW </summary>
    EYE_VIEW = 5,    
    /// <summary>经典值增加 EXPER_GAINUP </summary>
    EXPER_GAINUP = 6,     
    AddFormation = 7,
    
    /// <summary>
    /// The aliases share a value with the base member, and the members after them count up from it:
    /// TROOPS_UPPER_LIMIT10 is 10, 15 is 11 and 20 is 12.
    /// </summary>
    TROOPS_UPPER_LIMIT = 10, TROOPS_UPPER_LIMIT10 = TROOPS_UPPER_LIMIT, TROOPS_UPPER_LIMIT15, TROOPS_UPPER_LIMIT20,
    /// <summary> 俘虏几率增加 </summary>
    CAPTIVE_CHANCE = 20, CAPTIVE_CHANCEx1 = CAPTIVE_CHANCE, CAPTIVE_CHANCEx2,
    /// <summary> 墓碑增加几率 </summary>
    TOMBSTONE_CHANCE = 25, TOMBSTONE_CHANCEx1 = TOMBSTONE_CHANCE, TOMBSTONE_CHANCEx2,
    /// <summary> 海军陆战队生命值 </summary>
    MARINE_HP = 33,
    /// <summary> 海军陆战队射程 </summary>
    MARINE_RANGE,
    /// <summary> 海军改良 </summary>
    MARINE_WEAPON,
    /// <summary> 海军队长生命值 </summary>
    MARINE_HERO_HP,

    /// <summary> 火焰兵生命值 </summary>
    FIREBAT_HP = 37,
    /// <summary> 火焰兵命中几率 </summary>
    FIREBAT_CHANCE = 38, FIREBAT_CHANCE60,
    /// <summary> 坦克生命值 </summary>
    MACHINE_HP = 40,
    /// <summary> 急救兵点数最大值 </summary>
    MEDIC_MP = 41,
    /// <summary> 急救兵点数再生 </summary>
    MEDIC_REGEN,
    /// <summary> 急救兵回复用量 </summary>
    MEDIC_AMOUNT,
    /// <summary> 神族点数最大值 </summary>
    GOD_MP = 44,
    /// <summary> 神族点数再生 </summary>
    GOD_REGEN,
    /// <summary> 神族回复用量 </summary>
    GOD_AMOUNT,
    /// <summary> 萨满点数最大值 </summary>
    SHAMAN_MP = 47,
    /// <summary> 萨满点数再生 </summary>
    SHAMAN_REGEN,
    /// <summary> 急救兵 等级 </summary>
    MEDIC_LV1 = 51,
    /// <summary> 急救兵 等级 </summary>
    MEDIC_LV2,
    TROOPS_UPPER_LIMIT_MEDIC = 53,
    MEDIC_PPL = 54,
    /// <summary> 神族 等级 </summary>
    GOD_LV1 = 56,
    /// <summary> 神族 等级 </summary>
    GOD_LV2,
    TROOPS_UPPER_LIMIT_GOD = 58,
    GOD_PPL = 59,
    /// <summary> 萨满 等级 </summary>
    SHAMAN_LV1 = 61,
    /// <summary> 萨满 等级 </summary>
    SHAMAN_LV2,
    TROOPS_UPPER_LIMIT_SHAMAN = 63,
    SHAMAN_PPL = 64,

    /// <summary> 3x3火焰兵交流 </summary>
    TRADE_FIREBAT_3x3 = 101,
    /// <summary> 5x5火焰兵交流 </summary>
    TRADE_FIREBAT_5x5,
    /// <summary> 10x10火焰兵交流 </summary>
    TRADE_FIREBAT_10x10,
    /// <summary> 9x5机械交流 </summary>
    TRADE_MACHINE_9x5 = 111,
    /// <summary> 6x3机械交流 </summary>
    TRADE_MACHINE_6x3,
    /// <summary> 10x5机械交流 </summary>
    TRADE_MACHINE_10x5,
    /// <summary> 神交流 </summary>
    TRADE_GOD = 120,
    /// <summary> 萨满交流 </summary>
    TRADE_SHAMAN,
    /// <summary> 医疗兵交流 </summary>
    TRADE_MEDIC_6x2 = 125,
    /// <summary> 5x2医疗兵交流 </summary>
    TRADE_MEDIC_5x2,
    TRADE_MEDIC_3x2,
    /// <summary> 移动坦克交流 </summary>
    TRADE_TANK_8x2 = 131,
    /// <summary> 3x1移动坦克交流 </summary>
    TRADE_TANK_3x1,
    /// <summary> 移动坦克导弹交流 </summary>
    TRADE_TANK_ROCKET_10x1 = 141,
}
public enum Gender
{
    /// <summary>
    /// UNKNOW is 0, so an unset default maps to it.
    /// </summary>
    UNKNOW = 0, MALE, FEMALE 
}
