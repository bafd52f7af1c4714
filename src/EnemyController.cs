/*
 * Tracks the single enemy being fought. Awake reads the saved difficulty and dungeon from
 * PlayerPrefs. Reset creates the reusable Enemy and loads difficulty-scaled templates from the
 * JSON asset. SpawnNextEnemy then picks a template valid for the current round and dungeon and
 * copies it into that one Enemy. Combat code calls DealDamageToEnemy and CheckForEnemyDeath, which
 * advances the round on a kill, and AdvanceToNextDungeonLevel moves to the next dungeon or, after
 * the boss zone, raises the difficulty. Reset must run before the first spawn, because the enemy
 * object and the template list exist only afterwards.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;

/*
 * The Enemy Controller class handles spawning and tracking the enemies in combat
 */
public class EnemyController : MonoBehaviour
{
    // GUI References
    public UILabel fancyRoundLabel;

    // Public references
    public TextAsset enemyJsonData;
    public UILabel currentRoundLabel;
    public UILabel currentDungeonLabel;
    public UILabel currentDifficultyLabel;
    
    // Private references
    private CombatController combatController;

    // Public variables
    public DungeonLevel currentDungeon;

    // Private Properties
    private int difficulty;
    /// <summary>
    /// Both health getters report 0 when no enemy exists yet or the current one has died, so
    /// callers need no null check.
    /// </summary>
    public int enemyHP
    {
        get {
            if (enemy != null && enemy.alive)
            {
                return enemy.health;    
            }
            else
            {
                return 0;
            }
        }
    }
    public int enemyMaxHealth
    {
        get {
            if ( enemy != null && enemy.alive )
            {
                return enemy.maxHealth;
            }
            else
            {
                return 0;
            }
        }
    }
    public bool isEnemyAlive
    {
        get {
            return ( enemy != null ) && ( enemy.alive );
        }
    }
    /// <summary>
    /// One Enemy instance is reused for every spawn; SpawnEnemy overwrites its fields from a
    /// template instead of creating a new object.
    /// </summary>
    public Enemy enemy { get; private set; }
    /// <summary>
    /// Templates are keyed by the JSON object names. enemyList holds the same objects, so the
    /// scaling done in BuildEnemyTemplates shows in both.
    /// </summary>
    private Dictionary<string, Enemy> enemyTemplates = new Dictionary<string, Enemy>();
    private List<Enemy> enemyList = new List<Enemy>();
    private List<string> enemyNames = new List<string>();
    /// <summary>
    /// Starts at 1 and goes up by one on each kill; it returns to 1 only when moving on to the next
    /// dungeon.
    /// </summary>
    private int round = 1;
    /// <summary>
    /// Rewritten by every getLastRound call.
    /// </summary>
    private int lastRound = -1;

	// -------------------------------------
    // MonoBehaviour Methods
    // -------------------------------------
	void Awake ()
    {
        combatController = GetComponent<CombatController>();

        // Initialize combat difficulty
        difficulty = 1;
        // Without a saved difficulty the game plays at difficulty 1.
        if ( PlayerPrefs.HasKey( "COMBAT_DIFFICULTY" ) )
        {
            difficulty = PlayerPrefs.GetInt( "COMBAT_DIFFICULTY" );
        }

        // Initialize current dungeon
        currentDungeon = DungeonLevel.Tutorial;
        // Above difficulty 1 the tutorial is skipped and play starts in the cave, but a saved
        // dungeon still takes precedence.
        if ( difficulty > 1 )
        {
            currentDungeon = DungeonLevel.Cave;
        }
        if ( PlayerPrefs.HasKey( "COMBAT_DUNGEON" ) )
        {
            currentDungeon = (DungeonLevel)PlayerPrefs.GetInt( "COMBAT_DUNGEON" );
        }
        else
        {
            // On the first run the chosen starting dungeon is stored, so later loads read it back.
            PlayerPrefs.SetInt( "COMBAT_DUNGEON", (int)currentDungeon );
            PlayerPrefs.Save();
        }
	}

    void Update ()
    {
    }

    public void DealDamageToEnemy( int dmg )
    {
        enemy.TakeDamage( dmg );
    }

    // Returns bool indicating if enemy was killed
    public bool CheckForEnemyDeath()
    {
        // Checking alive first means a second call after the kill returns false and doesn't
        // advance round twice.
        if ( enemy.alive && enemy.health <= 0 )
        {
            enemy.Die();

            if ( combatController != null )
            {
                combatController.PlayAnimationEnemyDeath();
            }

            // After a kill, round names the next fight. After the first kill round is 2, and the
            // fancy label shows 1 round cleared.
            round++;
            return true;
        }
        return false;
    }

