/*
 * Builds the HUD, the production queue, the pack icons and pack window, the boost-ad window and
 * the options and achievements windows. It also builds the designer with its range and card
 * templates, and the reward, idle, rate, new-design, info-box and notification popups. BuildHud
 * runs first and creates what later steps point at, such as packs, adCanvas and queueSlots, then
 * hands its objects to UserInterface by member name. BuildWindows makes the designer, whose border
 * sprites depend on settings.Ranges being loaded, and the daily reward, whose login state it reads
 * once. The Status readers turn parts of the live UI into short text, and most of them return null
 * while their object is inactive.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Lorlara.Sprites;
using static Lorlara.Host.Kit;

namespace Lorlara.Host
{
    /// <summary>
    /// The game canvas: the HUD, the production queue, the designer and the smaller windows.
    /// </summary>
    public static partial class GameScene
    {
        /// <summary>
        /// These statics are read outside their builder: WireGameManager takes designer,
        /// rewardPopup, tapPrompt, tapPromptUi, packs, dailyReward and queueSlots, and BuildShop
        /// takes designer, packs and dailyReward.
        /// </summary>
        static Designer designer;
        static GameObject designerWindow, rewardPopup, tapPrompt, tapPromptUi;
        static PacksHolder packs;
        static DailyRewardDisplay dailyReward;
        static Queue[] queueSlots;
        static Button coinBarButton, buttonBarButton, woolIconButton;
        static GameObject woolIconObject, designButton, characterButton, shopButton, coinBar, buttonBar, queueBar, woolIcons, packIcons;
        static GameObject infoBox, orderWindow, startOrderButton, designerExit, orderBox;

        /// <summary>
        /// Builds the HUD bars, buttons and queue under a HUD root on the canvas, then the HUD's
        /// windows, and passes them to UserInterface, AdCanvas and PacksHolder. It needs ui,
        /// sheepManager, achievements, iap and options from Build and Singletons to exist already.
        /// </summary>
        static void BuildHud()
        {
            hud = Ui("HUD", canvas).transform;
            // Fade is created right after the HUD root, so as a later sibling under the canvas it
            // draws over the HUD. It starts hidden, and UserInterface gets its Image.
            GameObject fade = Img("Fade", canvas).gameObject;
            fade.SetActive(false);

            GameObject xpBar = Watch(Ui("XpBar", hud));
            Text xpLevel = Txt("XpLevel", xpBar.transform, "0");
            Text xpXp = Txt("Xp", xpBar.transform, "0");
            Image xpFill = Img("XpFill", xpBar.transform);

            // The whole coin bar is a button that opens the shop on the coins tab, while its +
            // child opens the double-coin window. The button bar below mirrors this with the
            // buttons tab and the button window.
            coinBar = Watch(Ui("CoinBar", hud));
            coinBar.AddComponent<Image>();
            coinBarButton = coinBar.AddComponent<Button>();
            GameObject coinsWindow = Ui("CoinsWindow", coinBar.transform);
            Text coins = Txt("Coins", coinsWindow.transform, "0");
            Btn("MoreCoins", coinBar.transform, "+", () => ui.OpenDoubleCoinWindow());

            buttonBar = Watch(Ui("ButtonBar", hud));
            buttonBar.AddComponent<Image>();
            buttonBarButton = buttonBar.AddComponent<Button>();
            GameObject buttonsWindow = Ui("ButtonsWindow", buttonBar.transform);
            Text buttons = Txt("Buttons", buttonsWindow.transform, "0");
            GameObject buttonButton = Btn("GetButtons", buttonBar.transform, "+", () => ui.OpenButtonWindow()).gameObject;

            // The coin and button bars take to the shop's coins and buttons tabs.
            coinBarButton.onClick.AddListener(() => { ui.OpenShop(); shop.ChangeTab(3); });
            // By their place in BuildShop's tabNames, ChangeTab(2) here is TabButtons and
            // ChangeTab(3) on the line before is TabCoins.
            buttonBarButton.onClick.AddListener(() => { ui.OpenShop(); shop.ChangeTab(2); });

            woolIcons = Watch(Ui("WoolIcons", hud));
            // Wool kinds in WoolType order, matching the wool store rows. Index i gives the text,
            // animator and icon that UserInterface receives for wool, fine wool, super fine wool
            // and silk.
            string[] woolNames = { "Wool", "FineWool", "SuperFineWool", "Silk" };
            Text[] woolTexts = new Text[4];
            Animator[] woolAnims = new Animator[4];
            GameObject[] woolIconObjects = new GameObject[4];
            for (int i = 0; i < 4; i++)
            {
                Button icon = Btn(woolNames[i] + "Icon", woolIcons.transform);
                woolAnims[i] = icon.gameObject.AddComponent<Animator>();
                woolTexts[i] = Txt(woolNames[i] + "Amount", icon.transform, "0/0");
                woolIconObjects[i] = icon.gameObject;
                // A wool icon opens the wool store.
                icon.onClick.AddListener(() => { ui.OpenShop(); shop.ChangeTab(5); });
            }
            // The first icon and its Button are also kept in statics.
            woolIconObject = woolIconObjects[0];
            woolIconButton = woolIconObject.GetComponent<Button>();

            designButton = Watch(Btn("DesignButton", hud, "DESIGN", () => ui.OpenDesigner()).gameObject);
            characterButton = Watch(Btn("CharacterButton", hud, "FAMILY", () => ui.OpenCharacters()).gameObject);
            GameObject sheepButton = Watch(Btn("SheepButton", hud, "SHEEP", () => ui.OpenSheepPage()).gameObject);
            shopButton = Watch(Btn("ShopButton", hud, "SHOP", () => ui.OpenShop()).gameObject);
            GameObject optionsButton = Watch(Btn("OptionsButton", hud, "OPTIONS", () => ui.OpenOptionsWindow()).gameObject);
            Btn("AchievementsButton", hud, "ACHIEVEMENTS", () => ui.OpenAchievmentsWindow());

            // Production queue: slot 1 shows, each unlocked slot reveals the next.
            queueBar = Watch(Ui("QueueBar", hud));
            // Costs and currencies are index-aligned per slot. Slots 1 and 2 cost 0 coins, slot 3
            // costs 20 buttons, slot 4 costs 250 coins and slot 5 costs 1000 coins. The array
            // length sets the slot count.
            int[] costs = { 0, 0, 20, 250, 1000 };
            Currency[] currencies = { Currency.Coins, Currency.Coins, Currency.Buttons, Currency.Coins, Currency.Coins };
            queueSlots = new Queue[costs.Length];
            for (int i = 0; i < costs.Length; i++)
            {
                Button slot = Btn("QueueSlot" + (i + 1), queueBar.transform);
                // The item image is the first child made on the slot, which is why the status
                // reader finds it as GetChild(0). It starts hidden, and the delete icon starts
                // disabled.
                Image item = Img("QueueSlot" + (i + 1) + "Item", slot.transform);
                item.gameObject.SetActive(false);
                Image delete = Img("QueueSlot" + (i + 1) + "Delete", slot.transform, "icon_delete");
                delete.enabled = false;
                Queue q = slot.gameObject.AddComponent<Queue>();
                // queueNumber is 0-based and goes through Set; the other members are assigned
                // directly. ui was set in Build before this runs, so userInterface is not null.
                Set(q, "queueNumber", i);
                q.userInterface = ui;
                q.currency = currencies[i];
                q.cost = costs[i];
                q.unlockedIcon = Spr("queue_unlocked");
                q.lockedIcon = Spr("queue_locked");
                q.deleteIcon = delete;
                queueSlots[i] = q;
                // Each slot from the second on starts inactive and becomes the previous slot's
                // nextQueue. With five slots, only QueueSlot1 is active at build time, and slot 4
                // is linked only from slot 3.
                if (i > 0)
                {
                    queueSlots[i - 1].nextQueue = slot.gameObject;
                    slot.gameObject.SetActive(false);
                }
            }
            // Lists only active slots that still exist; the q test drops destroyed components. A
            // slot showing its locked sprite reads as [locked 20 buttons] for slot 3. A slot with
            // an item reads as that sprite's name in brackets, plus the refund hint while the
            // delete icon is on. Anything else reads as [empty].
            Status("queue", () => !queueBar.activeInHierarchy ? null : string.Join(" ", queueSlots.Where(q => q && q.gameObject.activeInHierarchy).Select(q =>
            {
                Image slotImage = q.GetComponent<Image>();
                GameObject item = q.transform.GetChild(0).gameObject;
                if (slotImage.sprite == q.lockedIcon)
                {
                    return "[locked " + q.cost + " " + q.currency.ToString().ToLowerInvariant() + "]";
                }
                return item.activeInHierarchy && item.GetComponent<Image>().sprite ? "[" + item.GetComponent<Image>().sprite.name + (q.deleteIcon.enabled ? " (tap again to refund)" : "") + "]" : "[empty]";
            })));

            // Packs: the timed pack and the four others, each opening the pack window.
            packIcons = Watch(Ui("PackIcons", hud));
            // PacksHolder sits on the pack icons object. BuildShop and WireGameManager hand on
            // this same packs reference.
            packs = packIcons.AddComponent<PacksHolder>();
            GameObject packList = Ui("PackList", packIcons.transform);
            Text timedPackCountdown = null;
            // Five pack buttons pass their index to OpenPack. Only pack 0 gets a countdown text,
            // which packs receives as timedPackCountdown.
            for (int i = 0; i < 5; i++)
            {
                int pack = i;
                Button b = Btn("Pack" + i, packList.transform, () => packs.OpenPack(pack));
                if (i == 0)
                {
                    timedPackCountdown = Txt("TimedPackTime", b.transform);
                }
            }

            // adCanvas is still null at this point. The lambda reads the static when clicked, by
            // which time it has been created further down.
            GameObject boostButton = Watch(Btn("BoostButton", hud, "2X COINS", () => adCanvas.OpenBoostWindow()).gameObject);
            GameObject boostOn = Watch(Ui("BoostOn", hud));
            Txt("BoostOnText", boostOn.transform, "2X COINS ACTIVE!");
            // The active-boost notice starts hidden and is handed to adCanvas as
            // boostOnNotification.
            boostOn.SetActive(false);

            // Windows of the HUD.
            GameObject sellNotification = Win("SellNotification", canvas);
            Txt("SellNotificationText", sellNotification.transform);

            GameObject queuePurchase = Win("QueuePurchaseWindow", canvas);
            Txt("QueuePurchaseText", queuePurchase.transform, "UNLOCK A QUEUE SLOT");
            // The two buy buttons and their cost texts go to UserInterface below under the queue
            // purchase names.
            Button queueCoins = Btn("QueueBuyCoins", queuePurchase.transform);
            Text queueCoinsText = Txt("QueueBuyCoinsCost", queueCoins.transform);
            Button queueButtons = Btn("QueueBuyButtons", queuePurchase.transform);
            Text queueButtonsText = Txt("QueueBuyButtonsCost", queueButtons.transform);
            Btn("QueuePurchaseClose", queuePurchase.transform, "X", () => ui.CloseQueuePurchaseWindow());

            GameObject doubleCoin = Win("DoubleCoinWindow", canvas);
            Txt("DoubleCoinText", doubleCoin.transform, "DOUBLE ALL COINS FOREVER!");
            Btn("DoubleCoinBuy", doubleCoin.transform, "BUY", () => iap.Buy2xCoins());
            Btn("DoubleCoinClose", doubleCoin.transform, "X", () => ui.CloseDoubleCoinWindow());

            GameObject buttonWindow = Win("ButtonWindow", canvas);
            Txt("ButtonWindowText", buttonWindow.transform, "NEED MORE BUTTONS?");
            // Same route as the button bar: open the shop, then switch to tab 2.
            Btn("ButtonWindowShop", buttonWindow.transform, "TO THE SHOP", () => { ui.OpenShop(); shop.ChangeTab(2); });
            Btn("ButtonWindowClose", buttonWindow.transform, "X", () => ui.CloseTabs());

            GameObject optionsWindow = Win("OptionsWindow", canvas);
            Txt("OptionsTitle", optionsWindow.transform, "OPTIONS");
            Slider music = Ui("MusicSlider", optionsWindow.transform).AddComponent<Slider>();
            Slider fxSlider = Ui("FxSlider", optionsWindow.transform).AddComponent<Slider>();
            // Each listener ignores the new value v and passes its slider to Options instead.
            music.onValueChanged.AddListener(v => options.UpdateMusic(music));
            fxSlider.onValueChanged.AddListener(v => options.UpdateFx(fxSlider));
            Btn("ResetProgress", optionsWindow.transform, "RESET PROGRESS", () => gm.ResetProgress());
            Btn("OptionsExit", optionsWindow.transform, "X", () => ui.CloseTabs());
            options.musicSlider = music;
            options.fxSlider = fxSlider;
            // Both channels get the same bounds, a minimum of -30 and a maximum of 0.
            options.minMusicVol = -30;
            options.minFxVol = -30;
            options.maxMusicVol = 0;
            options.maxFxVol = 0;
            AudioMixer mixer = options.mixer = new AudioMixer();
            // Reads MusicVol and FxVol from the mixer while the options window is shown. When
            // GetFloat returns false the value reads as unset; otherwise it is formatted with at
            // most one decimal, so -30 gives "-30 dB" and -7.5 gives "-7.5 dB".
            Status("sound", () => !optionsWindow.activeInHierarchy ? null : string.Join(", ", new[] { "MusicVol", "FxVol" }.Select(p =>
                p + " " + (mixer.GetFloat(p, out float db) ? db.ToString("0.#") + " dB" : "unset"))));

            GameObject achievementsWindow = Win("AchievementsWindow", canvas);
            Txt("AchievementsTitle", achievementsWindow.transform, "ACHIEVEMENTS");
            Set(achievements, "window", achievementsWindow);

            // Hands the HUD to UserInterface by member name. productionQueue and
            // productionQueueIcon both receive queueBar, and queueIcons receives an empty array.
            Set(ui, "coins", coins);
            Set(ui, "coinsWindow", coinsWindow);
            Set(ui, "buttonsWindow", buttonsWindow);
            Set(ui, "coinsWindowScaleCurve", Curve(0, 1, 0.5f, 1.2f, 1, 1));
            Set(ui, "buttons", buttons);
            Set(ui, "wool", woolTexts[0]);
            Set(ui, "fineWool", woolTexts[1]);
            Set(ui, "superFineWool", woolTexts[2]);
            Set(ui, "silk", woolTexts[3]);
            Set(ui, "fade", fade.GetComponent<Image>());
            Set(ui, "sellNotification", sellNotification);
            Set(ui, "productionQueue", queueBar);
            Set(ui, "sheepManager", sheepManager);
            Set(ui, "productionQueueIcon", queueBar);
            Set(ui, "buttonWindow", buttonWindow);
            Set(ui, "optionsWindow", optionsWindow);
            // achivementsWindow receives the AchievementManager component, not the window object;
            // the window itself went to the manager just above.
            Set(ui, "achivementsWindow", achievements);
            Set(ui, "xpLevel", xpLevel);
            Set(ui, "xpXp", xpXp);
            Set(ui, "xpFill", xpFill);
            Set(ui, "levelIcon", Spr("icon_level"));
            Set(ui, "queueIcons", new Button[0]);
            Set(ui, "queuePurchaseWindow", queuePurchase);
            Set(ui, "queueButtonPurchaseButton", queueButtons);
            Set(ui, "queueCoinPurchaseButton", queueCoins);
            Set(ui, "queueButtonPurchaseText", queueButtonsText);
            Set(ui, "queueCoinPurchaseText", queueCoinsText);
            Set(ui, "doubleCoinWindow", doubleCoin);
            Set(ui, "packs", packs);
            Set(ui, "woolIconAnim1", woolAnims[0]);
            Set(ui, "woolIconAnim2", woolAnims[1]);
            Set(ui, "woolIconAnim3", woolAnims[2]);
            Set(ui, "woolIconAnim4", woolAnims[3]);
            Set(ui, "xpBar", xpBar);
            Set(ui, "coinBar", coinBar);
            Set(ui, "buttonBar", buttonBar);
            Set(ui, "queBar", queueBar);
            Set(ui, "optionsButton", optionsButton);
            Set(ui, "designButton", designButton);
            Set(ui, "characterButton", characterButton);
            Set(ui, "sheepButton", sheepButton);
            Set(ui, "shopButton", shopButton);
            Set(ui, "buttonButton", buttonButton);
            Set(ui, "woolIcons", woolIcons);
            Set(ui, "woolIcon", woolIconObjects[0]);
            Set(ui, "fineWoolIcon", woolIconObjects[1]);
            Set(ui, "superFineWoolIcon", woolIconObjects[2]);
            Set(ui, "silkIcon", woolIconObjects[3]);
            Set(ui, "packIcons", packIcons);
            Set(ui, "boostButton", boostButton);

            // The boost ad.
            adCanvas = Ui("AdCanvas", canvas).AddComponent<AdCanvas>();
            GameObject boostWindow = Win("BoostWindow", canvas);
            Txt("BoostWindowText", boostWindow.transform, "WATCH AN AD TO DOUBLE YOUR COINS FOR 2 HOURS!");
            Btn("WatchAd", boostWindow.transform, "WATCH", () => adCanvas.WatchAdForBoost());
            Btn("BoostWindowClose", boostWindow.transform, "X", () => adCanvas.CloseBoostWindow());
            Set(adCanvas, "boostButton", boostButton);
            Set(adCanvas, "boostScreen", boostWindow);
            Set(adCanvas, "boostOnNotification", boostOn);

            // The pack window.
            GameObject packWindow = Win("PackWindow", canvas);
            // Seven texts in packTextNames order, from index 0 (title) to index 6 (price). They
            // are passed to packs below by those indexes.
            Text[] packTexts = new Text[7];
            string[] packTextNames = { "PackTitle", "PackButtons", "PackCoins", "PackChocolate", "PackCoffee", "PackBananas", "PackPrice" };
            for (int i = 0; i < packTexts.Length; i++)
            {
                packTexts[i] = Txt(packTextNames[i], packWindow.transform);
            }
            Button buyPack = Btn("BuyPack", packWindow.transform, "BUY", () => packs.BuyPack());
            // The pack window's close button only deactivates the window.
            Btn("PackWindowClose", packWindow.transform, "X", () => packWindow.SetActive(false));
            // Five packs in the same order as the pack button indexes here and the pack labels in
            // BuildShop. Each price is a plain string.
            Set(packs, "packs", new[]
            {
                new Pack { packName = "LIMITED PACK", coins = 2000, buttons = 50, chocolateBars = 1, coffee = 1, bananas = 1, price = "0.99" },
                new Pack { packName = "STARTER PACK", coins = 5000, buttons = 100, chocolateBars = 2, coffee = 2, bananas = 2, price = "1.99" },
                new Pack { packName = "PRO PACK", coins = 25000, buttons = 300, chocolateBars = 5, coffee = 5, bananas = 5, price = "4.99" },
                new Pack { packName = "EXPERT PACK", coins = 100000, buttons = 800, chocolateBars = 10, coffee = 10, bananas = 10, price = "9.99" },
                new Pack { packName = "MASTER PACK", coins = 500000, buttons = 2000, chocolateBars = 20, coffee = 20, bananas = 20, price = "19.99" },
            });
            Set(packs, "ui", ui);
            Set(packs, "timedPackCountdown", timedPackCountdown);
            Set(packs, "packsList", packList);
            Set(packs, "packWindow", packWindow);
            Set(packs, "packListHolder", packList.transform);
            Set(packs, "titleText", packTexts[0]);
            Set(packs, "buttonsText", packTexts[1]);
            Set(packs, "coinsText", packTexts[2]);
            Set(packs, "chocolateText", packTexts[3]);
            Set(packs, "coffeeText", packTexts[4]);
            Set(packs, "bananaText", packTexts[5]);
            Set(packs, "priceText", packTexts[6]);
            Set(packs, "button", buyPack);
            Set(packs, "iap", iap);
        }

        /// <summary>
        /// Builds the tap prompts, the designer with its templates, and the reward, idle, rate,
        /// new-design, info-box and notification popups. It hands each of them to the components
        /// that show them.
        /// </summary>
        static void BuildWindows()
        {
            // Tap prompts: the world hand bobs on its first child, the UI hand is a canvas image.
            tapPrompt = Prefab("TapPrompt", false);
            GameObject hand = Obj("Hand", tapPrompt.transform);
            hand.AddComponent<SpriteRenderer>().sprite = Spr("hand");
            hand.AddComponent<SpriteFloat>();
            tapPromptUi = Prefab("TapPromptUI", true);
            tapPromptUi.AddComponent<Image>().sprite = Spr("hand");

            // Designer: a button per range, a page of design cards per range.
            designerWindow = Win("DesignerWindow", canvas);
            designer = designerWindow.AddComponent<Designer>();
            GameObject rangeButtons = Ui("RangeButtons", designerWindow.transform);
            GameObject scroll = Ui("DesignScroll", designerWindow.transform);
            ScrollRect scrollRect = scroll.AddComponent<ScrollRect>();
            GameObject designContent = Ui("DesignPages", scroll.transform);
            designerExit = Btn("DesignerExit", designerWindow.transform, "X", () => ui.CloseTabs()).gameObject;
            designerExit.GetComponent<Button>().onClick.AddListener(() => rate.CheckToRate());

            // The range button template carries a title text and a border image.
            GameObject rangeButton = Prefab("RangeButton", true);
            rangeButton.AddComponent<Image>();
            rangeButton.AddComponent<Button>();
            Txt("Title", rangeButton.transform);
            Img("Border", rangeButton.transform);

            // Empty template for one range's page of design cards.
            GameObject rangeContent = Prefab("RangeContent", true);

            // The design card template: each child is created and handed to DesignUI by member
            // name, and the card's own Animator goes in as animator.
            GameObject card = Prefab("DesignCard", true);
            card.AddComponent<Image>();
            Animator cardAnimator = card.AddComponent<Animator>();
            DesignUI designUi = card.AddComponent<DesignUI>();
            Button action = Btn("Button", card.transform);
            Button showButton = Btn("ShowButton", card.transform);
            Set(designUi, "title", Txt("Title", card.transform));
            Set(designUi, "sellingPrice", Txt("Price", card.transform));
            Set(designUi, "produceResearch", Txt("Stage", card.transform));
            Set(designUi, "produceResearchTaps", Txt("Taps", card.transform));
            GameObject lockedOverlay = Ui("LockedOverlay", card.transform);
            Set(designUi, "lockedOverlay", lockedOverlay);
            Set(designUi, "lockedText", Txt("LockedText", lockedOverlay.transform));
            Set(designUi, "icon", Img("Icon", card.transform));
            Set(designUi, "button", action);
            Set(designUi, "showButton", showButton);
            Set(designUi, "actionText", Txt("Action", card.transform));
            Set(designUi, "costText", Txt("Cost", card.transform));
            Set(designUi, "costIcon", Img("CostIcon", card.transform));
            Set(designUi, "lockedMessage", Txt("LockedMessage", card.transform));
            Set(designUi, "lockedSprite", Spr("card_locked"));
            Set(designUi, "researchSprite", Spr("card_research"));
            Set(designUi, "unlockedSprite", Spr("card_unlocked"));
            // Four wool icons in WoolType order, the same order as the HUD wool icons.
            Set(designUi, "woolIcons", new[] { Spr("icon_wool"), Spr("icon_finewool"), Spr("icon_superfinewool"), Spr("icon_silk") });
            Set(designUi, "coinIcon", Spr("icon_coin"));
            Set(designUi, "animator", cardAnimator);

            // One border sprite per row of the Ranges table: with three ranges the names are
            // range_border_0, range_border_1 and range_border_2. This reads settings.Ranges, which
            // Build loads before calling this method.
            int rangeCount = settings.Ranges.dataArray.Length;
            Sprite[] borders = new Sprite[rangeCount];
            for (int i = 0; i < rangeCount; i++)
            {
                borders[i] = Spr("range_border_" + i);
            }
            Set(designer, "scrollRect", scrollRect);
            Set(designer, "designRangeContent", rangeContent);
            Set(designer, "rangeButtonUI", rangeButton);
            Set(designer, "designRangeButtonParent", rangeButtons.transform);
            Set(designer, "designUi", card);
            Set(designer, "designRangeConentParent", designContent.transform);
            Set(designer, "uiManager", ui);
            // Black at 35 percent alpha.
            Set(designer, "lockedColor", new Color(0, 0, 0, 0.35f));
            Set(designer, "rangeButtonBorderLines", borders);
            Set(designer, "rangeButtonNormal", Spr("range_normal"));
            Set(designer, "rangeButtonPressed", Spr("range_pressed"));
            Set(ui, "designer", designerWindow);
            ui.designerScrollRect = scrollRect;

            // The reward for coming back after a day, shown before the time-away popup.
            rewardPopup = Win("RewardPopup", canvas);
            dailyReward = rewardPopup.AddComponent<DailyRewardDisplay>();
            // The login state as the game is opened: first, early (same day) or on time (a new day).
            LoginState login = rewardPopup.AddComponent<DailyReward>().GetLoginType();
            // GetLoginType was called once above, so this status reports that captured value and
            // does not check again.
            Status("login", () => login.ToString());
            dailyReward.rewardTextDisplay = Txt("RewardText", rewardPopup.transform);
            // The same GameObject becomes both the display's rewardIconRoot and the local gifts
            // used by the status reader.
            GameObject gifts = dailyReward.rewardIconRoot = Ui("RewardIcons", rewardPopup.transform);
            // While the gift root is shown, lists the sprite name of each child image in child
            // order.
            Status("gift", () => !gifts.activeInHierarchy ? null : string.Join(" ", Enumerable.Range(0, gifts.transform.childCount)
                .Select(i => gifts.transform.GetChild(i).GetComponent<Image>().sprite.name)));
            // Hides the popup, plays the close sound and then calls AllowPopup on timeSimulation,
            // in that order.
            Btn("RewardClose", rewardPopup.transform, "OK", () =>
            {
                rewardPopup.SetActive(false);
                gm.PlayCloseSound();
                timeSimulation.AllowPopup();
            });

            GameObject idleAlert = Win("IdleAlert", canvas);
            // The text holds three composite-format placeholders, the third placed right after
            // "item". It goes to timeSimulation as idleAlertText.
            Text idleText = Txt("IdleAlertText", idleAlert.transform, "Welcome back! You were away for {0}. The family sold {1} item{2} while you were gone.");
            Btn("IdleAlertClose", idleAlert.transform, "OK", () => { idleAlert.SetActive(false); gm.PlayCloseSound(); });
            Set(timeSimulation, "idleAlert", idleAlert);
            Set(timeSimulation, "idleAlertText", idleText);

            GameObject rateWindow = Win("RateWindow", canvas);
            Txt("RateText", rateWindow.transform, "ENJOYING LORLARA? RATE US FOR A GIFT!");
            Btn("RateButton", rateWindow.transform, "RATE", () => rate.RateTheApp());
            Btn("RateLater", rateWindow.transform, "LATER", () => rate.Later());
            // The rate window buttons call RateApp, which receives the window as rateMyAppWindow.
            Set(rate, "rateMyAppWindow", rateWindow);

            // The new design popup; its root is the button that closes it and opens the designer.
            newItem = Ui("NewItem", canvas).AddComponent<CallNewItem>();
            GameObject newItemRoot = Win("NewItemPopup", newItem.transform);
            // Clicking anywhere on the popup root calls Recall on CallNewItem.
            newItemRoot.AddComponent<Button>().onClick.AddListener(() => newItem.Recall());
            newItem.root = newItemRoot;
            newItem.background = newItemRoot.GetComponent<Image>();
            newItem.anim = newItemRoot.AddComponent<Animator>();
            // The animator is added disabled at build time.
            newItem.anim.enabled = false;
            newItem.iconDisplay = Img("NewItemIcon", newItemRoot.transform);
            Txt("NewItemText", newItemRoot.transform, "NEW DESIGN UNLOCKED!");

            // The first-play tutorial's info box.
            infoBox = Win("InfoBox", canvas);
            Text infoText = Txt("InfoBoxText", infoBox.transform);
            // The info box and its text belong to PlayerProgression.
            Set(progression, "infoBox", infoBox);
            Set(progression, "infoBoxText", infoText);

            // In-game notification cards slide down from the top.
            GameObject cardPrefab = Prefab("NotificationCard", true);
            NotificationCard noteCard = cardPrefab.AddComponent<NotificationCard>();
            noteCard.button = Btn("CardButton", cardPrefab.transform);
            noteCard.icon = Img("CardIcon", cardPrefab.transform);
            noteCard.info = Txt("CardText", cardPrefab.transform);
            // Card motion values: smoothTime 0.3, decayTime 8, and an off-screen position 200
            // units up on y.
            noteCard.smoothTime = 0.3f;
            noteCard.decayTime = 8f;
            noteCard.offScreenPos = new Vector3(0, 200, 0);
            notifications.notificationPrefab = cardPrefab;
            // Manager settings for stacked cards: cardHeightOffset 60, allowNotifcationsAfter 1,
            // and direction Vector3.down.
            notifications.cardHeightOffset = 60;
            notifications.allowNotifcationsAfter = 1;
            notifications.direction = Vector3.down;
        }
    }
}
