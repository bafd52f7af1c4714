/*
 * Holds the player's run counters and the combat stats derived from equipment. Reset clears the
 * counters, restores the sprite, collects the items in the jewelry, armor, weapon and shield slots
 * and calls ComputeStats. ComputeStats rebuilds every stat from the base values plus those items
 * and fills health. ComputeDamage, Heal and CollectGold add a bonus scaled by the card value and
 * then apply a multiplier, while CardValueWithBonuses reports card values under the same gear.
 * Reset must run before ComputeStats, since it creates the item list that ComputeStats reads.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/*
 * Player is the class that stores the data the player has accrued.
 * Whenever HP or gold is up in the GUI, it's updating the amounts stored
 * inside of the player character.
 */
[Serializable]
public class SNSPlayer {
	// -------------------------------------
    // SnS Attributes
    // -------------------------------------
    public int gold;

    /// <summary>
    /// This class only ever sets score to 0; GainScore counts kills instead.
    /// </summary>
    public int score { get; private set; }
    public int kills { get; private set; }
    public int actionsTaken;
    public int movesTaken;
    public bool alive { get; private set; }

    public SpriteRenderer rend;
    public Sprite sprite;

    public Inventory inventory;
    private List<Item> equippedItems;

    // -------------------------------------
    // Sphere Attributes
    // -------------------------------------
    // Start of our base stats
    public int baseHealth              = 5;
    public int baseSpeed               = 3;
    public int baseRestingSpeed        = 1;

    // These stats are changed by equipping and unequipping items.
    public int maxHealth               { get; set; }
    /// <summary>
    /// Changed only through TakeDamage, Heal, ClampHealth, ComputeStats and ActivateCheats.
    /// </summary>
    public int health                  { get; private set; }
    public int speed                   { get; private set; }
    public int restingSpeed            { get; private set; }
    public int baseActionDamageValue   = 1;

    // Stat Boosters.
    public int damageBonus             { get; set; }
    /// <summary>
    /// Multipliers from several items add rather than multiply, and ComputeStats turns a total of 0
    /// into 1.
    /// </summary>
    public int damageMultiplier        { get; private set; }
    
    public int healBonus               { get; private set; }
    public int healMultiplier          { get; private set; }
    
    public int goldBonus               { get; private set; }
    public int goldMultiplier          { get; private set; }

    // -------------------------------------
    // SnS Methods
    // -------------------------------------
    public void Reset()
    {
        // Reset stat tracking for the new game
        gold            = 0;
        score           = 0;
        kills           = 0;
        actionsTaken    = 0;
        movesTaken      = 0;

        // Reset sphere stats
        baseActionDamageValue = 1;
        
        alive           = true;
        // The renderer is optional; without one only the stats are reset.
        if ( rend != null )
        {
            rend.sprite     = sprite;
        }

        // A fresh list on each reset drops the previous game's items. Slots are read in the order
        // jewelry, armor, weapon, shield, and empty slots are skipped.
        equippedItems = new List<Item>();
        if ( inventory != null )
        {
            Item jewelry = inventory.GetItemInSlot( Slot.Jewelry );
            Item armor = inventory.GetItemInSlot( Slot.Armor );
            Item weapon = inventory.GetItemInSlot( Slot.Weapon );
            Item shield = inventory.GetItemInSlot( Slot.Shield );
            if ( jewelry != null )
            {
                equippedItems.Add( jewelry );
            }
            if ( armor != null )
            {
                equippedItems.Add( armor );
            }
            if ( weapon != null )
            {
                equippedItems.Add( weapon );
            }
            if ( shield != null )
            {
                equippedItems.Add( shield );
            }
        }
        else
        {
            // Without an inventory the list stays empty and ComputeStats uses the base stats only.
            Debug.LogWarning( "Hey man. Player.cs here. I, like, couldn't find the Inventory. Ya know? So.... yeah. Should probably get on that, bro." );
        }
        

        ComputeStats( );
    }

    /// <summary>
    /// These values last only until the next ComputeStats call, which resets maxHealth, health and
    /// damageBonus.
    /// </summary>
    public void ActivateCheats()
    {
        maxHealth = 999999;
        health = maxHealth;

        damageBonus = 99999;
    }

    public void ComputeStats()
    {
        // First reset sphere stats
        maxHealth = baseHealth;
        speed = baseSpeed;
        restingSpeed = baseRestingSpeed;
        damageBonus = 0;
        damageMultiplier = 0;
        healBonus = 0;
        healMultiplier = 0;
        goldBonus = 0;
        goldMultiplier = 0;

        // Then add in our items.
        if ( equippedItems.Count > 0 )
        {
            foreach ( Item item in equippedItems )
            {
                // An item type outside the three cases, or a bonus that is neither Multi nor Plus,
                // adds nothing.
                ItemBonus type = (ItemBonus)item.Bonus;
                int value = item.Value;
                switch ( (ItemType)item.Type )
                {
                    case ItemType.Damage:
                        if ( type == ItemBonus.Multi )
                        {
                            damageMultiplier += value;
                        }
                        else if ( type == ItemBonus.Plus )
                        {
                            damageBonus += value;
                        }
                        break;
                    case ItemType.Gold:
                        if ( type == ItemBonus.Multi )
                        {
                            goldMultiplier += value;
                        }
                        else if ( type == ItemBonus.Plus )
                        {
                            goldBonus += value;
                        }
                        break;
                    case ItemType.Heal:
                        if ( type == ItemBonus.Multi )
                        {
                            healMultiplier += value;
                        }
                        else if ( type == ItemBonus.Plus )
                        {
                            // A Plus heal item raises maxHealth rather than healBonus, so
                            // healBonus stays 0 after this loop.
                            maxHealth += value;
                        }
                        break;
                }
            }
        }

        // There are 0 results for these methods. So if nothing changed it, set it to 1.
        if ( healMultiplier == 0 )
        {
            // A multiplier of 0 would zero every result, so an item total of 0 becomes 1 and
            // results pass through unchanged. Two Multi damage items of value 2 give
            // damageMultiplier 4.
            healMultiplier = 1;
        }
        if ( goldMultiplier == 0 )
        {
            goldMultiplier = 1;
        }
        if ( damageMultiplier == 0 )
        {
            damageMultiplier = 1;
        }

        // Fill up our HP to our maximum
        health = maxHealth;
    }

