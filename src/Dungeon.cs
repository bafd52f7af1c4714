using UnityEngine;
using System.Collections.Generic;

/*
 * A container class that defines the combat areas. Dungeons contain
 * lists of enemies that could spawn there.
 */
public class Dungeon
{
    // Public properties
    public int lastRound;

    // Private properties
    private DungeonLevel level;
    /// <summary>
    /// Keyed by round number from 1 to lastRound; every key in that range exists from construction,
    /// so lookups outside it throw.
    /// </summary>
    private Dictionary<int, List<Enemy>> enemies;
    /// <summary>
    /// Every enemy added to any round, kept once each, used as the fallback pool when a round has
    /// no enemies of its own.
    /// </summary>
    private List<Enemy> enemiesInDungeon;

    public Dungeon( DungeonLevel lvl, int numberOfRounds )
    {
        level          = lvl;
        lastRound      = numberOfRounds;
        enemiesInDungeon = new List<Enemy>();
        
        // start a list of enemies for each round in this dungeon
        enemies        = new Dictionary<int, List<Enemy>>();
        for ( int n = 1; n <= numberOfRounds; n++ )
        {
            enemies.Add( n, new List<Enemy>() );
        }
    }

    // Indicates if the parameter is the last round or not
    public bool isLastRound( int round )
    {
        // Any round past lastRound also counts as the last one, so overshooting the count still
        // ends the dungeon.
        return ( round >= lastRound );
    }

    // Add an enemy to the specified rounds
    public void AddEnemyToRound( Enemy enemy, int[] rounds )
    {
        foreach ( int rnd in rounds )
        {
            AddEnemyToRound( enemy, rnd );
        }
    }

    // Add an enemy to a single round
    public void AddEnemyToRound( Enemy enemy, int round )
    {
        if ( round <= lastRound )
        {
            // Round 0 or below passes this check but has no key, so it throws here instead of
            // logging the warning.
            enemies[round].Add( enemy );
        }
        else
        {
            Debug.LogWarning( "Tried to add an enemy to a round past the total number of rounds in dungeon" );
        }

        // An enemy rejected for a too-high round still joins the dungeon-wide pool.
        if ( !enemiesInDungeon.Contains( enemy ) )
        {
            enemiesInDungeon.Add( enemy );
        }
    }

    // Gets all potential enemies in a particular round
    public List<Enemy> GetEnemiesInRound( int round )
    {
        List<Enemy> enemiesToReturn = new List<Enemy>();

        if ( enemiesInDungeon.Count > 0 )
        {
            if ( enemies[round].Count > 0 )
            {
                // This returns the stored list itself, not a copy, so a caller that edits it
                // changes the dungeon.
                enemiesToReturn = enemies[round];
            }
            else
            {
                Debug.Log( "Couldn't find any enemies for this round in this dungeon. Spawning from entire dungeon pool." );
                enemiesToReturn = enemiesInDungeon;
            }
        }

        // Empty only when nothing was ever added; a round past lastRound throws on the lookup
        // above instead of reaching here.
        if ( enemiesToReturn.Count == 0 )
        {
            Debug.LogError( "No enemies found in dungeon! Can't spawn anyone." );
        }

        return enemiesToReturn;
    }
}
