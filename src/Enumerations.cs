/*
 * Game enums for tiles, item bonuses, item types, slots, cards, dungeons, touches and social
 * features; StoreController stores item enums as ints.
 */
using UnityEngine;

public enum TileType {
	Sword,
	Heart,
	Gold
}

/// <summary>
/// Values 0 to 2; the store rolls Random.Range(1, 3), which gives only Multi or Plus.
/// </summary>
public enum ItemBonus {
    None,
    Multi,
    Plus
}

/// <summary>
/// Four members, so the store's Random.Range(1, 4) roll skips None.
/// </summary>
public enum ItemType {
    None,
    Heal,
    Damage,
    Gold
}

public enum Slot {
    None,
    Jewelry,
    Armor,
    Weapon,
    Shield
}

public enum CardType {
    _None = -1,
    BaseDamage,
    Attack,
    Potion,
    Gold,
    StealGold,
    Confuse
}
public enum DungeonLevel
{
    _None = -1,
    Tutorial,
    Cave,
    Graveyard,
    BossZone
}

public enum TouchEvent {
    Up,
    Down,
    Left,
    Right,
    Tap
}

public enum SNSAchievement
{
	Card8,
	Card16,
	Card32,
	GreenDragonKill,
	GreenDragonOneShot,
	BoneDragonKill,
	BoneDragonOneShot,
	LichKingKill,
	LichKingOneShot,
	TenGrand,
	HundredGrand,
	Million,
	Honor3,
	Honor10
}

public enum SNSLeaderboard
{
	MostGold,
	HonorLevel,
	HighestDamage,
}