    public void UpdateRoundGUI()
    {
        if (fancyRoundLabel != null)
        {
            fancyRoundLabel.text = (round - 1).ToString();
        }
        // The round label only changes while round is within the dungeon. After the final kill
        // (round = lastRound + 1) it keeps showing the last round, for example Round 15 in the
        // cave.
        if ((currentRoundLabel != null) && (round <= getLastRound()))
        {
            currentRoundLabel.text = "Round " + round.ToString();
        }
        // Dungeon levels ordered after BossZone in the enum aren't shown, and BossZone gets a
        // spaced name instead of its enum name.
        if (currentDungeonLabel != null && currentDungeon <= DungeonLevel.BossZone)
        {
            currentDungeonLabel.text = currentDungeon.ToString();
            if (currentDungeon == DungeonLevel.BossZone)
            {
                currentDungeonLabel.text = "Boss Zone";
            }
        }
        if ( currentDifficultyLabel != null )
        {
            currentDifficultyLabel.text = "Difficulty " + difficulty.ToString();
        }
    }
	
    // Figure out how much damage enemies deal
    public int ComputeEnemyDamage()
    {
        return enemy.damage;
    }
	
    // Win/Lose states
    public void Reset()
    {
        // Templates are built, and scaled by the difficulty read in Awake, only the first time.
        // Later resets keep the same templates and only refresh the labels.
        if ( enemy == null )
        {
            enemy = new Enemy();
            BuildEnemyTemplates();
        }
        
        UpdateRoundGUI();
    }

    public void SpawnNextEnemy()
    {
        UpdateRoundGUI();
        // Tiles follow the dungeon: tutorial tiles, cave tiles, crypt tiles for the graveyard, and
        // boss tiles. This needs an object tagged Environment that carries DecideBGTiles.
        if (currentDungeon == DungeonLevel.Tutorial)
        {
            GameObject.FindGameObjectWithTag("Environment").GetComponent<DecideBGTiles>().ShowTutorialTiles();
        }
        if (currentDungeon == DungeonLevel.Cave)
        {
            GameObject.FindGameObjectWithTag("Environment").GetComponent<DecideBGTiles>().ShowCaveTiles();
        }
        else if (currentDungeon == DungeonLevel.Graveyard)
        {
            GameObject.FindGameObjectWithTag("Environment").GetComponent<DecideBGTiles>().ShowCryptTiles();
        }
        else if (currentDungeon == DungeonLevel.BossZone)
        {         
            GameObject.FindGameObjectWithTag("Environment").GetComponent<DecideBGTiles>().ShowBossTiles();
        }
        Enemy newEnemy = null;

        // Only spawn enemies for this dungeon level and the current round
        List<Enemy> validEnemies = enemyList.Where( en => en.IsInRound( round, currentDungeon ) ).ToList();
        // If no template lists this round for the current dungeon, any loaded enemy may spawn
        // instead.
        if ( validEnemies.Count == 0 )
        {
            validEnemies = enemyList;
            Debug.LogError( "found no enemies. spawning a random one which is super bad." );
        }

        // Pick the next enemy from those valid ones
        newEnemy = validEnemies[ Random.Range( 0, validEnemies.Count ) ];
            
        SpawnEnemy( newEnemy );

        // This lookup runs after SpawnEnemy. When no CombatController sits on this object, the
        // first spawn skips its animation and later spawns play it.
        if ( combatController == null )
        {
            combatController = GameObject.FindGameObjectWithTag( "GameController" ).GetComponent<CombatController>();
        }
    }

    // Spawns the enemy with the matching name
    private void SpawnEnemy( string enemyName )
    {
        if ( enemyTemplates.ContainsKey( enemyName ) )
        {
            SpawnEnemy( enemyTemplates[enemyName] );
        }
        else
        {
            Debug.LogError( "Tried to spawn the enemy with name "+enemyName+" but could not find it in the enemyTemplates dictionary." );
        }
    }

    // Spawns the enemy based on an Enemy object parameter
    private void SpawnEnemy( Enemy enemyTemplate )
    {
        // Copy the data from the existing enemy
        enemy.CopyEnemy( enemyTemplate );

        // Play particle effect center of screen, then reveal enemy
        if ( combatController != null )
        {
            combatController.PlayAnimationEnemySpawn( enemy );
        }
        else
        {
            Debug.LogWarning( "Tried to play animation to spawn enemy " + enemy.slug + " but couldn't find the combat controller" );
        }
    }

