/*
 * Assembles the game scene in code at run time. Build first makes the camera, the canvas and the
 * world root, then the singleton components and GameManager with its UserInterface. It then builds
 * the HUD, the windows, the family window, the shop and the world, and last hands GameManager its
 * references. Every created component is kept in a static field of the partial class, so later
 * steps and click lambdas can read what earlier steps made. The order of the Build* calls
 * therefore matters: BuildShop, for one, reads charTab, designer, packs and dailyReward, which
 * BuildCharacterWindow, BuildWindows and BuildHud set.
 */
using UnityEngine;
using UnityEngine.UI;
using Lorlara.UI;
using Lorlara.FX;
using Lorlara.Characters;
using static Lorlara.Host.Kit;

namespace Lorlara.Host
{
    /// <summary>
    /// Scene 1, the game, as its scene file holds it. Components are added in the order their Awake
    /// must run: the singletons GameManager's Awake reaches come first, then GameManager, then the
    /// rest; the fields are set once everything exists.
    /// </summary>
    public static partial class GameScene
    {
        /// <summary>
        /// Loaded at the start of Build. BuildWindows reads settings.Ranges to size its border
        /// list, so the tables below have to be filled before it runs.
        /// </summary>
        static GameSettings settings;
        static Transform canvas, hud, world, prefabs;

        static GameManager gm;
        static UserInterface ui;
        static AchievementManager achievements;
        static PlayerProgression progression;
        static Orders orders;
        static NotificationsManager notifications;
        static SheepManager sheepManager;
        static DecorationManager decorations;
        static TimeSimulation timeSimulation;
        static MobileNotifcations mobile;
        static AdManager ads;
        static IapManager iap;
        static AudioManager audio;
        static CreateTextPopUp popUps;
        static FXPooling fx;
        static CustomerManagment customers;
        static RateApp rate;
        static CallNewItem newItem;
        static AdCanvas adCanvas;
        static Options options;
        static CameraMovement cameraMovement;
        static TutorialManager tutorialManager;

        public static void Build(bool stepTutorial)
        {
            BeginScene();
            prefabs = PrefabHolder.transform;
            settings = Load<GameSettings>("GameSettings");
            // The settings asset points at its tables, as the editor wires them.
            settings.Ranges = settings.Ranges ?? Load<Ranges>("Ranges");
            settings.Designs = settings.Designs ?? Load<Designs>("Designs");
            settings.Levels = settings.Levels ?? Load<Levels>("Levels");

            GameObject cam = Obj("Main Camera");
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            cameraMovement = cam.AddComponent<CameraMovement>();

            // The canvas and world roots must exist before Singletons, which parents the popup
            // text and notifications under canvas and the customers, decorations and orders under
            // world.
            GameObject canvasGo = Ui("GameCanvas", null);
            canvasGo.AddComponent<Canvas>();
            canvas = canvasGo.transform;
            world = Obj("World").transform;

            // stepTutorial is passed down so that TutorialManager is created only for a tutorial
            // run; otherwise tutorialManager stays null.
            Singletons(stepTutorial);
            gm = Obj("GameManager").AddComponent<GameManager>();
            ui = Ui("UserInterface", canvas).AddComponent<UserInterface>();

            // These calls must stay in this order. BuildHud creates packs, adCanvas and
            // queueSlots, BuildWindows creates designer and dailyReward, BuildCharacterWindow
            // creates charTab, and BuildShop hands all of them on to the shop, iap, packs and
            // timeSimulation. The click lambdas read the statics only when clicked, so they do not
            // add to this order.
            BuildHud();
            BuildWindows();
            BuildCharacterWindow();
            BuildShop();
            BuildWorld();
            if (stepTutorial)
            {
                BuildStepTutorial();
            }
            // This runs last because it copies designer, charTab, rewardPopup, tapPrompt,
            // adCanvas, packs, dailyReward and queueSlots into GameManager. Any call before the
            // builders that set them would pass nulls.
            WireGameManager();
        }

