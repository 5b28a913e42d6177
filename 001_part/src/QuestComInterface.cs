/*
 * Static bridge that forwards game events to the QuestSystem passed to Initialize; until that
 * call, or while it is null, every event is dropped.
 */
using UnityEngine;

public static class QuestComInterface {
    public enum GameEvent {
		CURRENCY_COLLECTED,
		PREMIUM_COLLECTED,
		IRON_COLLECTED,
		WOOD_COLLECTED,
		EXPERIENCE_COLLECTED,
		UNIT_COLLECTED,
		UNITBUILDING_READY,
		RESOURCEBUILDING_READY,
		LEVEL_GAINED,
		BATTLE_WON,
		ORC_KILLED,
		ANY_ORC_KILLED,
		TOTAL_BATTLES_WON,
		ARMY_SIZE,
		UNIT_AMOUNT,
		PRODUCTION_RATE,
		TOTAL_CURRENCY,
	};
	
	public static QuestSystem questSystem;
	
	public static void Initialize(QuestSystem questSystemScript) {
		questSystem = questSystemScript;
	}
	
	/// <summary>
	/// Forwards only events that carry just an amount; id-based events such as UNIT_COLLECTED are
	/// ignored when sent here.
	/// </summary>
	public static void SendEvent(GameEvent gameEvent, int amount) {
		switch (gameEvent) {
		case GameEvent.CURRENCY_COLLECTED:
		case GameEvent.PREMIUM_COLLECTED:
		case GameEvent.IRON_COLLECTED:
		case GameEvent.WOOD_COLLECTED:
		case GameEvent.EXPERIENCE_COLLECTED:
		case GameEvent.LEVEL_GAINED:
		case GameEvent.BATTLE_WON:
		case GameEvent.ANY_ORC_KILLED:
		case GameEvent.TOTAL_BATTLES_WON:
		case GameEvent.ARMY_SIZE:
		case GameEvent.PRODUCTION_RATE:
		case GameEvent.TOTAL_CURRENCY:
			if (null != questSystem) {
				questSystem.RegisterEvent(gameEvent, amount);
			}
			break;
		}
	}
	
	/// <summary>
	/// Forwards only the five events tied to an id, together with that id; any other event sent
	/// through this overload is ignored.
	/// </summary>
	public static void SendEvent(GameEvent gameEvent, int id, int amount) {
		switch (gameEvent) {
		case GameEvent.UNIT_COLLECTED:
		case GameEvent.UNITBUILDING_READY:
		case GameEvent.RESOURCEBUILDING_READY:
		case GameEvent.ORC_KILLED:
		case GameEvent.UNIT_AMOUNT:
			if (null != questSystem) {
				questSystem.RegisterEventWithID(gameEvent, id, amount);
			}
			break;
		}
	}
	
	public static void UpdateQuests () {
	
	}
}
