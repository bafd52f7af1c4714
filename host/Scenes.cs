// The example host does Unity's part: these builders make the four scenes in code (objects, tags,
// components, the inspector fields the scripts read and the button wiring), and the prefabs.
using System;
using System.Reflection;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Holds the prefabs made once in Register, so that the scene builders handed to
    /// Engine.AddScene can give the same prefab objects to the scripts' inspector fields.
    /// </summary>
    public class Scenes
    {
        private GameObject cardPrefab;
        private GameObject queueCardPrefab;
        private GameObject inventoryPrefab;
        private GameObject itemPrefab;
        private GameObject audioPrefab;

        /// <summary>
        /// Makes the prefabs and registers the scenes in build order: title 0, overworld 1, combat 2,
        /// winner 3.
        /// </summary>
        public void Register()
        {
            // Board cards get a 1.2 by 1.6 BoxCollider as well as the Card script. The queue-card
            // prefab below gets no collider, so only board cards carry one.
            cardPrefab = Engine.Prefab("Card");
            cardPrefab.AddComponent<SpriteRenderer>();
            cardPrefab.AddComponent<BoxCollider>().size = new Vector3(1.2f, 1.6f, 1f);
            cardPrefab.AddComponent<Card>();

            queueCardPrefab = Engine.Prefab("QueueCard");
            queueCardPrefab.AddComponent<SpriteRenderer>();
            queueCardPrefab.AddComponent<Card>();

            // The item prefab must exist before the inventory prefab, because the Inventory
            // component stores a reference to it. Session.Find looks for the "Item" tag under a
            // slot.
            itemPrefab = Engine.Prefab("Item");
            itemPrefab.tag = "Item";
            itemPrefab.AddComponent<ItemBehavior>();
            itemPrefab.AddComponent<UI2DSprite>();
            itemPrefab.AddComponent<BoxCollider>();
            itemPrefab.AddComponent<DragAndDroppable>();
            itemPrefab.AddComponent<ItemSnapToOrigin>();

            inventoryPrefab = Engine.Prefab("Inventory");
            inventoryPrefab.tag = "Inventory";
            inventoryPrefab.AddComponent<Inventory>().itemPrefab = itemPrefab;

            // The audio controller carries DontDestroy and its tag but is placed in no scene here.
            // It is handed to SpawnAudio on the title screen.
            audioPrefab = Engine.Prefab("AudioController");
            audioPrefab.tag = "AudioController";
            audioPrefab.AddComponent<AudioController>();
            audioPrefab.AddComponent<DontDestroy>();

            // Keep the first name as "title": Session's constructor loads that scene by this name.
            Engine.AddScene("title", BuildTitle);
            Engine.AddScene("overworld", BuildOverworld);
            Engine.AddScene("combat", BuildCombat);
            Engine.AddScene("winner", BuildWinner);
        }

        /// <summary>
        /// Creates a named object and tags it only when a tag is given. It then parents it and sets
        /// its local position with z at 0. With no parent, the local position is the world
        /// position.
        /// </summary>
        private static GameObject Make(string name, string tag = null, Transform parent = null, float x = 0f, float y = 0f)
        {
            var go = new GameObject(name);
            if (tag != null)
            {
                go.tag = tag;
            }
            // The parent is set before localPosition, so x and y are relative to it. A shop slot
            // at x -3 under ShopPanel sits 3 units left of the panel.
            go.transform.parent = parent;
            go.transform.localPosition = new Vector3(x, y, 0f);
            return go;
        }

        /// <summary>
        /// The text is empty by default. Session.Show prints only labels with text, so these labels
        /// stay out of the screen until a script fills them.
        /// </summary>
        private static UILabel Label(string name, string text = "", Transform parent = null, float x = 0f, float y = 0f)
        {
            var label = Make(name, null, parent, x, y).AddComponent<UILabel>();
            label.text = text;
            return label;
        }

        /// <summary>
        /// The callback goes on onClick only when one is given. Buttons built with null get their
        /// click from another script, as the Google Play buttons do. Passing active false builds
        /// the button hidden.
        /// </summary>
        private static GameObject Button(string name, EventDelegate.Callback onClick, Transform parent = null, bool active = true)
        {
            GameObject go = Make(name, null, parent);
            var button = go.AddComponent<UIButton>();
            if (onClick != null)
            {
                EventDelegate.Add(button.onClick, onClick);
            }
            // Activation comes last, after the UIButton and its callback are attached.
            go.SetActive(active);
            return go;
        }

        /// <summary>
        /// Every scene gets a camera, the device-button handler and its quit dialog. Only combat,
        /// via shake, also gets Screenshake on the camera.
        /// </summary>
        private static void CommonObjects(bool shake = false)
        {
            // The MainCamera tag is what lets Camera.main find this camera. Session.ScreenPoint
            // refuses taps, clicks and drags in a scene without it.
            GameObject cam = Make("Main Camera", "MainCamera");
            cam.AddComponent<Camera>();
            cam.AddComponent<PixelPerfectCam>();
            if (shake)
            {
                cam.AddComponent<Screenshake>();
            }
            var device = Make("DeviceButtons").AddComponent<DeviceButtons>();
            // The dialog's label and buttons are built while the dialog is active, and then the
            // parent is deactivated. Its children are then inactive in the hierarchy, so
            // TabPanel.Shows and Session.Find skip them until DeviceButtons, which holds the
            // dialog, turns it on.
            GameObject areYouSure = Make("AreYouSure");
            Label("AreYouSureText", "Are you sure you want to quit?", areYouSure.transform);
            Button("YesButton", device.Yes, areYouSure.transform);
            Button("NoButton", device.No, areYouSure.transform);
            areYouSure.SetActive(false);
            device.areYouSureMsg = areYouSure;
        }

        /// <summary>
        /// Builds the title screen: the sign-in object, a start button, sound and music toggles,
        /// analytics, and one button per settings method.
        /// </summary>
        private void BuildTitle()
        {
            CommonObjects();
            var sns = Make("SNSGooglePlay", "SNSGooglePlay").AddComponent<SNSGooglePlay>();
            // The achievement and leaderboard id arrays are every name of the SNSAchievement and
            // SNSLeaderboard enums, in declaration order.
            sns.achievements_android = Enum.GetNames(typeof(SNSAchievement));
            sns.leaderboards_android = Enum.GetNames(typeof(SNSLeaderboard));
            // The UIButton and TitleScreen share one object, and clicking calls TitleScreenStart.
            // The button starts inactive, and the only reference kept to it is
            // SNSGooglePlay.startButton.
            GameObject start = Make("StartButton");
            EventDelegate.Add(start.AddComponent<UIButton>().onClick, start.AddComponent<TitleScreen>().TitleScreenStart);
            start.SetActive(false);
            sns.startButton = start;

            // SpawnAudio gets the audio prefab and two labels that sit at the origin with no
            // parent.
            var audio = Make("SpawnAudio").AddComponent<SpawnAudio>();
            audio.audioController = audioPrefab;
            audio.muteSoundLabel = Label("SoundLabel");
            audio.muteMusicLabel = Label("MusicLabel");
            Button("SoundButton", audio.ToggleSound);
            Button("MusicButton", audio.ToggleMusic);

            // Analytics carries DontDestroy, like the audio prefab.
            GameObject analytics = Make("Analytics");
            analytics.AddComponent<Analytics>();
            analytics.AddComponent<DontDestroy>();

            var settings = Make("Credits").AddComponent<SettingsController>();
            // One button is made for each public instance method declared on SettingsController,
            // named after the method and bound to this instance. Every such method must take no
            // arguments and return void, or Delegate.CreateDelegate throws while the scene is
            // being built.
            foreach (MethodInfo method in typeof(SettingsController).GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                Button(method.Name, (EventDelegate.Callback)Delegate.CreateDelegate(typeof(EventDelegate.Callback), settings, method));
            }
        }

        /// <summary>
        /// Builds the overworld: controllers, labels, the equipment and backpack slots, the shop,
        /// two tabs, the dungeon button, Google Play buttons, mute toggles and reset.
        /// </summary>
        private void BuildOverworld()
        {
            CommonObjects();
            // The overworld, inventory and store controllers share one object tagged
            // OverworldController.
            GameObject controllerObject = Make("OverworldController", "OverworldController");
            var overworld = controllerObject.AddComponent<OverworldController>();
            var inventoryController = controllerObject.AddComponent<InventoryController>();
            var store = controllerObject.AddComponent<StoreController>();
            overworld.inventory = inventoryPrefab;
            overworld.honorLevelLabel = Label("HonorLevel", "", null, 0f, 4.5f);
            Make("Dialogue1", "Dialogue1").AddComponent<UILabel>().text = "Welcome! Equip items, visit the shop, then enter the dungeon.";
            // The quest description carries both a label and a UI2DSprite, and sits at y 3.5.
            GameObject quest = Make("QuestDescription", null, null, 0f, 3.5f);
            quest.AddComponent<UILabel>().text = "Quest: clear the dungeon.";
            quest.AddComponent<UI2DSprite>();
            overworld.questDescription = quest;
            Make("SELECTED", "SELECTED").AddComponent<UI2DSprite>();

            // The refresh component added here is the one Tab switches on and off. Tab also puts
            // the TabPanel on this same object.
            GameObject inventoryPanel = Make("InventoryPanel");
            var refreshInventory = inventoryPanel.AddComponent<EnabledSetInventory>();
            string[] equipment = { "JewelrySlot", "ArmorSlot", "WeaponSlot", "ShieldSlot" };
            // The equipment slots are all at position 0 and y 2. For i from 0 to 3, x is -3, -1, 1
            // and 3.
            for (int i = 0; i < equipment.Length; i++)
            {
                Slot(equipment[i], 0, inventoryPanel.transform, -3f + 2f * i, 2f);
            }
            inventoryController.bonusLine1 = Label("Bonus1", "", inventoryPanel.transform);
            inventoryController.bonusLine2 = Label("Bonus2", "", inventoryPanel.transform);
            inventoryController.bonusLine3 = Label("Bonus3", "", inventoryPanel.transform);
            inventoryController.bonusLine4 = Label("Bonus4", "", inventoryPanel.transform);
            inventoryController.descLine1 = Label("InvDesc1", "", inventoryPanel.transform);
            inventoryController.descLine2 = Label("InvDesc2", "", inventoryPanel.transform);
            // The twelve backpack slots have no parent, so they stay shown whichever tab is on.
            // Their positions run from 1 to 12. The integer division lays them out in rows of
            // four: n 5 gives x -3 and y -2, and n 12 gives x 3 and y -3.
            for (int n = 1; n <= 12; n++)
            {
                Slot("INV" + n, n, null, -3f + 2f * ((n - 1) % 4), -1f - (n - 1) / 4);
            }

            // The shop slots are position 0 at y 1, with x -3, -1, 1 and 3. They sit under
            // ShopPanel, so the shop tab hides them.
            GameObject shopPanel = Make("ShopPanel");
            var refreshShop = shopPanel.AddComponent<EnabledSetShopItems>();
            for (int n = 1; n <= 4; n++)
            {
                Slot("SHOP" + n, 0, shopPanel.transform, -3f + 2f * (n - 1), 1f);
            }
            store.descLine1 = Label("ShopDesc1", "", shopPanel.transform);
            store.descLine2 = Label("ShopDesc2", "", shopPanel.transform);
            store.costLine = Label("Cost", "", shopPanel.transform);
            store.goldLine = Label("Gold", "", shopPanel.transform);
            // The buy, sell and add-gold buttons are children of ShopPanel, so they are hidden and
            // unclickable while the inventory tab is on.
            Button("BuyButton", store.AttemptPurchase, shopPanel.transform);
            Button("SellButton", store.AttemptSell, shopPanel.transform);
            Button("AddGoldButton", store.AddGold, shopPanel.transform);

            // Both panels must be built first, because Tab adds its TabPanel to each refresh
            // component's object. The inventory tab starts on and the shop tab off.
            Tab("InventoryTab", true, refreshInventory, inventoryController.ResetDescriptionAndSelectedItem);
            Tab("ShopTab", false, refreshShop, store.ResetDescriptionAndSelectedItem);

            // The Dungeon object carries the LoadLevel script, and the button calls its
            // LoadDungeonScene.
            Button("DungeonButton", Make("Dungeon").AddComponent<LoadLevel>().LoadDungeonScene);

            // The achievement and leaderboard buttons start inactive with no click callback.
            // SetActiveByPlatform on the GooglePlayButton holds both of them, and
            // SetOnClickToGooglePlay supplies the click.
            GameObject cheevo = Button("AchievementsButton", null, null, false);
            cheevo.AddComponent<SetOnClickToGooglePlay>();
            GameObject leader = Button("LeaderboardButton", null, null, false);
            leader.AddComponent<SetOnClickToGooglePlay>().leaderboard = true;
            GameObject play = Button("GooglePlayButton", null);
            play.tag = "playButton";
            var platform = play.AddComponent<SetActiveByPlatform>();
            platform.isAndroid = true;
            platform.cheevoButton = cheevo;
            platform.leaderButton = leader;
            play.AddComponent<SetOnClickToGooglePlay>();

            // These reuse the title's SoundLabel and MusicLabel names, but a MuteSoundMusic script
            // drives them here instead of SpawnAudio.
            var mute = Make("Settings").AddComponent<MuteSoundMusic>();
            mute.muteSoundLabel = Label("SoundLabel");
            mute.muteMusicLabel = Label("MusicLabel");
            Button("SoundButton", mute.ToggleSound);
            Button("MusicButton", mute.ToggleMusic);

            Button("ResetButton", Make("Reset").AddComponent<ResetGame>().ResetAndRestart);
        }

        /// <summary>
        /// A slot's name and tag are the same string. position is 0 for equipment and shop slots
        /// and 1 to 12 for backpack slots.
        /// </summary>
        private static void Slot(string tag, int position, Transform parent, float x, float y)
        {
            GameObject slot = Make(tag, tag, parent, x, y);
            slot.AddComponent<UIDragDropContainer>();
            slot.AddComponent<SlotBehavior>().position = position;
        }

        /// <summary>
        /// A tab as NGUI's UIToggledComponents wires it: turning it on or off shows or hides its
        /// panel and turns the panel's refresh component on or off (so it gets OnEnable while the
        /// tab is UIToggle.current). The panel's objects stay active.
        /// </summary>
        private static void Tab(string name, bool on, MonoBehaviour refresh, EventDelegate.Callback resetDescription)
        {
            // Both tabs use group 1, which in NGUI makes them exclusive: turning one on turns the
            // other off.
            var toggle = Make(name).AddComponent<UIToggle>();
            toggle.group = 1;
            toggle.startsActive = on;
            // The TabPanel goes on the refresh component's own object, which is the panel itself.
            var panel = refresh.gameObject.AddComponent<TabPanel>();
            panel.shown = on;
            // The starting shown and enabled states are set here to match startsActive.
            refresh.enabled = on;
            // On every change, including the tab being turned off, the panel and its refresh
            // component follow toggle.value and the description is then reset.
            EventDelegate.Add(toggle.onChange, () =>
            {
                panel.shown = toggle.value;
                refresh.enabled = toggle.value;
                resetDescription();
            });
        }

        /// <summary>
        /// Builds the combat scene. It is the only scene whose camera gets Screenshake.
        /// </summary>
        private void BuildCombat()
        {
            CommonObjects(true);
            // The game, combat, enemy, GUI and touch scripts share one object tagged
            // GameController. The touch handler's dead zone is 20.
            GameObject controllerObject = Make("GameController", "GameController");
            var game = controllerObject.AddComponent<GameController>();
            var combat = controllerObject.AddComponent<CombatController>();
            var enemies = controllerObject.AddComponent<EnemyController>();
            controllerObject.AddComponent<GUIController>();
            controllerObject.AddComponent<TouchHandler>().deadZoneRadius = 20f;
            Make("NonGUIEventHandler").AddComponent<NonGUIEventHandler>();
            // The game starts with 4 cards, and shiftTime is 0.2.
            game.cardPrefab = cardPrefab;
            game.startCardAmt = 4;
            game.shiftTime = 0.2f;

            combat.inventoryPrefab = inventoryPrefab;
            // The queue-card prefab is passed as its Card component rather than as a GameObject.
            combat.actionQueueCardPrefab = queueCardPrefab.GetComponent<Card>();
            combat.playerHP = Label("PlayerHP", "", null, -2f, 4.5f);
            combat.enemyHP = Label("EnemyHP", "", null, 2f, 4.5f);
            combat.turnsLeftLabel = Label("TurnsLeft", "", null, 0f, 5f);
            combat.playerGold = Label("PlayerGold", "", null, -2f, 5f);
            combat.playerAttack = Label("PlayerAttack", "", null, -2f, 4f);
            combat.enemyAttack = Label("EnemyAttack", "", null, 2f, 4f);
            combat.playerFloatingText = Label("PlayerFloatingText");
            combat.enemyFloatingText = Label("EnemyFloatingText");
            // The player and enemy each get a SpriteRenderer and an Animator. Session.Show prints
            // the animator's last trigger next to the sprite.
            GameObject player = Make("Player", null, null, -2f, 3f);
            combat.playerSpriteRenderer = player.AddComponent<SpriteRenderer>();
            combat.playerAnim = player.AddComponent<Animator>();
            GameObject enemy = Make("Enemy", null, null, 2f, 3f);
            combat.enemySpriteRenderer = enemy.AddComponent<SpriteRenderer>();
            combat.enemyAnim = enemy.AddComponent<Animator>();
            combat.healParticles = Make("HealParticles").AddComponent<ParticleSystem>();
            combat.goldParticles = Make("GoldParticles").AddComponent<ParticleSystem>();
            combat.enemyDeathParticles = Make("EnemyDeathParticles").AddComponent<ParticleSystem>();
            combat.enemyDeathParticlesCone = Make("EnemyDeathParticlesCone").AddComponent<ParticleSystem>();

            // The enemy data is the TextAsset resource named "enemies".
            enemies.enemyJsonData = (TextAsset)Resources.Load("enemies", typeof(TextAsset));
            enemies.fancyRoundLabel = Label("RoundCount", "", null, 0f, 5.5f);
            enemies.currentRoundLabel = Label("Round", "", null, 0f, 5.5f);
            enemies.currentDungeonLabel = Label("Dungeon", "", null, 0f, 6f);
            enemies.currentDifficultyLabel = Label("Difficulty", "", null, 0f, 6.5f);

            // The four tile sets are children of Environment, each with only a SpriteRenderer, and
            // DecideBGTiles holds all four.
            GameObject environment = Make("Environment", "Environment");
            var tiles = environment.AddComponent<DecideBGTiles>();
            tiles.tutorialTiles = Tiles("TutorialTiles", environment);
            tiles.caveTiles = Tiles("CaveTiles", environment);
            tiles.cryptTiles = Tiles("CryptTiles", environment);
            tiles.bossTiles = Tiles("BossTiles", environment);

            // The damage number sits at x 2 over the enemy and the heal number at x -2 over the
            // player, matching the Enemy and Player positions.
            FloatingNumber("DamageNumber", 2f);
            FloatingNumber("HealNumber", -2f);
            // The faint tween is reset to its start while from is 0, so its starting state is the
            // transparent one. It stays disabled until a script starts it.
            GameObject fainted = Make("Fainted", "Fainted");
            fainted.AddComponent<UILabel>().text = "You fainted!";
            var faint = fainted.AddComponent<TweenAlpha>();
            faint.from = 0f;
            faint.to = 1f;
            faint.ResetToBeginning();
            faint.enabled = false;
            Make("Dialogue1", "Dialogue1").AddComponent<UILabel>().text = "Swipe to slide the cards, tap a card to queue its action.";

            // The restart button calls the GUIController added above on the controller object.
            Button("RestartButton", controllerObject.GetComponent<GUIController>().RestartGame);
        }

        /// <summary>
        /// Adds a named child under the environment that carries only a SpriteRenderer.
        /// </summary>
        private static GameObject Tiles(string name, GameObject environment)
        {
            GameObject tiles = Make(name, null, environment.transform);
            tiles.AddComponent<SpriteRenderer>();
            return tiles;
        }

        /// <summary>
        /// The label starts at alpha 0, so Session.Show leaves it out until a tween raises it. Both
        /// tweens start disabled. The move tween rises one unit at the same x: DamageNumber goes
        /// from (2, 3.5) to (2, 4.5).
        /// </summary>
        private static void FloatingNumber(string tag, float x)
        {
            GameObject number = Make(tag, tag, null, x, 3.5f);
            number.AddComponent<UILabel>().alpha = 0f;
            var alpha = number.AddComponent<TweenAlpha>();
            alpha.to = 0f;
            alpha.enabled = false;
            var move = number.AddComponent<TweenPosition>();
            move.from = new Vector3(x, 3.5f, 0f);
            move.to = new Vector3(x, 4.5f, 0f);
            move.enabled = false;
        }

        /// <summary>
        /// Builds the win screen, whose continue button calls WinSceneController.LoadOverworld.
        /// </summary>
        private void BuildWinner()
        {
            CommonObjects();
            Label("Winner", "You won! The next quest is harder.");
            Button("ContinueButton", Make("WinScene").AddComponent<WinSceneController>().LoadOverworld);
        }
    }

    /// <summary>
    /// A panel that a tab hides, as NGUI hides a panel's widgets: what lies under a hidden one is
    /// not shown and cannot be clicked, though it stays active.
    /// </summary>
    public class TabPanel : MonoBehaviour
    {
        /// <summary>
        /// This defaults to true, so a panel hides its contents only after a tab sets it false.
        /// </summary>
        public bool shown = true;

        /// <summary>
        /// Returns false when the object is inactive in the hierarchy, or when it or any ancestor
        /// has a TabPanel with shown false. For example, ShopDesc1 under ShopPanel is hidden while
        /// the inventory tab is on, while the parentless INV slots are never hidden by a tab.
        /// </summary>
        public static bool Shows(GameObject go)
        {
            if (!go.activeInHierarchy)
            {
                return false;
            }
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                TabPanel panel = t.GetComponent<TabPanel>();
                if (panel != null && !panel.shown)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