    // Reads in the json data file and sets all of the enemies
    void BuildEnemyTemplates()
    {
        // The asset must hold a JSON object that maps each enemy name to its Enemy fields.
        enemyTemplates = JsonConvert.DeserializeObject<Dictionary<string, Enemy>>( FileIO.ReadFromFile( enemyJsonData ) );
        
        // Read in the enemy templates
        foreach( KeyValuePair< string, Enemy > entry in enemyTemplates )
        {
            float healthGrowth = 0;
            float damageGrowth = 0;

            // At difficulty 1 both growth rates stay 0, so stats are the JSON values. At
            // difficulty 2, health grows by 0.08·4 + 0.42 = 0.74 and damage by 1.5333 + 29/30 +
            // 0.8 = 3.3, so damage 2 becomes 2 + 6 = 8 and maxHealth 10 becomes 10 + 7 = 17.
            if (difficulty > 1)
            {
                healthGrowth = (0.08f * difficulty * difficulty) + (0.21f * difficulty);
                damageGrowth = (1.5333333f) + (29f / (15f * difficulty)) + (2f * difficulty / 5f);
            }

            enemyTemplates[entry.Key].damage = enemyTemplates[entry.Key].damage + Mathf.FloorToInt((damageGrowth * enemyTemplates[entry.Key].damage));
            enemyTemplates[entry.Key].maxHealth = enemyTemplates[entry.Key].maxHealth + Mathf.FloorToInt(enemyTemplates[entry.Key].maxHealth * healthGrowth);
            // Loot replaces any JSON value with (damage + maxHealth) · difficulty · 2, which is (8
            // + 17) · 2 · 2 = 100 in the example above and twice the stat sum at difficulty 1.
            enemyTemplates[entry.Key].loot = ((enemyTemplates[entry.Key].damage + enemyTemplates[entry.Key].maxHealth) * difficulty * 2);
            enemyNames.Add( entry.Key );
            enemyList.Add( entry.Value );
        }
    }
    
    /// <summary>
    /// Rounds per dungeon are 5 for the tutorial, 15 for the cave and graveyard, and 5 for the boss
    /// zone and any other level; the result is also stored in lastRound.
    /// </summary>
    public int getLastRound( bool forceCalculation = true )
    {
        switch ( currentDungeon )
        {
            case DungeonLevel.Tutorial:
                lastRound = 5;
                break;
            case DungeonLevel.Cave:
            case DungeonLevel.Graveyard:
                lastRound = 15;
                break;
            case DungeonLevel.BossZone:
            default:
                lastRound = 5;
                break;
        }
        
        return lastRound;
    }

    public int getRound()
    {
        return round;
    }
    
    /// <summary>
    /// Relies on the DungeonLevel enum listing dungeons in play order, since the next dungeon is
    /// the current value plus one.
    /// </summary>
    public void AdvanceToNextDungeonLevel( out bool wonGame )
    {
        wonGame = false;
        
        // If we're at the end of the dungeon levels, you win and start fighting again
        // on the next difficulty level
        int nextLevel = (int)currentDungeon + 1;
        Debug.Log( "next #: " + nextLevel + " > boss zone: " + (int)DungeonLevel.BossZone );
        // Clearing the boss zone saves a higher difficulty and the cave as the next dungeon but
        // leaves currentDungeon and round unchanged in this object. wonGame tells the caller that
        // the run ended.
        if ( currentDungeon == DungeonLevel.BossZone )
        {
            difficulty++;
            PlayerPrefs.SetInt( "COMBAT_DIFFICULTY", difficulty );
            PlayerPrefs.SetInt( "COMBAT_DUNGEON", (int)DungeonLevel.Cave );
            
            // Both achievement checks run on every boss clear at or past their threshold, and the
            // new difficulty is posted to the leaderboard; an object tagged SNSGooglePlay must
            // exist.
            if ( difficulty >= 3 )
            {
                GameObject.FindGameObjectWithTag( "SNSGooglePlay" ).GetComponent<SNSGooglePlay>().DoAchievement( SNSAchievement.Honor3 );
            }
            if ( difficulty >= 10 )
            {
                GameObject.FindGameObjectWithTag( "SNSGooglePlay" ).GetComponent<SNSGooglePlay>().DoAchievement( SNSAchievement.Honor10 );
            }
            GameObject.FindGameObjectWithTag( "SNSGooglePlay" ).GetComponent<SNSGooglePlay>().PostToLeaderboard( SNSLeaderboard.HonorLevel, difficulty );
            wonGame = true;
        }
        else
        {
            currentDungeon = (DungeonLevel)nextLevel;
            round = 1;
            PlayerPrefs.SetInt( "COMBAT_DUNGEON", nextLevel );
        
            this.getLastRound();
        }
        // Writes the PlayerPrefs changes from either branch to storage.
        PlayerPrefs.Save();
    }
}
