/*
 * Sound identifiers grouped by explicit numeric ranges: UI below 100, general game events in the
 * 100s, player actions from 1000, boss from 2000, bomb impacts from 3000 and city ambience from
 * 4000.
 */
using System;
using UnityEngine;

[Serializable]
public enum SFXCategory
{
    UI_Button_Press = 0,
    UI_Invalid_Action = 1,
    
    UI_Test_Volume = 99,

    GEN_Start_Game = 100,
    GEN_Win = 110,
    GEN_Lose = 120,

    /// <summary>
    /// The values are explicit, so serialized fields keep their meaning when entries are added.
    /// </summary>
    PC_Catch = 1000,
    PC_Catch_Bullet = 1001,
    PC_Catch_Bullet_Weak = 1002,
    PC_Catch_Bullet_Medium = 1003,
    PC_Catch_Bullet_Strong = 1004,
    PC_Catch_Bomb = 1010,
    PC_Throw = 1020,
    PC_Throw_Bullet = 1021,
    PC_Throw_Bullet_Weak = 1022,
    PC_Throw_Bullet_Medium = 1023,
    PC_Throw_Bullet_Strong = 1024,
    PC_Throw_Bomb = 1030,
    PC_Get_Hit = 1040,
    PC_Get_Hit_Bullet = 1041,
    /// <summary>
    /// RocketBehavior chooses among these three hit sounds by damage.
    /// </summary>
    PC_Get_Hit_B_Weak = 1042,
    PC_Get_Hit_B_Medium = 1043,
    PC_Get_Hit_B_Strong = 1044,
    PC_Get_Hit_Bomb = 1050,
    PC_Dash = 1060,
    PC_Drop_Bomb_Water = 1070,
    PC_Drop_Bomb_City = 1075,
    
    BOSS_Shoot_Bullet = 2000,
    BOSS_Shoot_Bomb = 2020,
    BOSS_Get_Hit = 2030,
    BOSS_Get_Hit_Weak = 2031,
    BOSS_Get_Hit_Medium = 2032,
    BOSS_Get_Hit_Strong = 2033,
    BOSS_Block_Hit = 2050,
    BOSS_Death = 2060,

    BOMB_Hit_Water = 3000,
    BOMB_Hit_City = 3010,
    
    ENV_City_Noise = 4020,
    ENV_City_Noise_Healthy = 4021,
    ENV_City_Noise_Medium_Damage = 4022,
    ENV_City_Noise_Much_Damage = 4023,
    ENV_City_Destroyed = 4030,
}