        /// <summary>
        /// The objects whose Awake sets a static instance that GameManager's Awake (or the first
        /// frame) reaches.
        /// </summary>
        static void Singletons(bool stepTutorial)
        {
            achievements = Obj("AchievementManager").AddComponent<AchievementManager>();
            progression = Obj("PlayerProgression").AddComponent<PlayerProgression>();
            audio = Obj("AudioManager").AddComponent<AudioManager>();
            popUps = Ui("TextPopUps", canvas).AddComponent<CreateTextPopUp>();
            fx = Obj("FXPooling").AddComponent<FXPooling>();
            Obj("FromToSpawner").AddComponent<FromToSpawner>();
            customers = Obj("CustomerManagment", world).AddComponent<CustomerManagment>();
            notifications = Ui("Notifications", canvas, 0, 400).AddComponent<NotificationsManager>();
            mobile = Obj("MobileNotifications").AddComponent<MobileNotifcations>();
            Obj("PlayGames").AddComponent<PlayGames>();
            ads = Obj("AdManager").AddComponent<AdManager>();
            iap = Obj("IapManager").AddComponent<IapManager>();
            sheepManager = Obj("SheepManager").AddComponent<SheepManager>();
            decorations = Obj("Decorations", world).AddComponent<DecorationManager>();
            timeSimulation = Obj("TimeSimulation").AddComponent<TimeSimulation>();
            rate = Obj("RateApp").AddComponent<RateApp>();
            orders = Obj("Orders", world).AddComponent<Orders>();
            options = Obj("Options").AddComponent<Options>();
            if (stepTutorial)
            {
                tutorialManager = Obj("TutorialManager").AddComponent<TutorialManager>();
            }

            // One source per clip, in FxClips order.
            int clips = System.Enum.GetValues(typeof(FxClips)).Length;
            AudioSource[] sources = new AudioSource[clips];
            for (int i = 0; i < clips; i++)
            {
                sources[i] = audio.gameObject.AddComponent<AudioSource>();
            }
            Set(audio, "fxSources", sources);

            // The popup text prefab.
            GameObject popUp = Prefab("PopUpText", true);
            popUp.AddComponent<Text>();
            Set(popUps, "popUpPrefab", popUp);

            // One small pool per effect.
            System.Collections.Generic.List<FXPool> pools = new System.Collections.Generic.List<FXPool>();
            // For an enum value Foo, the pool prefab is named FXFoo and shows the sprite fx_foo,
            // so each FXType needs a sprite under its lowercased name. Every pool gets a
            // startingCount of 2.
            foreach (FXType type in System.Enum.GetValues(typeof(FXType)))
            {
                GameObject effect = Prefab("FX" + type, false);
                effect.AddComponent<SpriteRenderer>().sprite = Spr("fx_" + type.ToString().ToLowerInvariant());
                pools.Add(new FXPool { type = type, prefab = effect, startingCount = 2 });
            }
            Set(fx, "pools", pools);

            // The customer template is parented under the customer manager's own object and handed
            // to it as its customer member.
            GameObject customer = Watch(Obj("Customer", customers.transform, 10, 2));
            customer.AddComponent<SpriteRenderer>().sprite = Spr("customer");
            Set(customers, "customer", customer);

            // Ten entries over seven counters. A key can appear twice with rising goals: Taps at
            // 100 and 1000, ItemsSold at 10 and 100, TotalLevel at 5 and 25. Wool has a single
            // goal of 100, and each of the three sheep keys needs a count of 1.
            Set(achievements, "achievements", new[]
            {
                new Achievement { id = "ach_taps_100", key = AchievementValues.Taps, goal = 100 },
                new Achievement { id = "ach_taps_1000", key = AchievementValues.Taps, goal = 1000 },
                new Achievement { id = "ach_sold_10", key = AchievementValues.ItemsSold, goal = 10 },
                new Achievement { id = "ach_sold_100", key = AchievementValues.ItemsSold, goal = 100 },
                new Achievement { id = "ach_wool_100", key = AchievementValues.Wool, goal = 100 },
                new Achievement { id = "ach_family_5", key = AchievementValues.TotalLevel, goal = 5 },
                new Achievement { id = "ach_family_25", key = AchievementValues.TotalLevel, goal = 25 },
                new Achievement { id = "ach_fine_sheep", key = AchievementValues.FineSheep, goal = 1 },
                new Achievement { id = "ach_super_sheep", key = AchievementValues.SuperSheep, goal = 1 },
                new Achievement { id = "ach_silk_sheep", key = AchievementValues.SilkSheep, goal = 1 },
            });

            // One amount per buttons product, indexed as BuyButtons is called from the shop.
            // BuildShop writes the labels from its own copy of { 100, 550, 1200 }, so change both
            // together to keep what is shown equal to this list.
            Set(iap, "buttonAmounts", new[] { 100, 550, 1200 });
        }

