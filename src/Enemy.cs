/*
 * Holds one enemy's stats and state. CopyEnemy turns an instance into a fresh copy of a template
 * with full health, alive set and turnsSinceSpawn at 0. TakeDamage and Heal then move health
 * within 0 to maxHealth, and Die clears alive. IsInRound checks whether a round is listed for a
 * dungeon in dungeonRounds.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/*
 * The container class for an individual enemy that can be fought in combat.
 */
[System.Serializable]
public class Enemy
{
    // Public properties
    public string name;
    public string slug;
    public int maxHealth, damage;
    public int health { get; private set; }
    public bool alive { get; private set; }
    public Dictionary<DungeonLevel, int[]> dungeonRounds;
    public Dictionary<CardType, int> actions;
    public int turnsSinceSpawn;
    public int loot = 10;

    public void TakeDamage( int dmg )
    {
        // Health floors at 0 but alive stays set, so marking the enemy dead is left to the caller.
        health -= dmg;
        if ( health < 0 )
        {
            health = 0;
        }
    }

    public void Heal( int val )
    {
        health += val;
        if ( health > maxHealth )
        {
            health = maxHealth;
        }
    }

    public int GetLoot()
    {
        return loot;
    }
    
    public bool IsInRound( int n )
    {
        // Looks up the _None key, so it matches only rounds listed under that entry.
        return IsInRound( n, DungeonLevel._None );
    }
    
    public bool IsInRound( int n, DungeonLevel d )
    {
        bool isInRound = false;
        
        if ( dungeonRounds != null && dungeonRounds.ContainsKey( d ) && dungeonRounds[d].Contains( n ) )
        {
            isInRound = true;
        }
        
        return isInRound;
    }

    public void Die()
    {
        alive = false;
    }

    // Copies the values from an existing Enemy object
    public void CopyEnemy( Enemy enemyTemplate )
    {
        name            = enemyTemplate.name;
        slug            = enemyTemplate.slug;
        maxHealth       = enemyTemplate.maxHealth;
        damage          = enemyTemplate.damage;
        // actions and dungeonRounds are assigned by reference, so every copy shares the template's
        // dictionaries.
        actions         = enemyTemplate.actions;
        dungeonRounds   = enemyTemplate.dungeonRounds;
        loot            = enemyTemplate.loot;

        // Health is set from maxHealth after maxHealth has been copied, so a copy always starts at
        // the template's full health.
        health          = maxHealth;
        alive           = true;
        turnsSinceSpawn = 0;
    }
}
