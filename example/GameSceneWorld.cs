/*
 * Builds the house scene: six stations with one family member each, the shop shelf and its sell
 * prompt, four sheep, the order box with its window, and the decorations. It then hands references
 * to the shared managers (the sell station, charTab, sheepManager, timeSimulation, decorations,
 * progression). BuildWorld's order matters: the station and worker fields and the sheep array are
 * filled first, and BuildOrders fills orderBox, orderWindow and startOrderButton, because
 * WireProgression reads all of them. BuildStepTutorial reads the same fields, so it can only run
 * after BuildWorld. The Status and Samplers lambdas capture the built objects and read them later,
 * not while the scene is built.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Lorlara.UI;
using Lorlara.Alerts;
using Lorlara.Characters;
using Lorlara.Sprites;
using static Lorlara.Host.Kit;

namespace Lorlara.Host
{
    /// <summary>
    /// The house: the six stations with their family members, the shop floor, the sheep, the order
    /// box and the decorations. Each tappable thing has its own place and a collider around it.
    /// </summary>
    public static partial class GameScene
    {
        /// <summary>
        /// Filled only by BuildWorld and null before it runs. WireProgression and BuildStepTutorial
        /// both dereference them.
        /// </summary>
        static Station research, spin, dye, knit, qa, sell;
        /// <summary>
        /// Set through MakeStation's out parameter, so each worker is a child object of its own
        /// station.
        /// </summary>
        static Worker mum, granddad, dad, gran, libby, brother;
        /// <summary>
        /// Holds four sheep. Index 0 is the one progression and the step tutorial single out.
        /// </summary>
        static Sheep[] sheep;

        static void BuildWorld()
        {
            // Stations sit 4 units apart from x -12 to 8. Their next types form the chain Spin →
            // Dye → Knit → QA → Sell, and both Research and Sell end with None. Only Research,
            // Spin and Sell get subclasses; the cast on sell further down depends on the
            // SellStation here.
            research = MakeStation<ResearchStation>("ResearchStation", StationType.Research, StationType.None, -12, "Mum", out mum);
            spin = MakeStation<SpinStation>("SpinStation", StationType.Spin, StationType.Dye, -8, "Granddad", out granddad);
            dye = MakeStation<Station>("DyeStation", StationType.Dye, StationType.Knit, -4, "Dad", out dad);
            knit = MakeStation<Station>("KnitStation", StationType.Knit, StationType.QA, 0, "Gran", out gran);
            qa = MakeStation<Station>("QAStation", StationType.QA, StationType.Sell, 4, "Libby", out libby);
            sell = MakeStation<SellStation>("SellStation", StationType.Sell, StationType.None, 8, "Brother", out brother);
            Set(research, "adCavnas", adCanvas);

            // The shelf in the shop and the prompt over it.
            GameObject shelf = Obj("ShopDisplay", world, 12, 4);
            shelf.AddComponent<SpriteRenderer>().sprite = Spr("display");
            Display display = shelf.AddComponent<Display>();
            // Its length is whatever maxStackSize the freshly added Display holds at this moment.
            SpriteRenderer[] stack = new SpriteRenderer[display.maxStackSize];
            for (int i = 0; i < stack.Length; i++)
            {
                // The slots stack upward 0.3 apart inside the shelf. For example, slot 3 (i = 2)
                // sits at local y 0.6.
                stack[i] = Obj("ShopDisplaySlot" + (i + 1), shelf.transform, 0, 0.3f * i).AddComponent<SpriteRenderer>();
                // All slots start hidden. The shelf status below counts only the enabled ones that
                // have a sprite.
                stack[i].enabled = false;
            }
            Set(display, "stackSprites", stack);
            // Joins the sprite names of the visible filled slots with spaces, from the bottom slot
            // up. With nothing showing, the join gives an empty string, so the text is "(empty)".
            Status("shelf", () => string.Join(" ", stack.Where(s => s && s.enabled && s.sprite).Select(s => s.sprite.name)) is string s && s.Length > 0 ? s : "(empty)");

            // At x 8, the same x as the sell station, and higher than the stations' y of 4.
            GameObject prompt = Obj("SellPrompt", world, 8, 6.5f);
            SellPrompt sellPrompt = prompt.AddComponent<SellPrompt>();
            sellPrompt.root = Watch(Obj("SellPromptBubble", prompt.transform));
            sellPrompt.pointer = Obj("SellPromptPointer", sellPrompt.root.transform);
            sellPrompt.spriteRoot = Obj("SellPromptSprites", sellPrompt.root.transform).transform;
            sellPrompt.display = display;
            sellPrompt.offset = 0.2f;
            sellPrompt.rot = 15;
            sellPrompt.target = new Vector3(0, 0.3f, 0);
            sellPrompt.jumpCurve = Curve(0, 0, 0.5f, 1, 1, 0);
            // The bubble starts hidden. The pointer and sprite root are inside it, so they are
            // hidden with it.
            sellPrompt.root.SetActive(false);
            // This cast only holds because sell was built with MakeStation<SellStation>.
            SellStation sellStation = (SellStation)sell;
            sellStation.sellPromptObject = prompt;
            // Only five workers are listed; mum is not one of them.
            Set(sellStation, "allActiveWorkers", new[] { granddad, dad, gran, libby, brother });
            Set(sellStation, "designer", designer);
            Set(charTab, "displayToLevelUp", display);

            // This order is not the station order: Libby comes first and Mum last. Entry i of
            // charTab.characters gets family[i], so that array needs at least six entries or this
            // loop throws.
            Worker[] family = { libby, granddad, dad, gran, brother, mum };
            for (int i = 0; i < family.Length; i++)
            {
                charTab.characters[i].charcterInstane = family[i];
            }

            // Sheep in a row below the house; the first is the wool sheep.
            sheep = new Sheep[4];
            for (int i = 0; i < 4; i++)
            {
                // Sheep i gets WoolType value i and x = -12 + 4i, giving -12, -8, -4 and 0, under
                // the first four stations. WoolType therefore needs values 0 to 3.
                sheep[i] = MakeSheep("Sheep" + (i + 1), (WoolType)i, -12 + 4 * i);
            }
            sheepManager.sheeps = sheep;
            // The four data assets are in the same order as the sheep array.
            Set(sheepManager, "sheepData", new[] { Load<Sheep1>("Sheep1"), Load<Sheep1>("Sheep2"), Load<Sheep1>("Sheep3"), Load<Sheep1>("Sheep4") });
            Set(sheepManager, "woolStore", Load<WoolStore>("WoolStore"));

            // Must come before WireProgression, which reads the orderBox, orderWindow and
            // startOrderButton that BuildOrders assigns.
            BuildOrders();

            // Decorations appear as sales add up.
            string[] decorNames = { "Flowers", "Rug", "Painting", "Chandelier" };
            // Paired by index with decorNames, so Flowers has 3 and Chandelier has 60. Each number
            // becomes that decoration's levelToLoad.
            int[] decorAt = { 3, 10, 25, 60 };
            Decor[] decor = new Decor[decorNames.Length];
            for (int i = 0; i < decor.Length; i++)
            {
                // The decorations sit in a row at y 8, x = -10 + 6i, giving -10, -4, 2 and 8.
                GameObject d = Watch(Obj(decorNames[i], decorations.transform, -10 + 6 * i, 8));
                // The sprite key is the lower-cased name, for example "decor_chandelier".
                d.AddComponent<SpriteRenderer>().sprite = Spr("decor_" + decorNames[i].ToLowerInvariant());
                decor[i] = new Decor { levelToLoad = decorAt[i], decorRoot = d };
            }
            Set(decorations, "decorations", decor);

            // Five stations are handed over; sell is not one of them.
            Set(timeSimulation, "spin", spin);
            Set(timeSimulation, "dye", dye);
            Set(timeSimulation, "knit", knit);
            Set(timeSimulation, "qa", qa);
            Set(timeSimulation, "research", research);

            // Runs last because it reads stations, workers, sheep and order objects made above.
            WireProgression();
        }

        /// <summary>
        /// A station with its sprite, collider, spawn point and family member; the member stands at
        /// the spawn point (inside the collider), its bar and speech bubble above it.
        /// </summary>
        static T MakeStation<T>(string name, StationType type, StationType next, float x, string member, out Worker worker) where T : Station
        {
            // Every station sits at y 4; only x differs.
            GameObject go = Obj(name, world, x, 4);
            // The key comes from the lower-cased type, so StationType.QA gives "station_qa".
            go.AddComponent<SpriteRenderer>().sprite = Spr("station_" + type.ToString().ToLowerInvariant());
            AdvancedSprite sprite = go.AddComponent<AdvancedSprite>();
            // The same plain picture as above comes first, followed by its "_inuse" variant.
            Set(sprite, "stateSprites", new[] { Spr("station_" + type.ToString().ToLowerInvariant()), Spr("station_" + type.ToString().ToLowerInvariant() + "_inuse") });
            go.AddComponent<AudioSource>();
            Box(go, 3, 3);
            T station = go.AddComponent<T>();
            // The spawn point and the member below share local position (0, 0.5), so the member
            // starts standing on the spawn point.
            GameObject spawn = Obj(name + "Spawn", go.transform, 0, 0.5f);

            // The member string names both the object and its sprite key, for example "Granddad"
            // becomes "character_granddad".
            GameObject w = Obj(member, go.transform, 0, 0.5f);
            w.AddComponent<SpriteRenderer>().sprite = Spr("character_" + member.ToLowerInvariant());
            Animator animator = w.AddComponent<Animator>();
            worker = w.AddComponent<Worker>();

            // The bar sits 1.5 above the member and the speech bubble 2.5 above, so the bubble
            // shows higher than the bar.
            GameObject barRoot = Ui(member + "Bar", w.transform, 0, 1.5f);
            barRoot.AddComponent<Canvas>();
            OpenCharacterWindow window = barRoot.AddComponent<OpenCharacterWindow>();
            // The station type goes on the window object, and the bar holds that window.
            window.stationType = type;
            TaskProgressBar bar = barRoot.AddComponent<TaskProgressBar>();
            bar.charWindow = window;
            GameObject progress = Ui(member + "Progress", barRoot.transform);
            Image fill = Img(member + "Fill", progress.transform);
            GameObject icons = Ui(member + "Icons", barRoot.transform);
            Button levelIcon = Btn(member + "LevelIcon", icons.transform);
            // Unity throws when a tag is assigned that isn't defined in the project's tag list.
            levelIcon.gameObject.tag = "LevelIcon";
            GameObject skip = Ui(member + "Skip", barRoot.transform);
            Button skipButton = Btn(member + "SkipButton", skip.transform);
            Set(bar, "bar", progress);
            Set(bar, "fill", fill);
            Set(bar, "levelIcon", levelIcon);
            // The level label starts out as "1".
            Set(bar, "levelText", Txt(member + "Level", levelIcon.transform, "1"));
            Set(bar, "skipRoot", skip);
            Set(bar, "skipButton", skipButton);
            Set(bar, "skipCostText", Txt(member + "SkipCost", skipButton.transform));

            GameObject bubbleGo = Ui(member + "Bubble", w.transform, 0, 2.5f);
            Image bubbleImage = bubbleGo.AddComponent<Image>();
            SpeechBubble bubble = bubbleGo.AddComponent<SpeechBubble>();
            Image speech = Img(member + "Speech", bubbleGo.transform);
            Image overlay = Img(member + "SpeechOverlay", bubbleGo.transform);
            Set(bubble, "bubble", bubbleImage);
            Set(bubble, "speech", speech);
            Set(bubble, "overlaySpeech", overlay);

            Set(worker, "progressBar", bar);
            Set(worker, "speechBubble", bubble);
            Set(worker, "animator", animator);

            Set(station, "stationSprite", sprite);
            Set(station, "workerSpawnpoint", spawn.transform);
            Set(station, "defaultWorker", worker);
            Set(station, "nextStation", next);
            Set(station, "stationType", type);

            // What the member's bubble and bar show. The bubble flashes between two pictures, so
            // the last two seen (sampled every frame) are named.
            System.Collections.Generic.List<string> seen = new System.Collections.Generic.List<string>();
            Samplers.Add(() =>
            {
                // This is null unless the bubble image and the speech image are both enabled and
                // the speech image has a sprite.
                string now = bubbleImage && bubbleImage.enabled && speech.enabled && speech.sprite ? speech.sprite.name : null;
                if (now == null)
                {
                    // A hidden bubble forgets what it showed, so it starts fresh when it appears
                    // again.
                    seen.Clear();
                }
                else if (seen.Count == 0 || seen[seen.Count - 1] != now)
                {
                    // Remove then Add moves a name that is already present to the end. Flashing A,
                    // B, A turns [A, B] into [B, A], still two names. A new C then gives [B, A,
                    // C], and the oldest name is dropped to leave [A, C].
                    seen.Remove(now);
                    seen.Add(now);
                    if (seen.Count > 2)
                    {
                        seen.RemoveAt(0);
                    }
                }
            });
            Status(member, () =>
            {
                // The names are sorted so that the flash phase doesn't change the text: [B, A]
                // reads "says A B". When the overlay has a sprite, " +" and its name are added.
                string said = seen.Count == 0 ? null : "says " + string.Join(" ", seen.OrderBy(n => n)) + (overlay.sprite ? " +" + overlay.sprite.name : "");
                // A fill of 0.456 shows as "46%". The value is only given while the progress
                // object is active in the hierarchy.
                string work = progress.activeInHierarchy ? Mathf.RoundToInt(fill.fillAmount * 100) + "%" : null;
                // This is null when the bubble is quiet and the bar hidden. Otherwise whichever
                // parts exist are joined by ", ".
                return said == null && work == null ? null : string.Join(", ", new[] { said, work }.Where(x => x != null));
            });
            return station;
        }

        static Sheep MakeSheep(string name, WoolType type, float x)
        {
            // The sheep row sits at y -4, below the stations.
            GameObject go = Obj(name, world, x, -4);
            go.AddComponent<SpriteRenderer>().sprite = Spr("sheep_" + type.ToString().ToLowerInvariant());
            Box(go, 2.5f, 2.5f);
            Sheep s = go.AddComponent<Sheep>();
            // The grown-wool picture is a child placed 0.3 above the sheep, and it is handed to
            // the sheep below.
            GameObject wool = Watch(Obj(name + "Wool", go.transform, 0, 0.3f));
            wool.AddComponent<SpriteRenderer>().sprite = Spr("wool_grown");

            GameObject barRoot = Ui(name + "Bar", go.transform, 0, 1.5f);
            barRoot.AddComponent<Canvas>();
            SheepProgressBar bar = barRoot.AddComponent<SheepProgressBar>();
            GameObject progress = Ui(name + "Progress", barRoot.transform);
            Image fill = Img(name + "Fill", progress.transform);
            Text time = Txt(name + "Time", progress.transform);
            GameObject icons = Ui(name + "Icons", barRoot.transform);
            Button levelIcon = Btn(name + "LevelIcon", icons.transform);
            levelIcon.gameObject.tag = "LevelIcon";
            Text level = Txt(name + "Level", levelIcon.transform, "1");
            Image arrow = Img(name + "UpgradeArrow", icons.transform, "icon_arrow");

            // The clock button opens the skip panel; skipping closes it again.
            Button toggleButton = Btn(name + "SkipToggle", barRoot.transform);
            // The full name is needed because UnityEngine.UI, also imported, has its own Toggle.
            Lorlara.Characters.Toggle toggle = toggleButton.gameObject.AddComponent<Lorlara.Characters.Toggle>();
            toggleButton.onClick.AddListener(() => toggle.ToggleState());
            GameObject skip = Ui(name + "Skip", barRoot.transform);
            // The skip button and the ad button call the bar directly; neither goes through the
            // toggle.
            Button skipButton = Btn(name + "SkipButton", skip.transform, () => bar.SkipUsingButtons());
            Text skipCost = Txt(name + "SkipCost", skipButton.transform);
            GameObject skipAd = Btn(name + "SkipAd", skip.transform, () => bar.SkipUsingAd()).gameObject;
            // The skip panel starts closed, and the toggle is the object that opens it.
            skip.SetActive(false);
            Set(toggle, "panel", skip);

            Set(bar, "bar", progress);
            Set(bar, "fill", fill);
            Set(bar, "skipRoot", skip);
            Set(bar, "progressBarText", time);
            Set(bar, "levelDisplay", level);
            Set(bar, "toggle", toggle);
            Set(bar, "skipWithVideoAdButton", skipAd);
            Set(bar, "buttonsCostText", skipCost);
            Set(bar, "arrow", arrow);
            // A public field on the bar, assigned directly instead of through Set.
            bar.levelButton = levelIcon;

            Set(s, "woolType", type);
            Set(s, "progressBar", bar);
            Set(s, "grownWool", wool);
            return s;
        }

        static void BuildOrders()
        {
            // It also goes into the shared orderBox field, which WireProgression passes on as
            // "ordersBox".
            GameObject box = orderBox = Watch(Obj("OrderBox", orders.transform, 12, 0));
            box.AddComponent<SpriteRenderer>().sprite = Spr("order_box");
            Box(box, 2.5f, 2.5f);
            OrdersBox ordersBox = box.AddComponent<OrdersBox>();
            Set(ordersBox, "orders", orders);
            SpriteOutline outline = box.AddComponent<SpriteOutline>();
            SpriteSquash squash = box.AddComponent<SpriteSquash>();
            // The side sprite sits 0.8 to the right of the box. The extension below stands alone
            // at x 14, beside the box at 12.
            SpriteRenderer side = Obj("OrderBoxSide", box.transform, 0.8f, 0).AddComponent<SpriteRenderer>();
            GameObject boxCanvas = Ui("OrderBoxCanvas", box.transform, 0, 1.5f);
            boxCanvas.AddComponent<Canvas>();
            // The hand picture sits 1 above the box, under the canvas at 1.5.
            GameObject touchPrompt = Watch(Obj("OrderPrompt", box.transform, 0, 1));
            touchPrompt.AddComponent<SpriteRenderer>().sprite = Spr("hand");
            GameObject extension = Obj("OrderExtension", orders.transform, 14, 0);
            extension.AddComponent<SpriteRenderer>().sprite = Spr("order_extension");

            // One window with four tabs: order in, in progress, complete and waiting.
            orderWindow = Win("OrdersWindow", canvas);
            Transform t = orderWindow.transform;
            GameObject orderIn = Win("OrderIn", t);
            GameObject inProgress = Win("OrderInProgress", t);
            GameObject complete = Win("OrderComplete", t);
            GameObject waiting = Win("OrderWaiting", t);
            // Kept in a shared field because progression gets this button too.
            startOrderButton = Btn("StartOrder", orderIn.transform, "START", () => orders.StartOrder(false)).gameObject;
            Btn("OrdersClose", t, "X", () => orders.CloseUi());

            Set(orders, "settings", Load<OrderSettings>("OrderSettings"));
            // White at 40% opacity.
            Set(orders, "fadedOutColor", new Color(1, 1, 1, 0.4f));
            Set(orders, "box", box);
            Set(orders, "sideSprite", side);
            Set(orders, "boxText", Txt("OrderBoxText", boxCanvas.transform));
            Set(orders, "timeText", Txt("OrderTime", boxCanvas.transform));
            Set(orders, "touchPrompt", touchPrompt);
            Set(orders, "extension", extension);
            Set(orders, "outline", outline);
            Set(orders, "squash", squash);
            Set(orders, "uiTab", orderWindow);
            Set(orders, "orderInTab", orderIn);
            Set(orders, "orderInProgressTab", inProgress);
            Set(orders, "orderCompleteTab", complete);
            Set(orders, "orderWaitingTab", waiting);
            Image orderIcon = Img("OrderInIcon", orderIn.transform);
            Set(orders, "designIcon", orderIcon);
            // Reports the offered design's sprite name, but only while the "order in" icon is
            // visible and has a sprite.
            Status("order", () => orderIcon.gameObject.activeInHierarchy && orderIcon.sprite ? orderIcon.sprite.name : null);
            Set(orders, "orderAmountNeeded", Txt("OrderInAmount", orderIn.transform));
            Set(orders, "orderPrice", Txt("OrderInReward", orderIn.transform));
            Set(orders, "timeToCompleteWholeOrder", Txt("OrderInTime", orderIn.transform));
            Set(orders, "inProgressDesignIcon", Img("OrderProgressIcon", inProgress.transform));
            Set(orders, "inProgressDesignLeft", Txt("OrderProgressMade", inProgress.transform));
            Set(orders, "inProgressCash", Txt("OrderProgressReward", inProgress.transform));
            Set(orders, "inProgressTimeLeft", Txt("OrderProgressTime", inProgress.transform));
            // These buttons get no listener here; only the object is handed over.
            Set(orders, "collect", Btn("CollectOrder", complete.transform, "COLLECT"));
            Set(orders, "collectx2", Btn("CollectOrderX2", complete.transform, "COLLECT X2 (AD)"));
            Set(orders, "collectCoins", Txt("OrderCollectCoins", complete.transform));
            Set(orders, "remaningTimeForOrder", Txt("OrderWaitTime", waiting.transform));
            // The price text is a child of this button, so it moves and hides with it.
            Button skipWait = Btn("SkipOrderWait", waiting.transform, "SKIP");
            Set(orders, "skipWait", skipWait);
            Set(orders, "buttonPrice", Txt("SkipOrderWaitPrice", skipWait.transform));
            Set(orders, "minus30mins", Btn("OrderMinus30", waiting.transform, "-30 MIN (AD)"));
        }

        /// <summary>
        /// Hands progression the objects from BuildWorld, BuildOrders and the shared UI fields. Any
        /// of them not yet built is passed on as null, or, for the stations and workers, throws on
        /// .gameObject.
        /// </summary>
        static void WireProgression()
        {
            Set(progression, "tapPrompt", tapPrompt);
            Set(progression, "tapPromptUi", tapPromptUi);
            Set(progression, "research", research.gameObject);
            Set(progression, "spin", spin.gameObject);
            Set(progression, "dye", dye.gameObject);
            Set(progression, "knit", knit.gameObject);
            Set(progression, "qa", qa.gameObject);
            Set(progression, "sell", sell.gameObject);
            // The keys are used exactly as written. The stations go in as game objects, and so do
            // five workers; Mum is not among them.
            Set(progression, "grandad", granddad.gameObject);
            Set(progression, "dad", dad.gameObject);
            Set(progression, "gran", gran.gameObject);
            Set(progression, "mc", libby.gameObject);
            Set(progression, "brother", brother.gameObject);
            Set(progression, "characterSelection", characterSelection);
            Set(progression, "designerExitButton", designerExit);
            Set(progression, "upgradeCharacterButton", levelUpCoinsButton);
            Set(progression, "characterExitButton", characterExit);
            // The first sheep goes in twice: as its game object here and as the Sheep component
            // under "sheepScript".
            Set(progression, "sheep", sheep[0].gameObject);
            Set(progression, "buttonCurrency", buttonBar);
            Set(progression, "sheepUpgradeButton", shopSheep1);
            Set(progression, "shopExitButton", shopExit);
            Set(progression, "ordersBox", orderBox);
            Set(progression, "startOrderButton", startOrderButton);
            Set(progression, "orderPanel", orderWindow);
            Set(progression, "currencies", coinBar);
            Set(progression, "queues", queueBar);
            Set(progression, "packs", packIcons);
            Set(progression, "designsIcon", designButton);
            Set(progression, "characterIcon", characterButton);
            Set(progression, "shopIcon", shopButton);
            Set(progression, "wools", woolIcons);
            Set(progression, "levelUpButtons", levelUpBar);
            Set(progression, "sheepScript", sheep[0]);
        }

        /// <summary>
        /// The step tutorial, in the scene only when the host is started with --step-tutorial.
        /// </summary>
        static void BuildStepTutorial()
        {
            // Reads the stations, sheep[0] and many shared UI fields, so BuildWorld must already
            // have run.
            GameObject textBox = Win("TutorialTextBox", canvas);
            Text text = Txt("TutorialText", textBox.transform);
            // The next button is placed on the canvas, not inside the text box.
            Button next = Btn("TutorialNext", canvas, "NEXT");
            tutorialManager.ui = ui;
            Set(tutorialManager, "textBox", textBox);
            Set(tutorialManager, "textBoxText", text);
            Set(tutorialManager, "nextButton", next);

            StartingTutorial st = Obj("StartingTutorial").AddComponent<StartingTutorial>();
            st.camMovement = cameraMovement;
            // Each station is mapped to its family member: research to mother, spin to
            // grandfather, dye to father, knit to grandmother, sell to brother.
            st.mother = research;
            st.grandfather = spin;
            st.father = dye;
            st.grandmother = knit;
            st.qa = qa;
            st.brother = sell;
            // Each collider is looked up on the station's object. GetComponent returns null if
            // that object has no Collider2D.
            st.motherCol = research.GetComponent<Collider2D>();
            st.grandfatherCol = spin.GetComponent<Collider2D>();
            st.fatherCol = dye.GetComponent<Collider2D>();
            st.grandmotherCol = knit.GetComponent<Collider2D>();
            st.qaCol = qa.GetComponent<Collider2D>();
            st.brotherCol = sell.GetComponent<Collider2D>();
            st.firstSheep = sheep[0];
            st.coins = coinBarButton;
            st.buttons = buttonBarButton;
            // These are loaded by name here, separately from the loads in BuildWorld.
            st.sheep1 = Load<Sheep1>("Sheep1");
            st.shop = shop;
            st.sheepUpgrade = shopSheep1.GetComponent<Button>();
            st.woolStore = Load<WoolStore>("WoolStore");
            st.tapPowerData = Load<TapPower>("TapPower");
            st.tapPowerButton = tapPowerBuy.GetComponent<Button>();
            st.firstWoolIcon = woolIconObject;
            st.designer = designerWindow;
            st.woolIcon = woolIconButton;
            st.purchaseWoolUpgradeCoins = woolUpgradeCoins;
            st.purchaseWoolUpgradeButtons = woolUpgradeButtons;
            st.closeWoolUpgrade = shopExit.GetComponent<Button>();
            // The prompt is the only value given through Set; the rest are assigned to public
            // fields.
            Set(st, "prompt", tapPrompt);
        }
    }
}