        /// <summary>
        /// Only wiring: each GameManager member is named as a string. The Boosts, Items and
        /// TapPower tables and the HUD and item sprites are loaded on the spot, and everything else
        /// comes from statics set earlier in Build.
        /// </summary>
        static void WireGameManager()
        {
            Set(gm, "settings", settings);
            Set(gm, "decorations", decorations);
            Set(gm, "userInterface", ui);
            Set(gm, "sheepManager", sheepManager);
            Set(gm, "boosts", Load<Boosts>("Boosts"));
            Set(gm, "designer", designer);
            Set(gm, "characters", charTab);
            Set(gm, "cameraMovement", cameraMovement);
            Set(gm, "options", options);
            Set(gm, "rewardPopup", rewardPopup);
            Set(gm, "tapPrompt", tapPrompt);
            Set(gm, "tapPromptUi", tapPromptUi);
            Set(gm, "timeSimulation", timeSimulation);
            Set(gm, "finishedJobHudIcon", Spr("hud_done"));
            Set(gm, "cantContinueHudIcon", Spr("hud_cantcontinue"));
            Set(gm, "researchHudIcon", Spr("hud_research"));
            Set(gm, "lockedIcon", Spr("hud_locked"));
            Set(gm, "spinHudIcon", Spr("hud_spin"));
            Set(gm, "dyeHudIcon", Spr("hud_dye"));
            Set(gm, "knitHudIcon", Spr("hud_knit"));
            Set(gm, "sellHudIcon", Spr("hud_sell"));
            Set(gm, "genericWorkHudIocn", Spr("hud_work"));
            Set(gm, "designLevelingQuality", Load<Items>("Items"));
            Set(gm, "adCanvas", adCanvas);
            Set(gm, "packsHolder", packs);
            Set(gm, "orders", orders);
            Set(gm, "sackOfWall", Spr("item_woolsack"));
            Set(gm, "boxOfClothes", Spr("item_clothesbox"));
            Set(gm, "clothesToDye", Spr("item_clothes"));
            Set(gm, "dailyRewardDisplay", dailyReward);
            // GameManager's notifications member gets the mobile notifications component, not the
            // in-game NotificationsManager.
            Set(gm, "notifications", mobile);
            Set(gm, "woolIcon", Spr("icon_wool"));
            Set(gm, "fineWoolIcon", Spr("icon_finewool"));
            Set(gm, "superFineWoolIcon", Spr("icon_superfinewool"));
            Set(gm, "silkIcon", Spr("icon_silk"));
            Set(gm, "blueColor", new Color(0.25f, 0.45f, 0.9f));
            Set(gm, "playerProgression", progression);
            Set(gm, "tapPowerData", Load<TapPower>("TapPower"));
            Set(gm, "queue", queueSlots);
        }
    }
}
