/*
 * Shared enums for game modes, player actions, currencies, achievement counters, equipment slots
 * and custom control buttons. In the shop scripts, MoneyTypes chooses which currency event is
 * used, and an EquipmentTypes name forms events such as "UpdateAura".
 */
using UnityEngine;

public enum GameMode
{
	None,
	StoryMode,
	InfinityMode,
	BattleQuestMode,
	DailyBattleMode,
	TournamentMode,
	Tutorial,
}

public enum PlayerActions
{
	Idle,
	Move,
	Guard,
	GuardCancel,
	Charge,
	ChargeCancel,
	SuperCharge,
	Attack,
	SkillFire,
	SkillSpiritBomb,
	SkillUltimateCharge,
	SkillUltimate,
	SkillBlinkStrike,
	SkillSuperFire,
	SkillDashStrike,
	SkillSolarFlare,
	UseHealPotion,
	Revive,
}

public enum MoneyTypes
{
	Coin,
	Diamond,
}

public enum AchievementTypes
{
	WaveClear,
	Kill,
	Tap,
	Ultimate,
	Upgrade,
	Death,
}

public enum EquipmentTypes
{
	None,
	Aura,
	Armor,
	Accessory,
}

public enum CustomControlTypes
{
	None,
	Heal,
	SuperCharge,
	SuperFire,
	DashStrike,
	SolarFlare,
}
