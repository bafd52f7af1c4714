/*
 * Runs a turn-based fight between the player and a sequence of enemies. Each played card goes into
 * the player's ActionQueue, and EndTurn counts turnsUntilQueue down; when it reaches zero, the
 * player's queued actions play out and then the enemy's, with tweens, particles and labels updated
 * along the way. Reset prepares the counters, the player, the first enemy and both queues, and
 * UpdateActionQueueGUI keeps the card holders matched slot by slot to the queues. The enemy and
 * player death coroutines bank combat gold into the Inventory, post leaderboard, achievement and
 * analytics calls, and may load another scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SampleClassLibrary;
using Prime31;
using Prime31.GoKitLite;
using GoKitLiteEasing;

public class CombatController : MonoBehaviour
{
	/// <summary>
	/// Awake overwrites this from the COMBAT_DIFFICULTY PlayerPrefs key. The value scales enemy
	/// potion heals and is reported in every analytics summary.
	/// </summary>
	public int difficulty = 1;
	public GameObject inventoryPrefab;
	public UILabel playerHP;
	public UILabel enemyHP;
	public UILabel turnsLeftLabel;
	public UILabel playerFloatingText;
	public UILabel enemyFloatingText;
	public UILabel playerGold;
	public UILabel playerAttack;
	public UILabel enemyAttack;
	public SpriteRenderer playerSpriteRenderer;
	public SpriteRenderer enemySpriteRenderer;
	public ParticleSystem healParticles;
	public ParticleSystem goldParticles;
	public ParticleSystem enemyDeathParticles;
	public ParticleSystem enemyDeathParticlesCone;
	public Animator playerAnim;
	public Animator enemyAnim;
	/// <summary>
	/// Looked up lazily the first time ScreenShake runs.
	/// </summary>
	private Screenshake mainCamera;
	private Screenshake uiCamera;
	/// <summary>
	/// Captured in Awake before any tween moves the sprites. Attack tweens return each sprite to
	/// this point, and the enemy spawn tween slides in from 3 units to its right.
	/// </summary>
	private Vector3 playerStartPosition = Vector3.zero;
	private Vector3 enemyStartPosition = Vector3.zero;
	/// <summary>
	/// This field and the three after it are filled lazily by PlayDamageNumber from the object
	/// tagged DamageNumber. They stay null until a number is first shown.
	/// </summary>
	private GameObject damageNumber;
	private UILabel damageLabel;
	private TweenAlpha damageAlpha;
	private TweenPosition damagePosition;
	/// <summary>
	/// Filled lazily by PlayHealNumber from the object tagged HealNumber. The heal, gold and loot
	/// popups all share this one label.
	/// </summary>
	private GameObject healNumber;
	private UILabel healLabel;
	private TweenAlpha healAlpha;
	private TweenPosition healPosition;
	public Card actionQueueCardPrefab;
	/// <summary>
	/// Holds one holder per queue slot, built by ResetActionQueueGUI. Index i always mirrors
	/// actions[i] of the matching ActionQueue.
	/// </summary>
	private Card[] playerQueueCards;
	private Card[] enemyQueueCards;
	private SNSPlayer player;
	/// <summary>
	/// Holds the most recent damage, heal or gold amount. Attack tween completion handlers read it
	/// to show the popup after the hit lands, so it must be set before those tweens finish.
	/// ResetDamageNumber puts it back to -1.
	/// </summary>
	private int lastCardValue = -1;
	/// <summary>
	/// turnsUntilQueue counts player turns down to the next queue resolution and restarts at
	/// player.speed. turnsSinceEnemyDeath counts rest turns after a kill and is compared with
	/// player.restingSpeed. turnsSinceEnemySpawn feeds the one-shot achievement check.
	/// </summary>
	private int turns;
	private int turnsSinceEnemyDeath;
	private int turnsSinceEnemySpawn;
	private int turnsUntilQueue;
	/// <summary>
	/// These durations also serve as coroutine wait lengths, so each wait lasts at least as long as
	/// its animation.
	/// </summary>
	private const float attackStartTweenTime = 0.2f;
	private const float attackEndTweenTime = 0.2f;
	private const float healTweenTime = 0.5f;
	private const float collectGoldTweenTime = 0.5f;
	/// <summary>
	/// The resting scale of queue holders. Shrink tweens restore it on completion so the holder can
	/// be reused.
	/// </summary>
	private const float actionCardScale = 0.5f;
	private EnemyController enemyController;
	private ActionQueue playerActionQueue = new ActionQueue();
	private ActionQueue enemyActionQueue = new ActionQueue();
	private Inventory inventory;

	/// <summary>
	/// Set true while EndTurn resolves a turn. It is cleared only if the player is still alive at
	/// the end of that turn.
	/// </summary>
	public bool isBusy { get; private set; }

	public CombatController()
	{
	}

	/// <summary>
	/// Runs before Start, so the enemyController, inventory and start positions are ready when
	/// Start calls Reset.
	/// </summary>
	private void Awake()
	{
		// Creates the persistent inventory only when none exists yet, so the tag lookup below can
		// find it.
		if (GameObject.FindGameObjectWithTag("Inventory") == null) {
			Instantiate(inventoryPrefab);
		}
		
		// On first run the default of 1 is written back, so later runs read a stored value.
		if (PlayerPrefs.HasKey("COMBAT_DIFFICULTY")) {
			difficulty = PlayerPrefs.GetInt("COMBAT_DIFFICULTY");
		} else {
			difficulty = 1;
			PlayerPrefs.SetInt("COMBAT_DIFFICULTY", 1);
		}
		enemyController = GetComponent<EnemyController>();
		if (inventory == null) {
			// If no object carries the Inventory tag, the lookup throws and is caught here.
			// inventory then stays null, and later gold code checks for that.
			try {
				inventory = GameObject.FindGameObjectWithTag("Inventory").GetComponent<Inventory>();
			} catch {
				Debug.LogWarning("Tried to find Inventory and could not.");
			}
		}
		if (playerSpriteRenderer != null) {
			playerStartPosition = playerSpriteRenderer.transform.position;
		}
		if (enemySpriteRenderer != null) {
			enemyStartPosition = enemySpriteRenderer.transform.position;
		}
	}

	// Use this for initialization
	private void Start()
	{
		// Reset must run first so that player exists before the analytics calls below read it.
		Reset();
		
		// Only the presence of the key matters. On first run an empty string is stored and the
		// Dialogue1 object is left active.
		if (PlayerPrefs.HasKey("COMBAT_TUTORIAL")) {
			GameObject.FindGameObjectWithTag("Dialogue1").SetActive(false);
		} else {
			PlayerPrefs.SetString("COMBAT_TUTORIAL", string.Empty);
			PlayerPrefs.Save();
		}
		
		// Any exception, for example from a null inventory, abandons the remaining events and logs
		// one warning.
		try {
			SendAnalyticsEvent("Combat Stats", "Combat Begin", "Difficulty", difficulty);
			SendAnalyticsEvent("Combat Stats", "Combat Begin", "Player Base Damage", player.ComputeDamage(1, 1));
			SendAnalyticsEvent("Combat Stats", "Combat Begin", "Player Max Health", player.maxHealth);
			SendAnalyticsEvent("Combat Stats", "Combat Begin", "Player Gold", inventory.GetGold());
			SendAnalyticsEvent("Combat Summary", "Combat Begin Summary", difficulty + "|" + player.ComputeDamage(1, 1) + "|" + player.maxHealth + "|" + inventory.GetGold());
			
		} catch {
			Debug.LogWarning("Failed sending analytics");
		}
	}

	// Update is called once per frame
	private void Update()
	{
		
	}

	/// <summary>
	/// Order matters here. The enemy side is reset and spawned before the player queue is
	/// initialised, and the player object is created once and reused on later resets.
	/// </summary>
	public void Reset()
	{
		turns = 0;
		turnsSinceEnemyDeath = 0;
		turnsSinceEnemySpawn = 0;
		isBusy = false;
		enemyController.Reset();
		SpawnNextEnemy();
		if (player == null) {
			player = new SNSPlayer();
			if (playerSpriteRenderer != null) {
				player.rend = playerSpriteRenderer;
				player.sprite = player.rend.sprite;
			}
		}
		
		PlayAnimationPlayerSpawn();
		player.inventory = inventory;
		player.Reset();
		turnsUntilQueue = player.speed;
		// Init receives CardType.BaseDamage, the player's base action damage and a length of
		// player.speed + 1. ResetActionQueueGUI must follow it so the holder arrays match
		// totalActions; otherwise UpdateActionQueueGUI logs a size mismatch and returns.
		playerActionQueue.Init(CardType.BaseDamage, player.baseActionDamageValue, player.speed + 1);
		ResetActionQueueGUI();
		UpdateTextGUI();
		UpdateActionQueueGUI();
	}
	
	/// <summary>
	/// Does nothing when Analytics.Instance is null or when running in the editor. eventValue
	/// defaults to -1 when no value is given.
	/// </summary>
	public void SendAnalyticsEvent(string eventCategory, string eventAction, string eventLabel = null, int eventValue = -1)
	{
		if (Analytics.Instance == null)
			return;
		
		if (!Application.isEditor) {
			Analytics.gua.sendEventHit(eventCategory, eventAction, eventLabel, eventValue);
		}
	}

	public void PlayDamageNumber(int damage)
	{
		// If nothing is tagged DamageNumber, the popup is skipped silently and the lookup is tried
		// again on the next call.
		if (damageNumber == null) {
			damageNumber = GameObject.FindGameObjectWithTag("DamageNumber");
			if (damageNumber == null) {
				return;
			}
		}
		
		if (damageLabel == null) {
			damageLabel = damageNumber.GetComponent<UILabel>();
		}
		
		if (damageAlpha == null) {
			damageAlpha = damageNumber.GetComponent<TweenAlpha>();
		}
		
		if (damagePosition == null) {
			damagePosition = damageNumber.GetComponent<TweenPosition>();
		}
		
		damageLabel.text = damage.ToString();
		// Resetting each tween to its beginning first lets a popup restart even while the previous
		// one is still fading.
		damageAlpha.ResetToBeginning();
		damageAlpha.PlayForward();
		damagePosition.ResetToBeginning();
		damagePosition.PlayForward();
	}

	public void PlayHealNumber(int val)
	{
		PlayHealNumber(val.ToString());
	}

	/// <summary>
	/// The text may carry a bracketed colour code closed by [-]. For example, "[F9D04F]25[-]" is
	/// used for gold.
	/// </summary>
	public void PlayHealNumber(string heal)
	{
		if (healNumber == null) {
			healNumber = GameObject.FindGameObjectWithTag("HealNumber");
			if (healNumber == null) {
				return;
			}
		}
		
		if (healLabel == null ) {
			healLabel = healNumber.GetComponent<UILabel>();
		}
		
		if (healAlpha == null) {
			healAlpha = healNumber.GetComponent<TweenAlpha>();
		}
		
		if (healPosition == null) {
			healPosition = healNumber.GetComponent<TweenPosition>();
		}
		
		healLabel.text = heal;
		healAlpha.ResetToBeginning();
		healAlpha.PlayForward();
		healPosition.ResetToBeginning();
		healPosition.PlayForward();
	}

	public void ResetDamageNumber()
	{
		lastCardValue = -1;
	}

	/// <summary>
	/// The spawn trigger name is built from the slug, so a slug of "dragon" fires "spawn_dragon".
	/// The sprite then slides in over 0.2 s from 3 units right of enemyStartPosition.
	/// </summary>
	public void PlayAnimationEnemySpawn(Enemy enemy)
	{
		enemyAnim.SetBool("Dead", false);
		enemyAnim.SetTrigger("spawn_" + enemy.slug);
		var enemyTrans = enemySpriteRenderer.transform;
		GoKitLite.instance.positionFrom(enemyTrans, 0.2f, enemyStartPosition + 3 * Vector3.right, 0f, Quadratic.EaseInOut);
	}

	public void PlayAnimationEnemyDeath()
	{
		AudioController.Play("Death_03");
		enemyAnim.SetBool("Dead", true);
	}

	/// <summary>
	/// EnqueueAction must already have filled queuePosition. The holder there takes that action's
	/// sprite, then tweens from scale 1 at the played card's position to its own resting scale and
	/// place.
	/// </summary>
	public void PlayAnimationMoveCardToPlayerQueue(Card originalCard, int queuePosition)
	{
		//animate the card from its original spot towards the action queue spot
		float time = attackStartTweenTime;
		var action = playerActionQueue.actions[queuePosition];
		var card = playerQueueCards[queuePosition];
		playerQueueCards[queuePosition].SetCard(action.type, action.value, Deck.Instance.GetSprite(action.type, action.value));
		GoKitLite.instance.scaleFrom(card.transform, time, 1f * Vector3.one, 0f, Quadratic.EaseInOut);
		GoKitLite.instance.positionFrom(card.transform, time, originalCard.transform.position, 0f, Quadratic.EaseInOut);
	}

	/// <summary>
	/// Shows the action already stored at queuePosition on its holder and slides the holder in from
	/// an offset of 2 units along x.
	/// </summary>
	public void PlayAnimationAddCardToEnemyQueue(int queuePosition)
	{
		float time = attackStartTweenTime;
		var action = enemyActionQueue.actions[queuePosition];
		var card = enemyQueueCards[queuePosition];
		enemyQueueCards[queuePosition].SetCard(action.type, action.value, Deck.Instance.GetSprite(action.type, action.value));
		GoKitLite.instance.positionFrom(card.transform, time, 2f * Vector3.right, 0f, Quadratic.EaseInOut, true);
	}

	private void PlayAnimationPlayerSpawn()
	{
		playerAnim.SetTrigger("Spawn");
	}

	private void PlayAnimationPlayerDeath()
	{
		AudioController.Play("Death_01");
		playerAnim.SetTrigger("Dead");
		enemyAnim.SetTrigger("Celebrate");
	}

	/// <summary>
	/// Chains two tweens: a 0.5-unit lunge toward the enemy, then a return to playerStartPosition
	/// after a 0.5 s delay. The hit effects run at the end of the lunge.
	/// </summary>
	private void PlayAnimationPlayerAttack()
	{
		//apply relative move tween to the move towards enemy. when that is done, it needs to apply move tween towards original spot.
		try {
			if (enemyController.isEnemyAlive) {
				playerAnim.SetTrigger("Attack");
				// Raised so the attacker draws above the enemy during the lunge; the return
				// tween's handler sets it back to 0.
				playerSpriteRenderer.sortingOrder = 10;
				var playerTrans = playerSpriteRenderer.transform;
				GoKitLite.instance.positionTo(playerTrans, attackStartTweenTime, playerTrans.position
					+ Vector3.right * 0.5f, 0f, Back.EaseInOut)
					.setCompletionHandler(trans => {
					AudioController.Play("Attack_07");
					enemyAnim.SetTrigger("Hurt");
					ScreenShake();
					UpdateTextGUI();
					PlayDamageNumber(lastCardValue);
					// Started only when the lunge completes, so the death sequence begins after
					// the hit is shown. By then DealDamageToEnemy has already applied the damage.
					StartCoroutine(CheckForEnemyDeath());
				}).next(attackEndTweenTime, playerStartPosition, 0.5f, Quintic.EaseIn).setCompletionHandler(trans => {
					playerSpriteRenderer.sortingOrder = 0;
				});
			}
		} catch {
			Debug.LogError("Error when running PlayAnimationPlayerAttack");
		}
	}

	/// <summary>
	/// Both fields are filled lazily from the Screenshake component on Camera.main, then Shake is
	/// called on each.
	/// </summary>
	private void ScreenShake()
	{
		if (mainCamera == null) {
			mainCamera = Camera.main.GetComponent<Screenshake>();
		}

		if (uiCamera == null) {
			uiCamera = Camera.main.GetComponent<Screenshake>();
		}
		
		mainCamera.Shake();
		uiCamera.Shake();
	}

	/// <summary>
	/// Mirrors the player attack toward the left. No death check happens here;
	/// ProcessEnemyActionQueue checks player health after its wait.
	/// </summary>
	private void PlayAnimationEnemyAttack()
	{
		try {
			enemyAnim.SetTrigger("Attack");
			enemySpriteRenderer.sortingOrder = 10;
			var enemyTrans = enemySpriteRenderer.transform;
			GoKitLite.instance.positionTo(enemyTrans, attackStartTweenTime, enemyTrans.position
				+ Vector3.left * 0.5f, 0f, Back.EaseInOut)
				.setCompletionHandler(trans => {
				AudioController.Play("Hurt_05");
				playerAnim.SetTrigger("Hurt");
				ScreenShake();
				UpdateTextGUI();
				PlayDamageNumber(lastCardValue);
			}).next(attackEndTweenTime, enemyStartPosition, 0.5f, Quintic.EaseIn).setCompletionHandler(trans => {
				enemySpriteRenderer.sortingOrder = 0;
			});
		} catch {
			Debug.LogError("Error when running PlayAnimationEnemyAttack");
		}
	}

	private void PlayAnimationPlayerCollectGold()
	{
		try {
			AudioController.Play("Gold_01");
			goldParticles.Play();
			UpdateTextGUI();
		} catch {
			Debug.LogError("Error when running PlayAnimationPlayerCollectGold");
		}
	}

	private void PlayAnimationPlayerHeal()
	{
		try {
			AudioController.Play("Health_02");
			healParticles.Play();
			UpdateTextGUI();
		} catch {
			Debug.LogError("Error when running PlayAnimationPlayerHeal");
		}
	}

	/// <summary>
	/// Skips all work and logs an error if either holder array is missing or its length differs
	/// from its queue's totalActions.
	/// </summary>
	private void UpdateActionQueueGUI()
	{
		if (playerQueueCards == null || enemyQueueCards == null || 
			playerActionQueue.totalActions != playerQueueCards.Length || enemyActionQueue.totalActions != enemyQueueCards.Length) {
			Debug.LogError("Error: Size(s) of action queues do not match size(s) of action card array");
			return;
		}
		
		for (int i = 0; i < playerActionQueue.totalActions; i++) {
			var action = playerActionQueue.actions[i];
			
			// An empty slot whose holder is still set means the action was just consumed. The
			// holder shrinks to zero, then clears its sprite and returns to actionCardScale.
			if (!action.IsSet()) {
				//check if a tween should be played
				if (playerQueueCards[i].IsSet()) {
					var tempTrans = playerQueueCards[i].transform;
					// For card types not listed, the duration stays 0, so the shrink completes at
					// once.
					float time = 0;
					switch(playerQueueCards[i].Type) {
					case CardType.Attack:
						time = 0.4f;
						break;
					case CardType.Gold:
						time = 0.5f;
						break;
					case CardType.Potion:
						time = 0.5f;
						break;
					}
					GoKitLite.instance.scaleTo(tempTrans, time, Vector3.zero, 0f, Back.EaseInOut)
								.setCompletionHandler(trans => { 
						tempTrans.GetComponent<Card>().UnsetSprite();
						tempTrans.localScale = actionCardScale * Vector3.one; });
				} else {
					playerQueueCards[i].UnsetSprite();
				}
				// Unset is called right away, not in the tween callback. The holder therefore
				// reports unset on the next refresh and is not tweened twice.
				playerQueueCards[i].Unset();
			} else if (action.type != CardType._None) {
				playerQueueCards[i].SetCard(action.type, action.value, Deck.Instance.GetSprite(action.type, action.value));
			}
		}
		
		for (int i = 0; i < enemyActionQueue.totalActions; i++) {
			var action = enemyActionQueue.actions[i];
			
			if (!action.IsSet()) {
				//check if a tween should be played
				if (enemyQueueCards[i].IsSet()) {
					var tempTrans = enemyQueueCards[i].transform;
					float time = 0;
					// Same rule as the player loop, except BaseDamage rather than Gold gets the
					// 0.5 s shrink.
					switch(enemyQueueCards[i].Type) {
					case CardType.Attack:
						time = 0.4f;
						break;
					case CardType.BaseDamage:
						time = 0.5f;
						break;
					case CardType.Potion:
						time = 0.5f;
						break;
					}
					GoKitLite.instance.scaleTo(tempTrans, time, Vector3.zero, 0f, Back.EaseInOut)
								.setCompletionHandler(trans => { 
						tempTrans.GetComponent<Card>().UnsetSprite();
						tempTrans.localScale = actionCardScale * Vector3.one; });
				} else {
					enemyQueueCards[i].UnsetSprite();
				}
				enemyQueueCards[i].Unset();
			} else if (action.type != CardType._None) {
				enemyQueueCards[i].SetCard(action.type, action.value, Deck.Instance.GetSprite(action.type, action.value));
			}
		}
	}
	
	/// <summary>
	/// Animates only when the new text differs. The label shrinks to zero in 0.1 s, swaps its text
	/// on completion and grows back to 1 in another 0.1 s.
	/// </summary>
	private void UpdateTurnsLeftGUI(string turnsLeft)
	{
		if (turnsLeftLabel != null && turnsLeft != turnsLeftLabel.text) {
			GoKitLite.instance.scaleTo(turnsLeftLabel.transform, 0.1f, Vector3.zero, 0f, Bounce.EaseOut)
					.setCompletionHandler(trans => { 
				turnsLeftLabel.text = turnsLeft; }).next(0.1f, Vector3.one, 0f, Bounce.EaseIn);
		}
	}

	private void UpdateTextGUI()
	{
		if (playerHP != null) {
			playerHP.text = player.health.ToString() + "/" + player.maxHealth.ToString();
			// Overheal shows in green, for example 12/10, until EndTurn clamps health.
			if (player.health > player.maxHealth) {
				playerHP.text = "[8BE14B]" + playerHP.text + "[-]";
			}
		}
		if (enemyHP != null) {
			if (enemyController != null && enemyController.isEnemyAlive) {
				enemyHP.text = enemyController.enemyHP.ToString() + "/" + enemyController.enemyMaxHealth.ToString();
			} else {
				enemyHP.text = string.Empty;
			}
		}
		if (playerGold != null) {
			if (inventory != null) {
				// Shows gold earned in this fight plus the banked inventory gold. The death and
				// dungeon-advance paths move player.gold into the inventory.
				playerGold.text = (player.gold + inventory.GetGold()).ToString();
			} else {
				playerGold.text = player.gold.ToString();
			}
		}
		if (playerAttack != null) {
			// Displays the damage a single card of multiplier 1 would deal at the base action
			// value.
			playerAttack.text = player.ComputeDamage(player.baseActionDamageValue, 1).ToString();
		}
		if (enemyAttack != null) {
			if (enemyController.isEnemyAlive) {
				enemyAttack.text = enemyController.enemy.damage.ToString();
			} else {
				enemyAttack.text = string.Empty;
			}
		}
	}

	/// <summary>
	/// Builds holders only when the prefab is set and an array is missing or the wrong length;
	/// otherwise the existing holders are kept.
	/// </summary>
	private void ResetActionQueueGUI()
	{
		//spawn the action queue card holders based on player (or initial) turn queue length
		if (actionQueueCardPrefab != null) {
			
			if (playerQueueCards == null || playerQueueCards.Length != playerActionQueue.totalActions) {
				playerQueueCards = new Card[playerActionQueue.totalActions];
				for (int i = 0; i < playerActionQueue.totalActions; i++) {
					Card newCard = Instantiate(actionQueueCardPrefab, Vector3.zero, Quaternion.identity) as Card;
					if (i == 0) {
						// Player holders run rightward from x = -3.3 in 0.6 steps at y = 5.4, so
						// slot 2 sits at (-2.1, 5.4).
						newCard.transform.position = -3.3f * Vector3.right + 5.4f * Vector3.up + 0.6f * i * Vector3.right;
					} else {
						newCard.transform.position = -3.3f * Vector3.right + 5.4f * Vector3.up + 0.6f * i * Vector3.right;
					}
					newCard.transform.localScale = actionCardScale * Vector3.one;
					playerQueueCards[i] = newCard;
				}
			}
			
			if (enemyQueueCards == null || enemyQueueCards.Length != enemyActionQueue.totalActions) {
				enemyQueueCards = new Card[enemyActionQueue.totalActions];
				for (int i = 0; i < enemyActionQueue.totalActions; i++) {
					Card newCard = Instantiate(actionQueueCardPrefab, Vector3.zero, Quaternion.identity) as Card;
					// Enemy holders run leftward from x = 3.3 at y = 4.9, so slot 2 sits at (2.1,
					// 4.9).
					newCard.transform.position = 3.3f * Vector3.right + 4.9f * Vector3.up - 0.6f * i * Vector3.right;
					newCard.transform.localScale = actionCardScale * Vector3.one;
					enemyQueueCards[i] = newCard;
				}
			}
		}
	}

	public void QueuePlayerAction(Card card)
	{
		int queuePosition;
		playerActionQueue.EnqueueAction(card.Type, card.Value, out queuePosition);
		//if successfully placed in queue, run a move animation to get to the queue position
		if (queuePosition != -1) {
			PlayAnimationMoveCardToPlayerQueue(card, queuePosition);
		}
		
		// The turn ends with didAction true even when the card did not fit in the queue.
		StartCoroutine(EndTurn(true));
	}
	
	public void QueueEnemyAction(CardType type, int val)
	{
		int queuePosition;
		// The returned position is discarded, and no animation is played for enemy actions queued
		// this way.
		enemyActionQueue.EnqueueAction(type, val, out queuePosition);
	}

	/// <summary>
	/// cardValue defaults to 1, which is what the BaseDamage path relies on.
	/// </summary>
	private void PlayerAttackEnemy(int dmg, int cardValue = 1)
	{
		if (enemyController.isEnemyAlive) {
			// The tween is started before the damage is applied, but its completion handler runs
			// later. It therefore sees the new enemy HP and the lastCardValue set below.
			PlayAnimationPlayerAttack();
			int attack = player.ComputeDamage(dmg, cardValue);
			enemyController.DealDamageToEnemy(attack);
			lastCardValue = attack;
			var goog = GameObject.FindGameObjectWithTag("SNSGooglePlay").GetComponent<SNSGooglePlay>();
			// Each individual hit is posted to the HighestDamage leaderboard.
			goog.PostToLeaderboard(SNSLeaderboard.HighestDamage, attack);
		}
	}

	private void EnemyAttackPlayer(int dmg)
	{
		if (enemyController.isEnemyAlive) {
			PlayAnimationEnemyAttack();
			player.TakeDamage(dmg);
			lastCardValue = dmg;
		}
	}

	private void ShowFaintMessage()
	{
		var tweener = GameObject.FindGameObjectWithTag("Fainted").GetComponent<TweenAlpha>();
		tweener.enabled = true;
	}

	/// <summary>
	/// Waits 3 s so the death animation and faint message can play. It then stops this component's
	/// other coroutines and all tweens before banking gold and loading the overworld scene.
	/// </summary>
	private IEnumerator PlayerDeath()
	{
		//player was defeated
		player.Die();
		PlayAnimationPlayerDeath();
		ShowFaintMessage();
		yield return new WaitForSeconds(3);
		StopAllCoroutines();
		GoKitLite.instance.StopAllCoroutines();
		GoKitLite.instance.stopAllTweens(false);
		
		if (inventory != null) {
			inventory.AddGold(player.gold);
			var goog = GameObject.FindGameObjectWithTag("SNSGooglePlay").GetComponent<SNSGooglePlay>();
			goog.PostToLeaderboard(SNSLeaderboard.MostGold, inventory.GetGold());
			// The thresholds are checked independently, so a total of 150000 grants both TenGrand
			// and HundredGrand.
			if (inventory.GetGold() > 9999) {
				goog.DoAchievement(SNSAchievement.TenGrand);
			}
			if (inventory.GetGold() > 99999) {
				goog.DoAchievement(SNSAchievement.HundredGrand);
			}
			if (inventory.GetGold() > 999999) {
				goog.DoAchievement(SNSAchievement.Million);
			}
		}
		
		// Any exception here, for example from a null inventory, skips the remaining events. The
		// level still loads afterwards.
		try {
			SendAnalyticsEvent("Combat Stats", "Player Death", "Difficulty", difficulty);
			SendAnalyticsEvent("Combat Stats", "Player Death", "Round Number", enemyController.getRound());
			SendAnalyticsEvent("Combat Stats", "Player Death", "Player Gold", inventory.GetGold());
			SendAnalyticsEvent("Combat Stats", "Player Death", "Moves Taken", player.movesTaken);
			SendAnalyticsEvent("Combat Stats", "Player Death", "Actions Taken", player.actionsTaken);
			SendAnalyticsEvent("Combat Summary", "Player Death Summary", difficulty + "|" + player.ComputeDamage(1, 1) + "|" + player.maxHealth + "|" + inventory.GetGold() + "|" + enemyController.getRound() + "|" + player.movesTaken + "|" + player.actionsTaken);
		} catch {
			Debug.LogWarning("Failed Sending Analytics");
		}
		
		Application.LoadLevel("overworld");
		yield return null;
	}

	/// <summary>
	/// Example with player.speed 3: the first two calls take turnsUntilQueue from 3 to 2 to 1. The
	/// third takes it to 0, so the player queue runs, then the enemy queue, and the countdown
	/// restarts at 3.
	/// </summary>
	public IEnumerator EndTurn(bool didAction = false)
	{
		UpdateActionQueueGUI();
		isBusy = true;
		turns++;
		turnsSinceEnemySpawn++;
		
		if (enemyController.isEnemyAlive) {
			turnsUntilQueue--;
			
			// Once the countdown reaches zero, the label shows 0 and the player's queue runs, with
			// 0.35 s pauses before and after it.
			if (turnsUntilQueue <= 0) {
				//process player turn queue
				UpdateTurnsLeftGUI("0");
				yield return new WaitForSeconds(0.35f);
				yield return StartCoroutine(ProcessPlayerActionQueue());
				yield return new WaitForSeconds(0.35f);
			}
		}
		
		if (enemyController.isEnemyAlive) {
			// The enemy acts only when the countdown is exactly 0 and the enemy survived the
			// player's queue.
			if (turnsUntilQueue == 0) {
				//process enemy turn 
				yield return StartCoroutine(ProcessEnemyActionQueue());
				UpdateTurnsLeftGUI(player.speed.ToString());
				//start a new enemy turn queue
				AddEnemyActionsToQueue();
				
				turnsSinceEnemyDeath += 1;
			}
		} else {
			//chill out instead do not get a turn
			if (turnsSinceEnemyDeath >= player.restingSpeed) {
				SpawnNextEnemy();
				turnsUntilQueue = player.speed; //reset time until player turn
			} else {
				turnsSinceEnemyDeath += 1;
			}
		}
		
		// When the enemy died during the player's queue, the label shows the full wait: the turns
		// left to rest plus the next countdown.
		if (turnsUntilQueue == 0 && !enemyController.isEnemyAlive) {
			UpdateTurnsLeftGUI((player.speed + player.restingSpeed).ToString());
		} else {
			UpdateTurnsLeftGUI(turnsUntilQueue.ToString());
		}
		
		// QueuePlayerAction passes true. Calls with the default false count as moves instead.
		if (didAction) {
			player.actionsTaken++;
		} else {
			player.movesTaken++;
		}
		
		if (turnsUntilQueue == 0) { //on the off chance we couldnt spawn again because there are no preloaded enemies to pull, keep resting
			// Also performs the normal restart after both queues ran at zero.
			turnsUntilQueue = player.speed;
		}
		
		UpdateTextGUI();
		UpdateActionQueueGUI();
		// After a death, isBusy stays true and health is left unclamped.
		if (player.alive) {
			isBusy = false;
			// Health is clamped only after both queues ran, so a heal can show above maximum for
			// the rest of that turn.
			player.ClampHealth();
			UpdateTextGUI();
			if (enemyController.isEnemyAlive) {
				enemyController.UpdateRoundGUI();
			}
		}
		yield return true;
	}

	/// <summary>
	/// Started from the attack tween's completion handler. It does nothing unless enemyController
	/// reports that the enemy has died.
	/// </summary>
	private IEnumerator CheckForEnemyDeath()
	{
		if (enemyController.CheckForEnemyDeath()) {
			player.GainScore();
			
			if (turnsSinceEnemyDeath == 1 && enemyController.getRound() == 16) { //achievement for killing Dragon in one hit
				var googleplay = GameObject.FindGameObjectWithTag("SNSGooglePlay").GetComponent<SNSGooglePlay>();
				googleplay.DoAchievement(SNSAchievement.GreenDragonOneShot);
			}
			// Restarts the rest counter that EndTurn compares with player.restingSpeed.
			turnsSinceEnemyDeath = 0;
			// The player sprite stays behind the enemy for the whole death sequence and returns to
			// 0 after the final 3 s wait.
			playerSpriteRenderer.sortingOrder = -1;
			
			// Shakes the enemy for 1.8 s. The cone particles follow after 0.3 s and the main burst
			// 1.0 s later.
			GoKitLite.instance.customAction(enemyAnim.transform, 1.8f, GoKitLiteActions.shakePosition(enemyAnim.transform, -0.15f), 0.2f);
			yield return new WaitForSeconds(0.3f);
			if (enemyDeathParticlesCone != null) {
				enemyDeathParticlesCone.Play();
			}
			yield return new WaitForSeconds(1.0f);
			enemySpriteRenderer.sortingOrder = -1;
			if (enemyDeathParticles != null) {
				enemyDeathParticles.Play();
			}
			// Loot is collected with a multiplier of 1 and shown in gold colour through the heal
			// popup.
			player.CollectGold(enemyController.enemy.GetLoot(), 1);
			PlayHealNumber("[F9D04F]" + enemyController.enemy.GetLoot().ToString() + "[-]");
			CheckEnemyKillAchievements(enemyController.enemy);
			yield return new WaitForSeconds(0.05f);
			enemyAnim.SetTrigger("NoSprite");
			enemySpriteRenderer.sortingOrder = 0;
			
			UpdateTextGUI();
			// Passing the last round of the dungeon ends the stage. The dungeon advances, combat
			// gold is banked, and leaderboard and achievement calls follow.
			if (enemyController.getRound() > enemyController.getLastRound(true)) {
				//end combat and move player back to overworld
				bool wonGame;
				enemyController.AdvanceToNextDungeonLevel(out wonGame);
				if (inventory != null) {
					// player.gold is banked in the persistent inventory and starts again from 0. The
					// HUD shows the two added together while the fight is running.
					inventory.AddGold(player.gold);
					player.gold = 0;
					var goog = GameObject.FindGameObjectWithTag("SNSGooglePlay").GetComponent<SNSGooglePlay>();
					goog.PostToLeaderboard(SNSLeaderboard.MostGold, inventory.GetGold());
					if (enemyController.currentDungeon == DungeonLevel.Graveyard) { //achievement for killing green dragon
						goog.DoAchievement(SNSAchievement.GreenDragonKill);
					}
					if (enemyController.currentDungeon == DungeonLevel.BossZone) { //achievement for killing bone dragon
						goog.DoAchievement(SNSAchievement.BoneDragonKill);
					}
					if (inventory.GetGold() > 9999) {
						goog.DoAchievement(SNSAchievement.TenGrand);
					}
					if (inventory.GetGold() > 99999) {
						goog.DoAchievement(SNSAchievement.HundredGrand);
					}
					if (inventory.GetGold() > 999999) {
						goog.DoAchievement(SNSAchievement.Million);
					}
				}
				
				try {
					SendAnalyticsEvent("Combat Stats", "Combat Win", "Difficulty", difficulty);
					SendAnalyticsEvent("Combat Stats", "Combat Win", "Player Gold", inventory.GetGold());
					SendAnalyticsEvent("Combat Stats", "Combat Win", "Player Current Health", player.health);
					SendAnalyticsEvent("Combat Stats", "Combat Win", "Moves Taken", player.movesTaken);
					SendAnalyticsEvent("Combat Stats", "Combat Win", "Actions Taken", player.actionsTaken);
					SendAnalyticsEvent("Combat Summary", "Combat Win Summary", difficulty + "|" + player.ComputeDamage(1, 1) + "|" + player.maxHealth + "|" + inventory.GetGold() + "|" + enemyController.getRound() + "|" + player.movesTaken + "|" + player.actionsTaken + "|" + player.health);
				} catch {
					Debug.LogWarning("Failed sending analytics");
				}

				yield return new WaitForSeconds(1f);
				// A won game stops every tween and loads the winner scene after 1 s. Otherwise
				// only the labels are refreshed and combat continues with the next spawn.
				if (wonGame) {
					GoKitLite.instance.StopAllCoroutines();
					GoKitLite.instance.stopAllTweens(true);
					Application.LoadLevel("winner");
				} else {
					UpdateTextGUI();
				}
			}
			
			yield return new WaitForSeconds(3f);
			playerSpriteRenderer.sortingOrder = 0;
		}
		yield return null;
	}

	/// <summary>
	/// A kill counts as a one-shot when it happens within player.speed + player.restingSpeed turns
	/// of the spawn. With speed 3 and resting 2, any kill by the fifth turn qualifies. Slugs other
	/// than the three listed grant nothing.
	/// </summary>
	private void CheckEnemyKillAchievements(Enemy enemy)
	{
		bool oneShot = false;
		var googleplay = GameObject.FindGameObjectWithTag("SNSGooglePlay").GetComponent<SNSGooglePlay>();
		if (turnsSinceEnemySpawn <= player.speed + player.restingSpeed) {
			oneShot = true;
		}
		switch(enemy.slug) {
		case "dragon":
			googleplay.DoAchievement(SNSAchievement.GreenDragonKill);
			if (oneShot) {
				googleplay.DoAchievement(SNSAchievement.GreenDragonOneShot);
			}
			break;
		case "bonedragon":
			googleplay.DoAchievement(SNSAchievement.BoneDragonKill);
			if (oneShot) {
				googleplay.DoAchievement(SNSAchievement.BoneDragonOneShot);
			}
			break;
		case "lichking":
			googleplay.DoAchievement(SNSAchievement.LichKingKill);
			if (oneShot) {
				googleplay.DoAchievement(SNSAchievement.LichKingOneShot);
			}
			break;
		}
	}

	private IEnumerator ProcessPlayerActionQueue()
	{
		CardType currentActionType = CardType._None;
		int currentActionValue = 0;
		int sanityCheck = 0;
		// The pre-increment allows at most 9 pops per run. On the tenth check sanityCheck becomes
		// 10 and the condition fails.
		while(playerActionQueue.HasActions() && ++sanityCheck < 10) {
			playerActionQueue.PopAction(out currentActionType, out currentActionValue);
			UpdateActionQueueGUI();
			switch(currentActionType) {
			case CardType.Attack:
				// An Attack card is still consumed when the enemy is already dead; it only waits
				// for the tween time.
				if (enemyController.isEnemyAlive) {
					//apply damage based on the action and stats
					PlayerAttackEnemy(Card.CalculateValue(currentActionValue), currentActionValue);
					// Waits 0.2 + 0.2 + 0.9 = 1.3 s, which covers the lunge, the return delay and
					// the return tween.
					yield return new WaitForSeconds(attackStartTweenTime + attackEndTweenTime + 0.9f);
				} else {
					yield return new WaitForSeconds(attackStartTweenTime + attackEndTweenTime);
				}
				break;
			case CardType.Potion:
				//heal the player
				lastCardValue = player.Heal(Card.CalculateValue(currentActionValue), currentActionValue);
				PlayAnimationPlayerHeal();
				PlayHealNumber("[71A719]" + lastCardValue.ToString() + "[-]");
				yield return new WaitForSeconds(healTweenTime + 0.4f);
				break;
			case CardType.Gold:
				//gain some gold
				lastCardValue = player.CollectGold(Card.CalculateValue(currentActionValue), currentActionValue);
				PlayAnimationPlayerCollectGold();
				PlayHealNumber("[F9D04F]" + lastCardValue.ToString() + "[-]");
				yield return new WaitForSeconds(collectGoldTweenTime + 0.4f);
				break;
			case CardType.BaseDamage:
				// The raw value is passed with no CalculateValue step, so the damage multiplier is
				// the default 1.
				PlayerAttackEnemy(currentActionValue);
				yield return new WaitForSeconds(attackStartTweenTime + attackEndTweenTime + 0.9f);
				break;
			default:
				Debug.LogError("ProcessPlayerActionQueue had a problem trying to process an action. Type found was: " + currentActionType);
				break;
			}
		}
		// The loop stops early only when sanityCheck reaches 10.
		if (sanityCheck >= 10) {
			Debug.LogError("sanity check in ProcessPlayerActionQueue went too high");
		}
		
		// Runs after the loop however it ended, leaving the queue empty for the next cycle.
		playerActionQueue.ResetActions();
		yield return true;
	}

	private IEnumerator ProcessEnemyActionQueue()
	{
		CardType currentActionType = CardType._None;
		int currentActionValue = 0;
		int sanityCheck = 0;
		// Also stops as soon as the player's health reaches zero, so no further enemy actions
		// follow a killing blow.
		while(enemyActionQueue.HasActions() && player.health > 0 && ++sanityCheck < 10) {
			enemyActionQueue.PopAction(out currentActionType, out currentActionValue);
			UpdateActionQueueGUI();
			switch(currentActionType) {
			case CardType.Attack:
				//apply enemy damage based on the action and stats
				EnemyAttackPlayer(Card.CalculateValue(currentActionValue) * enemyController.ComputeEnemyDamage());
				float postAttackTime = 1.1f;
				// A killing blow skips the 1.1 s pause, so PlayerDeath starts 0.2 s after the hit.
				if (player.health <= 0) {
					postAttackTime = 0;
				}
				yield return new WaitForSeconds(attackStartTweenTime + postAttackTime);
				if (player.health <= 0) {
					// Runs on its own coroutine; the queue loop stops at the dead player while the
					// death sequence waits.
					StartCoroutine(PlayerDeath());
				}
				break;
			case CardType.Potion:
				//enemy heal
				enemyController.enemy.Heal(Card.CalculateValue(currentActionValue) * difficulty);
				yield return new WaitForSeconds(healTweenTime + 0.4f);
				break;
			case CardType.Gold:
				//enemy gold
				//nothing to do here since enemies are designed to hog gold
				yield return new WaitForSeconds(collectGoldTweenTime + 0.4f);
				break;
			case CardType.BaseDamage:
				EnemyAttackPlayer(currentActionValue);
				yield return new WaitForSeconds(attackStartTweenTime + attackEndTweenTime + 0.9f);
				if (player.health <= 0) {
					StartCoroutine(PlayerDeath());
				}
				break;
			// Confuse and StealGold are popped with no effect and no wait.
			case CardType.Confuse:
				break;
			case CardType.StealGold:
				break;
			default:
				Debug.LogError("ProcessEnemyActionQueue had a problem trying to process an action. Type found was: " + currentActionType);
				break;
			}
		}
		if (sanityCheck >= 10) {
			Debug.LogError("sanity check in ProcessEnemyActionQueue went too high");
		}
		enemyActionQueue.ResetActions();
		yield return true;
	}

	private void SpawnNextEnemy()
	{
		// Restarts the one-shot counter that CheckEnemyKillAchievements reads.
		turnsSinceEnemySpawn = 0;
		//generate/load another enemy
		enemyController.SpawnNextEnemy();
		
		//schedule some actions for enemy based on their type
		enemyActionQueue.Init(CardType.BaseDamage, enemyController.ComputeEnemyDamage(), 3);
		// The enemy's own scripted actions are appended after Init has set up the three-slot queue
		// seeded with its base damage.
		AddEnemyActionsToQueue();
	}

	private void AddEnemyActionsToQueue()
	{
		// Adds each pair in the collection's order, as type and value; a null or empty collection
		// adds nothing.
		if (enemyController.enemy.actions != null && enemyController.enemy.actions.Count > 0) {
			foreach (KeyValuePair<CardType, int> pair in enemyController.enemy.actions) {
				QueueEnemyAction(pair.Key, pair.Value);
			}
		}
	}
}
