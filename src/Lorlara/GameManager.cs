/*
 * Holds the player's coins, buttons, xp and four wool stocks, and keeps them in step with the UI
 * and with GamePersistence. Awake either restores a valid save or starts a new one. On restore it
 * replays time spent away: it drops expired boosts, ages timers by the gap since the saved date
 * and hands the saved designs and queue to TimeSimulation. Start then pushes the values to the UI
 * and runs that simulation. A wool-paid production queue of ActiveDesign items feeds the Spin
 * station, and SaveGame writes state back after most currency changes and on losing focus. The
 * class also places tap prompts on scene or UI objects, and sells tap-power tiers with a coroutine
 * that tells the player when the next tier can be bought.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lorlara.UI;
using UnityEngine.SceneManagement;

namespace Lorlara
{
    /// <summary>
    /// Awake assigns the static instance with no check for an existing one, so the last GameManager
    /// to wake is the one other classes reach through Instance.
    /// </summary>
    public class GameManager : MonoBehaviour
    {

        [SerializeField] private GameSettings settings;
        [SerializeField] private DecorationManager decorations;

        /// <summary>
        /// These defaults matter only until Awake: a loaded save or StartNewGame overwrites every
        /// stock and xp.
        /// </summary>
        private int coins = 100;
        private int buttons = 50;
        private int wool = 0;
        private int fineWool = 0;
        private int superFineWool = 0;
        private int silk = 0;
        private int xp;
        private bool paused;
        [SerializeField] private UserInterface userInterface;
        [SerializeField] private SheepManager sheepManager;
        [SerializeField] private Boosts boosts;
        [SerializeField] private Designer designer;
        [SerializeField] private CharacterTab characters;
        [SerializeField] public CameraMovement cameraMovement;
        [SerializeField] private Options options;
        [SerializeField] private GameObject rewardPopup;
        [SerializeField] private GameObject tapPrompt;
        [SerializeField] private GameObject tapPromptUi;
        [SerializeField] private GameObject progressBar;
        [SerializeField] private TimeSimulation timeSimulation;

        [SerializeField] private GameObject speechBubble;
        [SerializeField] private Sprite finishedJobHudIcon;
        [SerializeField] private Sprite cantContinueHudIcon;
        [SerializeField] private Sprite researchHudIcon;
        [SerializeField] private Sprite lockedIcon;

        [SerializeField] private Sprite spinHudIcon;
        [SerializeField] private Sprite dyeHudIcon;
        [SerializeField] private Sprite knitHudIcon;
        [SerializeField] private Sprite sellHudIcon;
        [SerializeField] private Sprite genericWorkHudIocn;
        [SerializeField] private Button sellShareButton;
        [SerializeField] private Items designLevelingQuality;
        [SerializeField] private AdCanvas adCanvas;

        [SerializeField] private PacksHolder packsHolder;

        [SerializeField] private Orders orders;

        [SerializeField] public Sprite sackOfWall;
        [SerializeField] public Sprite boxOfClothes;
        [SerializeField] public Sprite clothesToDye;

        [SerializeField] private DailyRewardDisplay dailyRewardDisplay;
        [SerializeField] private MobileNotifcations notifications;
        [SerializeField] private Sprite woolIcon;
        [SerializeField] private Sprite fineWoolIcon;
        [SerializeField] private Sprite superFineWoolIcon;
        [SerializeField] private Sprite silkIcon;

        /// <summary>
        /// Reads and writes straight through to the save object, so it only works once Awake has
        /// created persistence.
        /// </summary>
        private bool x2Coins { get => persistence.Save.x2Coins; set => persistence.Save.x2Coins = value; }

        /// <summary>
        /// Stays false until the end of Start, so SaveGame calls made while Awake and Start are
        /// still setting things up write nothing.
        /// </summary>
        private bool allowingSave;

        [SerializeField] private Color blueColor;

        //TAP POWERS
        private bool tapBoostEnabled;
        private int tapBoostLevel;

        [HideInInspector]
        private int tapBoost = 1;

        //SAVE DATA
        private GamePersistence persistence;

        public GameSettings Settings { get => settings; }
        public int Xp { get => xp; }
        public int Coins { get => coins; }
        public int Buttons { get => buttons; }
        public int Wool { get => wool; }
        public int FineWool { get => fineWool; }
        public int SuperFineWool { get => superFineWool; }
        public int Silk { get => silk; }
        public bool Paused { get => paused; set => paused = value; }
        public bool X2Coins => persistence.Save.x2Coins;
        public List<int> PurchasedPacks { get => persistence.Save.purchasedPacks; set => persistence.Save.purchasedPacks = value; }
        public Boosts Boosts => boosts;
        public GameObject ProgressBar => progressBar;
        public GameObject SpeechBubble => speechBubble;

        public Sprite FinishedJobHudIcon => finishedJobHudIcon;

        public Sprite CantContinueHudIcon => cantContinueHudIcon;

        /// <summary>
        /// Seconds added up by Update while the scene runs. Boost end points are stored against
        /// this clock, so they measure played time, not wall-clock time.
        /// </summary>
        public float TotalTimePlayed { get => persistence.Save.totalGameTime; }

        public Sprite LockedIcon => lockedIcon;

        public Color BlueColor => blueColor;

        public GamePersistence Persistence => persistence;

        [SerializeField] private PlayerProgression playerProgression;

        [SerializeField] private TapPower tapPowerData;
        /// <summary>
        /// Set in Awake and returned by Instance; every caller of GameManager.Instance reaches this
        /// object through it.
        /// </summary>
        private static GameManager instance;
        /// <summary>
        /// The two conditions and the coroutine handle are rebuilt together by
        /// RefreshNotificationLoop. The stored handle lets that method stop the previous loop
        /// before it starts a new one.
        /// </summary>
        private WaitUntil tapPowerWait;
        private WaitUntil tapPowerStopWait;
        private Coroutine tapPowerNoteLoop;

        /// <summary>
        /// Wool caps, hidden in the inspector and set from elsewhere. AddWool clamps to them
        /// through GetMaxWoolIncrease, and IsWoolFull compares against them.
        /// </summary>
        [HideInInspector]
        public int MaxWool;
        [HideInInspector]
        public int MaxFineWool;
        [HideInInspector]
        public int MaxSuperFineWool;
        [HideInInspector]
        public int MaxSilkWool;

        /// <summary>
        /// If this is true when focus returns, AttemptUnpause clears it and skips the offline-time
        /// check, so coming back from an ad never reloads the scene.
        /// </summary>
        public bool watchingAd;

        public static GameManager Instance { get => instance; }
        public List<ActiveDesign> ProductionQueue { get => productionQueue; }

        public SheepManager GetSheepManager()
        {
            return sheepManager;
        }

        /// <summary>
        /// Combines the two coin doublers the same way AddCoins does: the permanent x2 purchase and
        /// the timed boost multiply together. With both active it is 1*2*2 = 4, with one it is 2,
        /// with none it is 1.
        /// </summary>
        public int CoinBoostAmount
        {
            get
            {
                int amount = 1;
                if (x2Coins) amount *= 2;
                if (persistence.Save.remainingDoubleCoinsBoostTime > 0) amount *= 2;
                return amount;
            }
        }

        /// <summary>
        /// Characters, decorations and achievements are set up before the save is read, so the load
        /// calls below run on objects that already exist.
        /// </summary>
        private void Awake()
        {
            instance = this;
            characters.SetupInventoryItems();
            decorations.Setup();
            AchievementManager.instance.Setup();

            // A save is used only if the file exists and GameLoadedCorrectly is true after
            // loading. Both failure paths fall through to StartNewGame.
            persistence = new GamePersistence();
            if (persistence.SaveFileExists())
            {
                ProgressSave ps = persistence.LoadGameData();

                if (persistence.GameLoadedCorrectly)
                {
                    coins = ps.coins;
                    buttons = ps.buttons;
                    wool = ps.wool;
                    fineWool = ps.fineWool;
                    superFineWool = ps.superFineWool;
                    silk = ps.silk;
                    xp = ps.exp;

                    //Load decoration progress
                    decorations.LoadDecorationProgress(ps.decorationData);
                    GameStats.SetStatObject(ps.stats);

                    AchievementManager.instance.LoadAchivementData();

                    //Load each of the stations' save data
                    for (int i = 0; i < queue.Length; i++)
                    {
                        queue[i].Setup();
                    }

                    //Checks if any decorations get bought regardless of if they were unlocked before or not
                    decorations.CheckUnlockCondition();

                    orders.LoadGame();

                    //LOADING BOOST DATA TO CHARACTER TABS
                    for (int i = ps.activeBoosts.Count - 1; i >= 0; i--)
                    {
                        if (ps.activeBoosts[i].timeToEnd < TotalTimePlayed)
                        {
                            ps.activeBoosts.RemoveAt(i);
                            //DELETE
                        }
                        else
                        {
                            // A boost still running is handed to the character tab with the time
                            // it has left in played time. Example: timeToEnd 5000 and
                            // TotalTimePlayed 4400 give 600 seconds.
                            characters.ForceBoostFromSave(ps.activeBoosts[i].characterType, ps.activeBoosts[i].boost, ps.activeBoosts[i].timeToEnd - TotalTimePlayed);
                            ps.activeBoosts.RemoveAt(i);
                            //HOLD
                        }
                    }

                    characters.LoadCharacterLevels();
                    characters.LoadInventory(ps.inventory);
                    sheepManager.SetupSheep();

                    // The wall-clock gap since the save's stored date. It ages the buy timer,
                    // orders, the double-coins boost and the simulated stations.
                    System.TimeSpan timeSinceLastLogin = DateTime.Now - ps.dateTime;

                    // The normal branch takes the offline seconds off the timer and moves orders
                    // forward by the same amount. The else branch sets the timer to 0 and moves
                    // orders forward by a very large amount instead.
                    if (timeSinceLastLogin.TotalSeconds < float.MaxValue)
                    {
                        ps.timeLeftToBuyLtiap -= (float)timeSinceLastLogin.TotalSeconds;
                        orders.IncreaseTime((float)timeSinceLastLogin.TotalSeconds);
                    }
                    else
                    {
                        ps.timeLeftToBuyLtiap = 0f;
                        orders.IncreaseTime(10000000000f);
                    }
                    // Only hands the data over. The simulation itself runs in Start through
                    // SimulateTime(true), after the UI and designer are set up.
                    timeSimulation.SetData(timeSinceLastLogin, persistence.ActiveSave.savedActiveDesigns, persistence.ActiveSave.queue, ps.activeOrder, true);

                    // Time away also uses up the double-coins boost. With 900 s left and 600 s
                    // away, 300 s remain and the ad canvas restarts the boost with 300. With 1200
                    // s away the value is -300, so the boost is not restarted.
                    if (ps.remainingDoubleCoinsBoostTime > 0)
                    {
                        ps.remainingDoubleCoinsBoostTime -= (float)timeSinceLastLogin.TotalSeconds;
                        if (ps.remainingDoubleCoinsBoostTime > 0)
                        {
                            adCanvas.ActivateBoost(ps.remainingDoubleCoinsBoostTime);
                        }

                    }

                    Debug.Log($"Last logged in {timeSinceLastLogin.Days} days, {timeSinceLastLogin.Hours} hours, {timeSinceLastLogin.Minutes} minutes and {timeSinceLastLogin.Seconds} seconds ago.");

                    Orders.instance.CheckIfCanTakeOrders();
                    // The reward shows only when more than one full day has passed, so exactly 24
                    // hours is not enough. holdOffPopup tells the time simulation that the reward
                    // popup is already showing.
                    if (timeSinceLastLogin.TotalDays > 1)
                    {
                        rewardPopup.SetActive(true);
                        dailyRewardDisplay.RewardPlayerForLoginBonus();
                        timeSimulation.holdOffPopup = true;
                    }

                }
                else StartNewGame();
            }
            else StartNewGame();
            // This runs for both new and loaded games, after the stocks have been decided.
            playerProgression.Setup();
            playerProgression.CheckForTutorial();

            // If no tier has been stored, activeTapBoostId stays -1, which GetTapBoost treats as
            // multiplier 1.
            if (GameStats.ContainsInt("ActiveTapBoostId"))
            {
                activeTapBoostId = GameStats.GetInt("ActiveTapBoostId");
            }

            // The tap-power notifier starts here; PurchaseNextTapBoost restarts it whenever the
            // tier changes.
            RefreshNotificationLoop();

        }

        /// <summary>
        /// The new save is created before the stations set up, so they attach to empty data. Wool,
        /// coins and buttons come from settings; fine wool, super fine wool, silk and xp start at
        /// 0.
        /// </summary>
        private void StartNewGame()
        {
            persistence.StartNewSave();
            for (int i = 0; i < queue.Length; i++)
            {
                queue[i].Setup();
            }
            coins = settings.StartingCoins;
            buttons = settings.StartingButtons;
            wool = settings.StartingWool;
            superFineWool = 0;
            fineWool = 0;
            silk = 0;
            xp = 0;
            sheepManager.NewSaveGame();
            decorations.NewGame();
            AchievementManager.instance.NewGame();
        }

        /// <summary>
        /// Awake has already decided every value by now, so this only shows them and finishes the
        /// setup that depends on them.
        /// </summary>
        private void Start()
        {
            userInterface.SetCoins(coins);
            userInterface.SetButtons(buttons);

            userInterface.SetWool(WoolType.Wool, wool);
            userInterface.SetWool(WoolType.FineWool, fineWool);
            userInterface.SetWool(WoolType.SuperFineWool, superFineWool);
            userInterface.SetWool(WoolType.Silk, silk);

            // The designer replays the saved unlocks and research, whose xp the saved xp holds already.
            int loadedXp = xp;
            designer.SetupDesigner();
            // When GameLoadedCorrectly is false, any xp that SetupDesigner added is kept.
            if (persistence.GameLoadedCorrectly) { xp = loadedXp; userInterface.SetXp(xp); }
            characters.SetupCharacters();

            // Uses the offline gap, designs and queue that Awake passed to SetData.
            timeSimulation.SimulateTime(true);

            // Saving turns on only after the simulation, so its changes are in place before the
            // first write.
            allowingSave = true;

            // If a MenuCanvas-tagged object exists, it is shown for one second and then hidden.
            menuCanvas = GameObject.FindGameObjectWithTag("MenuCanvas");
            if (menuCanvas) StartCoroutine(HideGameWhenLoadingScreen());
        }

        GameObject menuCanvas;

        /// <summary>
        /// Each step checks menuCanvas again because the object may be destroyed during the
        /// one-second wait.
        /// </summary>
        private IEnumerator HideGameWhenLoadingScreen()
        {
            if (menuCanvas) menuCanvas.SetActive(true);
            yield return new WaitForSeconds(1);
            if (menuCanvas) menuCanvas.SetActive(false);
        }

        /// <summary>
        /// Losing focus and pausing can both fire for one trip out of the app. isPaused turns the
        /// second call into a no-op, so the game saves once and checks once on return.
        /// </summary>
        private void OnApplicationFocus(bool hasFocus)
        {
            GAME_IS_PAUSED = !hasFocus;
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            GAME_IS_PAUSED = pauseStatus;
        }

        bool isPaused = false;

        /// <summary>
        /// Write-only switch: true asks to pause and false asks to unpause. Both calls are guarded
        /// by isPaused.
        /// </summary>
        bool GAME_IS_PAUSED
        {
            set
            {
                if (value == true) AttemptPause();
                else AttemptUnpause();
            }
        }

        /// <summary>
        /// The save here still obeys allowingSave and inTutorial, so nothing is written before
        /// Start finishes or during a tutorial.
        /// </summary>
        void AttemptPause()
        {
            if (isPaused) return;
            isPaused = true;
            Debug.Log("!! Pausing Game");
            SaveGame();
        }

        /// <summary>
        /// Compares the time now with the date on disk. A gap longer than fastForwardTime (40 s by
        /// default), or a negative one, resets the static registries and reloads scene 0, so Awake
        /// replays the time away from the save. Shorter gaps carry on in place.
        /// </summary>
        void AttemptUnpause()
        {
            if (!isPaused) return;
            isPaused = false;
            Debug.Log("!! Un-pausing Game");

            // watchingAd is cleared on both paths, so an ad only skips one check.
            if (watchingAd || inTutorial)
            {
                watchingAd = false;
                return;
            }
            watchingAd = false;

            ProgressSave ps = persistence.LoadGameData();
            TimeSpan timeSinceLastLogin = DateTime.Now - ps.dateTime;

            if (timeSinceLastLogin.TotalSeconds > fastForwardTime || timeSinceLastLogin.TotalSeconds < 0)
            {
                // Static fields keep their values across scene loads. They are replaced here so
                // the reloaded scene does not start with the old scene's stations, queues, designs
                // and displays.
                Station.stations = new Dictionary<StationType, List<Station>>();
                Station.stationQueues = new Dictionary<StationType, System.Collections.Generic.Queue<ActiveDesign>>();
                ActiveDesign.DeleteAllActiveDesigns();
                SellStation.displays = new List<Display>();
                Queue.queueSize = 0;
                SceneManager.LoadScene(0);
            }
            else
            {
                Debug.Log("!! Continueing without restart");
            }
        }

        /// <summary>
        /// Played time grows by each frame's delta, and the double-coins boost runs down by the
        /// same amount. The boost stops once it reaches zero or below, because every check tests
        /// for &gt; 0.
        /// </summary>
        private void Update()
        {
            persistence.Save.totalGameTime += Time.deltaTime;
            if (persistence.Save.remainingDoubleCoinsBoostTime > 0) persistence.Save.remainingDoubleCoinsBoostTime -= Time.deltaTime;
        }

        /// <summary>
        /// Passing false marks a tutorial. This blocks SaveGame and makes AttemptUnpause skip the
        /// reload check until true is passed again.
        /// </summary>
        public void AllowSaving(bool allow)
        {
            inTutorial = !allow;
        }

        bool inTutorial = false;

        /// <summary>
        /// Copies the stocks into persistence.Save, asks each subsystem to write its part, rebuilds
        /// the active-design and queue lists, and then writes to storage once with SaveGameData.
        /// Most currency changes call this, so it runs often.
        /// </summary>
        public void SaveGame()
        {
            if (!allowingSave) return;
            if (inTutorial) return;
            persistence.Save.exp = xp;
            persistence.Save.coins = coins;
            persistence.Save.buttons = buttons;

            persistence.Save.wool = wool;
            persistence.Save.fineWool = fineWool;
            persistence.Save.superFineWool = superFineWool;
            persistence.Save.silk = silk;

            //Save inventory
            persistence.Save.inventory = characters.SaveInventory();

            options.SaveOptions();

            //Save Decorations
            decorations.SaveDecorationProgress();
            Orders.instance.SaveGame();
            playerProgression.Save();
            notifications.Comeback();

            // Rebuilt from scratch on every save. Designs whose CurrentStation is StationType.None
            // are left out, so only designs at a station are saved with their progress.
            persistence.ActiveSave.savedActiveDesigns.Clear();
            foreach (ActiveDesign activeDesign in ActiveDesign.GetActiveDesigns())
            {
                if (activeDesign.CurrentStation != StationType.None)
                {
                    SavedActiveDesign savedDesign = new SavedActiveDesign(activeDesign.Design.Id, activeDesign.CurrentStation, activeDesign.works);
                    persistence.ActiveSave.savedActiveDesigns.Add(savedDesign);
                    Debug.Log($"Saved active design: {savedDesign.id} at station {savedDesign.station} with {savedDesign.works} progress.");
                }
            }

            // Only design ids are stored, front of the queue first, to match the order that
            // RequestProductionItemFromQueue takes them in.
            List<string> queue = new List<string>();
            for (int i = 0; i < productionQueue.Count; i++)
            {
                Debug.Log("Saving queue item: " + productionQueue[i].Design.Id);
                queue.Add(productionQueue[i].Design.Id);
            }
            persistence.ActiveSave.queue = queue;


            persistence.SaveGameData();

            adCanvas.CheckCondition();
        }

        /// <summary>
        /// Does not save; the new xp is written by the next SaveGame call.
        /// </summary>
        public void AddXp(int amount)
        {
            xp += amount;
            userInterface.SetXp(xp);
        }

        /// <summary>
        /// The permanent x2 and the timed boost stack; for example, 50 coins with both active
        /// becomes 200. allowx2 false skips both. A total of 2,100,000,000 or more, or one below
        /// zero, adds nothing and shows MAX COINS. An int overflow wraps negative and is caught by
        /// the same test.
        /// </summary>
        public void AddCoins(int amount, bool allowx2 = true)
        {
            if (x2Coins && allowx2)
            {
                amount *= 2;
                Debug.Log("2x purchase active: Doubling amount to " + amount);
            }

            if (allowx2)
            {
                if (persistence.Save.remainingDoubleCoinsBoostTime > 0)
                {
                    amount *= 2;
                    Debug.Log("2x boost active: Doubling amount to " + amount);
                }
            }

            if (coins + amount >= 2100000000 || coins + amount < 0)
            {
                CreateTextPopUp.instance.CreateInstance(userInterface.GetCoinWindowPos(), 3, "MAX COINS!", Vector3.up, 1, Color.red);
                return;
            }
            // The animation gets the old and new totals before coins changes, so it counts up from
            // the value shown now.
            userInterface.LoadCoins(settings.CoinLoadTime, 1.1f, coins, coins + amount, settings.DefualtCoinTextColour, settings.PositiveCoinTextColour);
            CreateTextPopUp.instance.CreateInstance(userInterface.GetCoinWindowPos(), settings.CoinLoadTime, "+" + NumberDisplay.GetDisplay(amount), Vector3.up, 1, settings.PositiveCoinTextColour);
            coins += amount;
            SaveGame();
        }

        /// <summary>
        /// Buttons have no doubling and no cap, unlike coins.
        /// </summary>
        public void AddButtons(int amount)
        {
            userInterface.LoadButtons(settings.CoinLoadTime, 1.1f, buttons, buttons + amount, settings.DefualtCoinTextColour, settings.PositiveCoinTextColour);
            CreateTextPopUp.instance.CreateInstance(userInterface.GetButtonWindowPos(), settings.CoinLoadTime, "+" + amount.ToString(), Vector3.up, 1, settings.PositiveCoinTextColour);
            buttons += amount;
            userInterface.SetButtons(buttons);
            SaveGame();
        }

        /// <summary>
        /// Each case clamps through GetMaxWoolIncrease. The full notice fires whenever the stock is
        /// at or above its cap afterwards, including when nothing fit. Example: wool 90, MaxWool
        /// 100, add 25 adds 10, reaches 100 and fires the notice.
        /// </summary>
        public void AddWool(WoolType woolType, int amount)
        {
            switch (woolType)
            {
                case WoolType.Wool:
                    wool += GetMaxWoolIncrease(woolType, wool, amount);
                    userInterface.SetWool(woolType, wool);

                    if (wool >= MaxWool) NotificationsManager.instance.CallNotification(woolIcon, "Your wool stocks are full!");

                    break;
                case WoolType.FineWool:
                    fineWool += GetMaxWoolIncrease(woolType, fineWool, amount);
                    userInterface.SetWool(woolType, fineWool);

                    if (fineWool >= MaxFineWool) NotificationsManager.instance.CallNotification(fineWoolIcon, "Your fine wool stocks are full!");

                    break;
                case WoolType.SuperFineWool:
                    superFineWool += GetMaxWoolIncrease(woolType, SuperFineWool, amount);
                    userInterface.SetWool(woolType, superFineWool);

                    if (superFineWool >= MaxSuperFineWool) NotificationsManager.instance.CallNotification(superFineWoolIcon, "Your super fine wool stocks are full!");

                    break;
                case WoolType.Silk:
                    silk += GetMaxWoolIncrease (woolType, silk, amount);
                    userInterface.SetWool(woolType, silk);

                    if (silk >= MaxSilkWool) NotificationsManager.instance.CallNotification(silkIcon, "Your silk stocks are full!");

                    break;
                default:
                    break;
            }
            userInterface.PlayWoolAnimation(woolType, true);
            SaveGame();
        }

        /// <summary>
        /// Adds the full amount with no cap and no full notice. Refunds from the production queue
        /// use this so spent wool comes back whole.
        /// </summary>
        public void AddWoolOverLimit(WoolType woolType, int amount)
        {
            switch (woolType)
            {
                case WoolType.Wool:
                    wool += amount;
                    userInterface.SetWool(woolType, wool);
                    break;
                case WoolType.FineWool:
                    fineWool += amount;
                    userInterface.SetWool(woolType, fineWool);
                    break;
                case WoolType.SuperFineWool:
                    superFineWool += amount;
                    userInterface.SetWool(woolType, superFineWool);
                    break;
                case WoolType.Silk:
                    silk += amount;
                    userInterface.SetWool(woolType, silk);
                    break;
                default:
                    break;
            }
            userInterface.PlayWoolAnimation(woolType, true);
            SaveGame();
        }

        /// <summary>
        /// Returns how much of countToAdd fits under the type's cap. With store 90, cap 100 and 25
        /// to add, 115 &gt; 100, so it returns 10. With 5 to add it returns 5. A type not listed
        /// gets a cap of 0.
        /// </summary>
        int GetMaxWoolIncrease(WoolType woolType, int woolStore, int countToAdd)
        {
            int limit = 0;
            switch (woolType)
            {
                case WoolType.Wool:
                    limit = MaxWool;
                    break;
                case WoolType.FineWool:
                    limit = MaxFineWool;
                    break;
                case WoolType.SuperFineWool:
                    limit = MaxSuperFineWool;
                    break;
                case WoolType.Silk:
                    limit = MaxSilkWool;
                    break;
                default:
                    break;
            }

            return (woolStore + countToAdd > limit) ? limit - woolStore : countToAdd;
        }

        /// <summary>
        /// Any amount of zero or less counts as affordable.
        /// </summary>
        public bool HasCoins(int amount)
        {
            if (amount <= coins) return true;
            return false;
        }

        public bool HasButtons(int amount)
        {
            if (amount <= buttons) return true;
            return false;
        }

        /// <summary>
        /// The check comes first, so when coins fall short nothing changes, nothing is shown and
        /// false is returned. When it passes, the animation runs from the old total to the new one
        /// before coins drops.
        /// </summary>
        public bool SpendCoins(int amount)
        {
            if (HasCoins(amount))
            {
                userInterface.LoadCoins(settings.CoinLoadTime, 0.9f, coins, coins - amount, settings.DefualtCoinTextColour, settings.NegativeCoinTextColour);
                CreateTextPopUp.instance.CreateInstance(userInterface.GetCoinWindowPos(), settings.CoinLoadTime, "-" + NumberDisplay.GetDisplay(amount), Vector3.down, 1, settings.NegativeCoinTextColour);
                coins -= amount;
                SaveGame();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same order as SpendCoins: check, animate from the old total, deduct, show the new total,
        /// save.
        /// </summary>
        public bool SpendButtons(int amount)
        {
            if (HasButtons(amount))
            {
                userInterface.LoadButtons(settings.CoinLoadTime, 0.9f, buttons, buttons - amount, settings.DefualtCoinTextColour, settings.NegativeCoinTextColour);
                CreateTextPopUp.instance.CreateInstance(userInterface.GetButtonWindowPos(), settings.CoinLoadTime, "-" + amount.ToString(), Vector3.down, 1, settings.NegativeCoinTextColour);
                buttons -= amount;
                userInterface.SetButtons(buttons);
                SaveGame();
                return true;
            }

            return false;
        }

        /// <summary>
        /// The default label shares the Wool case, so a type not listed is checked against plain
        /// wool.
        /// </summary>
        public bool HasWool(WoolType woolType, int amount)
        {
            switch (woolType)
            {
                case WoolType.Wool:
                default:
                    if (amount <= wool) return true;
                    return false;
                case WoolType.FineWool:
                    if (amount <= fineWool) return true;
                    return false;
                case WoolType.SuperFineWool:
                    if (amount <= superFineWool) return true;
                    return false;
                case WoolType.Silk:
                    if (amount <= silk) return true;
                    return false;
            }
        }

        /// <summary>
        /// The default label shares the Wool case, so a type not listed is taken from plain wool,
        /// matching HasWool.
        /// </summary>
        public bool SpendWool(WoolType woolType, int amount)
        {
            if (!HasWool(woolType, amount))
            {
                Debug.LogWarning("Not enough wool.");
                return false;
            }

            switch (woolType)
            {
                case WoolType.Wool:
                default:
                    wool -= amount;
                    userInterface.SetWool(woolType, wool);
                    break;
                case WoolType.FineWool:
                    fineWool -= amount;
                    userInterface.SetWool(woolType, fineWool);
                    break;
                case WoolType.SuperFineWool:
                    superFineWool -= amount;
                    userInterface.SetWool(woolType, superFineWool);
                    break;
                case WoolType.Silk:
                    silk -= amount;
                    userInterface.SetWool(woolType, silk);
                    break;
            }
            userInterface.PlayWoolAnimation(woolType, false);
            SaveGame();
            return true;
        }

        public void OpenDesigner()
        {
            userInterface.OpenDesigner();
        }

        public void RefreshDesigner()
        {
            designer.RefreshDesigner();
        }

        /// <summary>
        /// Station Queue components. Each one's Setup runs in Awake or StartNewGame; capacity comes
        /// from the static Queue.queueSize.
        /// </summary>
        [SerializeField] private Queue[] queue;

        /// <summary>
        /// The longest gap in seconds between the saved date and a return to focus that
        /// AttemptUnpause allows without reloading the scene.
        /// </summary>
        [SerializeField] float fastForwardTime = 40;

        /// <summary>
        /// First in, first out: new designs are appended and index 0 is the next one to leave.
        /// </summary>
        List<ActiveDesign> productionQueue = new List<ActiveDesign>();

        public bool CanAddDesignToProductionQueue()
        {
            return (productionQueue.Count < Queue.queueSize);
        }

        /// <summary>
        /// Normally refuses when the queue is at capacity or the design's wool cost cannot be paid.
        /// dontCharge true skips both checks and the payment, so the queue can grow past queueSize.
        /// </summary>
        public void AddDesignToProductionQueue(ActiveDesign design, bool dontCharge = false)
        {
            if (design == null) Debug.LogError("Design is null.");
            if (productionQueue.Count >= Queue.queueSize && !dontCharge)
            {
                Debug.Log("QUEUE IS FULL.");
                return;
            }

            if (!HasWool(design.Design.WoolType, design.Design.WoolCost) && !dontCharge)
            {
                Debug.LogWarning("Don't have enough wool to produce: " + design.Design.Title);
                return;
            }

            Debug.Log("Adding to production queue: " + design.Design.Title);
            productionQueue.Add(design);
            Station.ShowTapNotifications(StationType.Spin);
            userInterface.UpdateQueue(productionQueue);

            // Wool is taken only after the item is in the queue and the UI is updated. SpendWool
            // then saves.
            if (!dontCharge) SpendWool(design.Design.WoolType, design.Design.WoolCost);
        }

        /// <summary>
        /// Takes the front design only when the Spin station's queue has room and this queue is not
        /// empty. Otherwise it logs an error and returns null, so callers must handle null.
        /// </summary>
        public ActiveDesign RequestProductionItemFromQueue()
        {
            if (Station.CanAddDesignToStationQueue(StationType.Spin) && productionQueue.Count > 0)
            {
                ActiveDesign design = productionQueue[0];
                productionQueue.RemoveAt(0);
                userInterface.UpdateQueue(productionQueue);
                return design;
            }
            else
            {
                Debug.LogError("Can't pull next item from queue.");
                return null;
            }
        }

        /// <summary>
        /// queueIndex is a list position. An out-of-range value is ignored.
        /// </summary>
        public void RefundItemFromQueue(int queueIndex)
        {
            if (productionQueue.Count > queueIndex)
            {
                ActiveDesign refunded = productionQueue[queueIndex];
                productionQueue.RemoveAt(queueIndex);
                // The wool spent on the item comes back, even over the store's cap.
                AddWoolOverLimit(refunded.Design.WoolType, refunded.Design.WoolCost);
                userInterface.UpdateQueue(productionQueue);
                designer.RefreshDesigner();
            }
        }

        public void PromptTouch(GameObject target)
        {
            // The Vector3 position converts to Vector2, so this call resolves to the main overload
            // with z dropped.
            PromptTouch(target, target.transform.position);
        }

        public void PromptTouch(GameObject target, float delay, bool disableAutoRemove = false)
        {
            // The target's position is read now, so a target that moves during the delay gets its
            // prompt where it was.
            StartCoroutine(DelayPrompt(target, target.transform.position, new WaitForSeconds(delay), disableAutoRemove));
        }

        public void PromptTouch(GameObject target, Vector3 offset, float delay, bool disableAutoRemove = false)
        {
            StartCoroutine(DelayPrompt(target, target.transform.position + offset, new WaitForSeconds(delay), disableAutoRemove));
        }

        /// <summary>
        /// After the wait, the stored Vector3 converts to Vector2 and goes to the main overload,
        /// which still returns early if a prompt was added in the meantime.
        /// </summary>
        IEnumerator DelayPrompt(GameObject target, Vector3 position, WaitForSeconds timer, bool disableAutoRemove = false)
        {
            yield return timer;
            PromptTouch(target, position, disableAutoRemove);
        }

        /// <summary>
        /// One prompt per target: an existing TouchPromptTarget makes this return straight away.
        /// Targets with a RectTransform get the UI prompt placed on their canvas; other targets get
        /// the scene prompt placed at the given position.
        /// </summary>
        public void PromptTouch(GameObject target, Vector2 position, bool disableAutoRemove = false, Action callback = null, bool moveCamera = false)
        {
            if (target.GetComponent<TouchPromptTarget>()) return;

            bool isRectInstance = target.GetComponent<RectTransform>() ? true : false;
            GameObject obj = Instantiate((isRectInstance) ? tapPromptUi : tapPrompt);

            //On a canvas
            if (isRectInstance)
            {
                RectTransform instanceTransform = target.GetComponent<RectTransform>();
                Canvas targetCanvas = instanceTransform.GetComponentInParent<Canvas>();
                if (position == Vector2.zero) position = new Vector2(instanceTransform.position.x, instanceTransform.position.y);
                // The temporary child sits at the target's local origin, which gives the prompt
                // its world position on the canvas. It is destroyed once that position has been
                // copied.
                Transform targetTransform = new GameObject("t").transform;
                targetTransform.SetParent(instanceTransform);
                targetTransform.localPosition = new Vector3(0, 0, 0);
                targetTransform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
                RectTransform promptTransform = obj.GetComponent<RectTransform>();
                promptTransform.SetParent(targetCanvas.transform);
                promptTransform.position = targetTransform.position;
                promptTransform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
                Destroy(targetTransform.gameObject);
            }
            else
            {
                //Off canvas
                Transform targetTransform = target.transform;
                // Off-canvas, position is the absolute prompt position, not a delta; the
                // overloads above already add the target position. z is forced to 0.
                obj.GetComponent<Transform>().position = new Vector3(position.x, position.y, 0);
                obj.transform.GetChild(0).GetComponent<Sprites.SpriteFloat>().StartMove();
            }

            // The prompt starts visible only if the target is active in the hierarchy.
            obj.SetActive(target.activeInHierarchy);

            // Links the prompt to its target. RemoveTouchPrompt finds it through this component,
            // and its presence blocks duplicate prompts.
            TouchPromptTarget effect = target.AddComponent<TouchPromptTarget>();
            effect.Setup(obj, callback, disableAutoRemove, 1);

            if (moveCamera) cameraMovement.MoveToTarget(target.transform.position, settings.CameraAutoMoveSpeed, true);
        }

        public void RemoveTouchPrompt(GameObject target)
        {
            TouchPromptTarget tpe = target.GetComponent<TouchPromptTarget>();
            if (tpe) tpe.Remove();
        }

        public void CompletePurchase(string itemName, int price, int tip)
        {
            userInterface.CompletePurchase(itemName, price, tip);
        }

        /// <summary>
        /// None and any type not listed log an error and return the can't-continue icon. QA and
        /// Prepare share the generic work icon.
        /// </summary>
        public Sprite GetHudIcon(StationType stationType)
        {
            switch (stationType)
            {
                case StationType.None:
                default:
                    Debug.LogError("No HUD for: " + stationType);
                    return cantContinueHudIcon;
                case StationType.Research:
                    return researchHudIcon;
                case StationType.Spin:
                    return spinHudIcon;
                case StationType.Dye:
                    return dyeHudIcon;
                case StationType.Knit:
                    return knitHudIcon;
                case StationType.QA:
                case StationType.Prepare:
                    return genericWorkHudIocn;
                case StationType.Sell:
                    return sellHudIcon;
            }
        }

        /// <summary>
        /// The save is wiped before quitting. Application.Quit does nothing in the Unity editor, so
        /// there the game keeps running on the wiped save.
        /// </summary>
        public void ResetProgress()
        {
            persistence.WipePersistence();
            Application.Quit();
        }

        /// <summary>
        /// True when the table has an entry for level + 1. With 5 entries, level 3 gives 5 &gt; 4
        /// (true) and level 4 gives false, so the highest reachable level is length - 1.
        /// </summary>
        public bool CanLevelDesignUp(int level)
        {
            if (designLevelingQuality.dataArray.Length > level + 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Levels past the table's end use the last entry's price increase.
        /// </summary>
        public float GetDesignQualityBonus(int level)
        {
            if (level >= designLevelingQuality.dataArray.Length) return designLevelingQuality.dataArray[designLevelingQuality.dataArray.Length - 1].Priceincrease;
            return designLevelingQuality.dataArray[level].Priceincrease;
        }

        public void PlayCloseSound()
        {
            AudioManager.instance.PlaySound(FxClips.Tab_Close, 0F, 0.3F);
        }

        /// <summary>
        /// Integer division drops the remainder: 250 coins at 100 per button gives 2.
        /// </summary>
        public int CoinstoButtons(int coins)
        {
            return coins / settings.CoinsPerButton;
        }

        /// <summary>
        /// The flag lives in the save, so it is written at once with SaveGame.
        /// </summary>
        public void BuyX2Coins()
        {
            if (x2Coins) Debug.Log("You already own x2 coins.");
            else
            {
                x2Coins = true;
                SaveGame();
            }
        }

        public UserInterface GetUserInterface()
        {
            return userInterface;
        }

        /// <summary>
        /// Seconds of double coins. Update counts it down, and Awake ages it by the time away.
        /// </summary>
        public void SetBoostTimeRemaining(float time)
        {
            persistence.Save.remainingDoubleCoinsBoostTime = time;
        }

        /// <summary>
        /// Whole minutes, with a floor of 5. For example, 90 s gives 1 and so returns 5, while 610
        /// s returns 10.
        /// </summary>
        public int TimeToButtons(float time)
        {
            int minutes = (int)(time / 60);
            return (minutes < 5) ? 5 : minutes;
        }

        /// <summary>
        /// A wool type not listed is never reported as full.
        /// </summary>
        public bool IsWoolFull(WoolType woolType)
        {
            switch (woolType)
            {
                case WoolType.Wool:
                    return wool >= MaxWool;
                case WoolType.FineWool:
                    return fineWool >= MaxFineWool;
                case WoolType.SuperFineWool:
                    return superFineWool >= MaxSuperFineWool;
                case WoolType.Silk:
                    return silk >= MaxSilkWool;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The end is stored in played time. Example: at 1000 s played with 300 s remaining, the
        /// end point is 1300; if the next load happens at 1100 s played, Awake restores 200 s.
        /// </summary>
        public void StartBoost(CharacterType character, string boost, float timeRemaining)
        {
            float timeEndPoint = TotalTimePlayed + timeRemaining;
            persistence.Save.activeBoosts.Add(new SavedBoost(character, boost, timeEndPoint));
        }

        //TAP POWERS

        [HideInInspector]
        private int activeTapBoostId = -1;

        /// <summary>
        /// True once the next index is past the table. With 3 tiers and id 2, the next id is 3, so
        /// it returns true.
        /// </summary>
        public bool NoNextTapBoost()
        {
            int nextId = activeTapBoostId + 1;
            return tapPowerData.dataArray.Length <= nextId;
        }

        public bool CanBuyNextTapBoost()
        {
            if (NoNextTapBoost()) return false;
            int nextId = activeTapBoostId + 1;
            return HasCoins(tapPowerData.dataArray[nextId].Cost);
        }

        public int CostOfNextTapPower()
        {
            if (NoNextTapBoost()) return 0;
            int nextId = activeTapBoostId + 1;
            return tapPowerData.dataArray[nextId].Cost;
        }

        /// <summary>
        /// A tier is unlocked when GameStats holds an int under "researched_" followed by that
        /// tier's Unlock value.
        /// </summary>
        public bool HasUnlockedNextTapBoost()
        {
            if (NoNextTapBoost()) return false;
            int nextId = activeTapBoostId + 1;

            return GameStats.ContainsInt("researched_" + tapPowerData.dataArray[nextId].Unlock);
        }

        /// <summary>
        /// No bounds check here or in GetNextTapBoost. Callers must first make sure
        /// NoNextTapBoost() is false.
        /// </summary>
        public int GetNextTapBoostCost()
        {
            int nextId = activeTapBoostId + 1;
            return tapPowerData.dataArray[nextId].Cost;
        }

        public int GetNextTapBoost()
        {
            int nextId = activeTapBoostId + 1;
            return tapPowerData.dataArray[nextId].Multipler;
        }

        /// <summary>
        /// Silent when the tier is locked or unaffordable. The cost is read before the id moves on.
        /// The new id is stored in GameStats, and the coins are then spent, which saves. The
        /// notifier restarts last so it waits on the following tier.
        /// </summary>
        public void PurchaseNextTapBoost()
        {
            if (HasUnlockedNextTapBoost() && CanBuyNextTapBoost())
            {
                int cost = CostOfNextTapPower();
                activeTapBoostId++;
                GameStats.Set("ActiveTapBoostId", activeTapBoostId);
                SpendCoins(cost);
                RefreshNotificationLoop();
            }
        }

        /// <summary>
        /// Returns 1 before any purchase, otherwise the multiplier of the current tier.
        /// </summary>
        public int GetTapBoost()
        {
            if (activeTapBoostId < 0) return 1;
            return tapPowerData.dataArray[activeTapBoostId].Multipler;
        }

        /// <summary>
        /// Stops any running loop before starting a new one, so only one notifier is ever active.
        /// The conditions are checked every frame. At the last tier HasUnlockedNextTapBoost is
        /// false, so the notice never fires.
        /// </summary>
        private void RefreshNotificationLoop()
        {
            if (tapPowerNoteLoop != null) StopCoroutine(tapPowerNoteLoop);
            tapPowerWait = new WaitUntil(() => { return (HasCoins(CostOfNextTapPower()) && HasUnlockedNextTapBoost()); });
            tapPowerStopWait = new WaitUntil(() => { return (!HasCoins(CostOfNextTapPower()) || !HasUnlockedNextTapBoost()); });
            tapPowerNoteLoop = StartCoroutine(TapPowerNotification());
        }

        /// <summary>
        /// Each round waits until the next tier is affordable and unlocked, shows one notice, then
        /// waits until that stops being true. The notice therefore fires once per change, not once
        /// per frame. Its button opens the shop and switches to tab 6.
        /// </summary>
        private IEnumerator TapPowerNotification()
        {
            while (true)
            {
                yield return tapPowerWait;
                Button button = NotificationsManager.instance.CallNotification(null, $"You can upgrade your tap power!");
                button.onClick.AddListener(delegate { userInterface.OpenShop(); });
                button.onClick.AddListener(delegate { userInterface.GetShop().ChangeTab(6); });
                yield return tapPowerStopWait;
            }
        }
    }
}
