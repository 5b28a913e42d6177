using UnityEngine;
using System;
using Fabric;

/// <summary>
/// Defines action bar button types.
/// </summary>
public enum ActionBarButtonType
{
    Map = 1,
    SpeedUp,
    Unit,
    Resource,
    Info,
    MoreGames,
    Army,
    Build,
    NewMap,
    Move,
    Delete,
    Upgrade,
    Deselect
}

/// <summary>
/// Defines possible states for action bar.
/// </summary>
public enum ActionBarState
{
	Neutral,
	Unit,
	Resource,
	Decoration
}

/// <summary>
/// Types of micro transactions player can use.
/// </summary>
public enum MicroTransactionType
{
    Diamonds,
    Gold
}
/// <summary>
/// Defines possibles states for buildings.
/// </summary>
public enum BuildingState
{
	Ready,
	InConstruction,
	InCycle,
	RewardWaiting,
	Removing
}
/// <summary>
/// Defines types of buildings.
/// </summary>
public enum BuildingType
{
	None,
	Resource,
	Unit,
	Decoration,
	Ability,
    MageTower
}
/// <summary>
/// Defines tutorial states in order they go.
/// </summary>
[System.Serializable]
public enum TutorialState
{
	TUTORIAL_START,
	SELECT_MARKET_FOR_FARM,
	SELECT_RESOURCE_BUILDINGS,
	SELECT_FARM,
	SELECT_BUY_FOR_FARM,
	PLACE_FARM,
	FARM_SPEEDUP_POPUP,
	SELECT_FARM_FOR_SPEEDUP,
	ACTIONBAR_SPEEDUP_FOR_FARM,
	FINISH_FARM,
	BUILD_CATBASKET_POPUP,
	SELECT_MARKET_FOR_CATBASKET,
	SELECT_UNIT_BUILDINGS,
	SELECT_CATBASKET,
	SELECT_BUY_FOR_CATBASKET,
	PLACE_CATBASKET,
	CATBASKET_SPEEDUP_POPUP,
	SELECT_CATBASKET_FOR_SPEEDUP,
	ACTIONBAR_SPEEDUP_FOR_CATBASKET,
	FINISH_CATBASKET,
	START_COMBAT_POPUP,
	SELECT_MAP,
	SELECT_FIRST_COMBAT,
	START_COMBAT_FOR_FIRST_COMBAT,
	COMBAT_TIP_POPUP,
	BUY_CATS_FOR_FIRST,
	START_WAVE_FOR_FIRST,
	WAIT_COMBAT_TO_END,
	BUILD_DOGHOUSE_POPUP,
	SELECT_MARKET_FOR_DOGHOUSE,
	SELECT_UNIT_BUILDINGS_FOR_DOGHOUSE,
	SELECT_DOGHOUSE,
	SELECT_BUY_FOR_DOGHOUSE,
	PLACE_DOGHOUSE,
	DOGHOUSE_SPEEDUP_POPUP,
	SELECT_DOGHOUSE_FOR_SPEEDUP,
	ACTIONBAR_SPEEDUP_FOR_DOGHOUSE,
	FINISH_DOGHOUSE,
	TRAIN_MORE_CATS_POPUP,
	SELECT_CATBASKET_FOR_TRAINING,
	ACTIONBAR_TRAIN_FOR_CATBASKET,
	TRAIN_AMOUNT_SELECT,
	SELECT_TRAIN,
	SPEEDUP_TRAINING_POPUP,
	SELECT_CATBASKET_FOR_TRAIN_SPEEDUP,
	ACTIONBAR_SPEEDUP_FOR_TRAINING,
	FINISH_TRAINING,
	TRAIN_COMPLETE_POPUP,
	SELECT_MAP_FOR_SECONDS_COMBAT,
	SELECT_SECOND_COMBAT,
	START_COMBAT_FOR_SECOND_COMBAT,
	COMBAT_TIP_POPUP_FOR_SECOND,
	BUY_HOUNDS_FOR_SECOND,
	BUY_CATS_FOR_SECOND,
	START_WAVE_FOR_SECOND,
	WAIT_SECOND_COMBAT_TO_END,
	CONTINUE_YOUR_LIFE_POPUP,
	TUTORIAL_FINISHED
}

/// <summary>
/// Puppy's rescue state.
/// </summary>
public enum PuppyState
{
    Nothing,
    FirstPuppy,
    TwoSaved,
    AllRescued
}

/// <summary>
/// Cart state.
/// </summary>
public enum CartState {GoingIn, GoingOut, Out, In}


/// <summary>
/// Configuration for base values.
/// </summary>
[System.Serializable]
public struct BaseConfig
{
    public int health;
    public int startEnergy;
    public int maxEnergy;
    public int energyGeneratingSpeed;
}

/// <summary>
/// Configuration for pulse manager.
/// </summary>
[System.Serializable]
public struct PulseManagerConfig
{
    public float pulseTime;
}

/// <summary>
/// Configurations for healtbar values.
/// </summary>
[System.Serializable]
public struct HealthBarConfig
{
    public int width;
    public int height;
    public Color friendlyColor;
    public Color enemyColor;
}

/// <summary>
/// Walker state.
/// </summary>
enum WalkerState { Walking, ReachedTarget }