    public int ComputeDamage( int dmg, int cardValue = 1 )
    {
        // The bonus scales with card value before the multiplier: dmg 4, damageBonus 2, cardValue
        // 3 and multiplier 2 give (4 + 6) · 2 = 20.
        int endResult = ( dmg + ( damageBonus * cardValue ) ) * damageMultiplier;
        return endResult;
    }

    public void TakeDamage( int dmgValue )
    {
        // Health stays between 0 and maxHealth, so a negative dmgValue heals up to the cap.
        health = Mathf.Clamp( health - dmgValue, 0, maxHealth );
    }
    
    public void Die()
    {
        alive = false;
    }

    /// <summary>
    /// Health isn't capped here and may exceed maxHealth until ClampHealth runs; the returned
    /// amount is what was added.
    /// </summary>
    public int Heal( int healValue, int cardValue = 1 )
    {
        int endResult = ( healValue + (healBonus * cardValue) ) * healMultiplier;
        health += endResult;
        return endResult;
    }

    public void ClampHealth()
    {
        health = Mathf.Clamp( health, 0, maxHealth );
    }

    public int CollectGold( int goldValue, int cardValue = 1 )
    {
        // Same shape as ComputeDamage: goldValue 5, goldBonus 1, cardValue 4 and goldMultiplier 2
        // give (5 + 4) · 2 = 18, which is added to gold and returned.
        int endResult = ( goldValue + ( goldBonus * cardValue ) ) * goldMultiplier;
        gold += endResult;
        return endResult;
    }

    /// <summary>
    /// Only kills changes; score is left as it is.
    /// </summary>
    public void GainScore()
    {
        // Just a little bonus in case they die and we report a leaderboard score
        kills += 1;
    }

    /// <summary>
    /// Unlike ComputeDamage, the bonus is added once and not scaled by card value. A type other
    /// than Attack, Gold or Potion gives 0.
    /// </summary>
    public int CardValueWithBonuses( CardType type, int val )
    {
        int newVal = 0;
        switch ( type )
        {
            case CardType.Attack:
                newVal = ( Card.CalculateValue( val ) + this.damageBonus ) * this.damageMultiplier;
                break;
            // goldBonus uses integer division, so 15 adds 1 and anything under 10 adds nothing.
            // With CalculateValue giving 4 and multiplier 1, the result is (4 + 1) · 1 · 10 = 50.
            case CardType.Gold:
                // Gold bonus counts as a percentage, not 1-for-1
                newVal = ( Card.CalculateValue( val ) + ( this.goldBonus / 10 ) ) * this.goldMultiplier * 10 ;
                break;
            case CardType.Potion:
                // Items never raise healBonus in ComputeStats, so with gear alone only
                // healMultiplier changes potion values.
                newVal = ( Card.CalculateValue( val ) + this.healBonus ) * this.healMultiplier;
                break;
        }
        return newVal;
    }
    
    public int CardValueWithBonuses( Card card )
    {
        return CardValueWithBonuses( card.Type, card.Value );
    }

    /// <summary>
    /// Logs one row per line: card values 1, 2, 4, 8, 16, their squares 1, 4, 16, 64, 256 as base
    /// values, then attack, gold and potion values for those cards under the current gear. Each row
    /// ends with a trailing comma.
    /// </summary>
    public void DebugLogBonusTable()
    {
        string str = string.Empty;
        int limit = 5;
        int newVal = 0;

        // print out cards
        str += "Card: ";
        for ( int n = 0; n < limit; n++ )
        {
            newVal = Mathf.FloorToInt( Mathf.Pow( 2, n ) );
            str += newVal.ToString();
            str += ", "; 
        }
        str += "\n";
        
        // print out base values of cards
        str += "Base: ";
        for ( int n = 0; n < limit; n++ )
        {
            newVal = Mathf.FloorToInt( Mathf.Pow( 2, n ) * Mathf.Pow( 2, n ) );
            str += newVal.ToString();
            str += ", "; 
        }
        str += "\n";
        
        // print attacks and damage done using player's current gear
        CardType type = CardType.Attack;
        str += type;
        str += ": ";
        for ( int n = 0; n < limit; n++ )
        {
            newVal = Mathf.FloorToInt( Mathf.Pow( 2, n ) );
            str += CardValueWithBonuses( type, newVal ).ToString();
            str += ", "; 
        }
        str += "\n";

        // print gold cards and gold gained using player's current gear
        type = CardType.Gold;
        str += type;
        str += ": ";
        for ( int n = 0; n < limit; n++ )
        {
            newVal = Mathf.FloorToInt( Mathf.Pow( 2, n ) );
            str += CardValueWithBonuses( type, newVal ).ToString();
            str += ", "; 
        }
        str += "\n";

        // print healing cards and healing gained using player's current gear
        type = CardType.Potion;
        str += type;
        str += ": ";
        for ( int n = 0; n < limit; n++ )
        {
            newVal = Mathf.FloorToInt( Mathf.Pow( 2, n ) );
            str += CardValueWithBonuses( type, newVal ).ToString();
            str += ", "; 
        }
        str += "\n";

        Debug.Log( str );
    }
}
