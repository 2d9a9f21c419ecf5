/*
 * Builds the family window, the shop window with its seven tabs, and the sheep page. They are
 * wired into CharacterTab, Shop, UserInterface, IapManager, PacksHolder, DailyRewardDisplay and
 * TimeSimulation through Set calls that name each member as a string. Click handlers are lambdas
 * that read the static fields when clicked, so they may name components created later in Build.
 * BoostEntryPrefab and PurchaseButton build the entries that repeat: boost entries for the shop
 * and the inventory, and purchase buttons for the shop sheep and the sheep page.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Lorlara.UI;
using static Lorlara.Host.Kit;

namespace Lorlara.Host
{
    /// <summary>
    /// The family window (CharacterTab), the shop and the sheep page.
    /// </summary>
    public static partial class GameScene
    {
        /// <summary>
        /// Kept static because BuildShop and WireGameManager hand charTab on after
        /// BuildCharacterWindow returns.
        /// </summary>
        static CharacterTab charTab;
        static Shop shop;
        static GameObject characterSelection, levelUpBar, levelUpCoinsButton, characterExit;
        static GameObject shopSheep1, shopExit, tapPowerBuy;
        static Button woolUpgradeCoins, woolUpgradeButtons;

        // Characters' slots, as OpenCharacterWindow numbers them: QA, Spin, Dye, Knit, Sell, Research.
        static readonly string[] familyNames = { "Libby", "Granddad", "Dad", "Gran", "Brother", "Mum" };
        /// <summary>
        /// Index-aligned with familyNames. The selector loop reads all four arrays at the same i up
        /// to a fixed 6, so they must keep the same order, and an array shorter than six throws
        /// IndexOutOfRangeException during the build.
        /// </summary>
        static readonly CharacterType[] familyTypes = { CharacterType.MC, CharacterType.Granddad, CharacterType.Dad, CharacterType.Grandma, CharacterType.Brother, CharacterType.Mum };
        static readonly FxClips[] selectSounds = { FxClips.Select_Mc, FxClips.Select_Grandad, FxClips.Select_Dad, FxClips.Select_Gran, FxClips.Select_Brother, FxClips.Select_Mother };
        static readonly FxClips[] levelSounds = { FxClips.LevelUp_Mc, FxClips.LevelUp_Grandad, FxClips.LevelUp_Dad, FxClips.LevelUp_Gran, FxClips.LevelUp_Brother, FxClips.LevelUp_Mum };

        /// <summary>
        /// Creates the window under the canvas and attaches CharacterTab to it. It fills the tab's
        /// text, portrait, level-up, boost-slot, inventory and particle members, then builds the
        /// six character selectors. Last, it gives UserInterface the window, the inventory and the
        /// exit button.
        /// </summary>
        static void BuildCharacterWindow()
        {
            GameObject window = Win("CharacterWindow", canvas);
            charTab = window.AddComponent<CharacterTab>();
            Transform t = window.transform;
            Set(charTab, "characterName", Txt("CharacterName", t));
            Set(charTab, "characterLevel", Txt("CharacterLevel", t));
            Set(charTab, "characterNextLevel", Txt("CharacterNextLevel", t));
            Set(charTab, "characterPortrait", Img("Portrait", t));
            Set(charTab, "speedText", Txt("SpeedLabel", t, "SPEED"));
            Set(charTab, "speed", Txt("Speed", t));
            Set(charTab, "nextSpeed", Txt("NextSpeed", t));
            // The quality label is fixed text and, unlike the speed label, is not given to
            // CharacterTab.
            Txt("QualityLabel", t, "QUALITY");
            Set(charTab, "quality", Txt("Quality", t));
            Set(charTab, "nextQuality", Txt("NextQuality", t));

            // charTab is assigned above, before these lambdas exist, and each lambda reads it only
            // when clicked.
            Button levelUpCoins = Btn("LevelUpCoins", t, () => charTab.LevelUpCoins());
            Button levelUp10 = Btn("LevelUp10", t, () => charTab.LevelUpButtons());
            levelUpCoinsButton = levelUpCoins.gameObject;
            // The first-play tutorial hides the ten-level button while it points at the coin one.
            levelUpBar = levelUp10.gameObject;
            Set(charTab, "levelUpCoins", levelUpCoins);
            Set(charTab, "levelUpCoinsText", Txt("LevelUpCoinsCost", levelUpCoins.transform));
            Set(charTab, "levelUpButtons", levelUp10);
            Set(charTab, "levelUpButtonsText", Txt("LevelUp10Cost", levelUp10.transform));

            // Two boost slots, each pulsing while it is the next free one.
            Image[] slots = new Image[2];
            ImageLightPulse[] pulses = new ImageLightPulse[2];
            // Each slot gets a child icon that starts on the boost_empty sprite. The status reader
            // below takes that icon as GetChild(0), so it has to stay the slot's first child.
            for (int i = 0; i < 2; i++)
            {
                slots[i] = Img("Boost" + (i + 1), t);
                Img("Boost" + (i + 1) + "Icon", slots[i].transform, "boost_empty");
                pulses[i] = slots[i].gameObject.AddComponent<ImageLightPulse>();
                pulses[i].targetImage = slots[i];
                pulses[i].startColour = Color.white;
                // Each pulse runs between plain white and a warm yellow, (1, 0.9, 0.5).
                pulses[i].endColour = new Color(1f, 0.9f, 0.5f);
            }
            // Returns null while the window is inactive. Otherwise it returns the two slot icons'
            // sprite names joined by one space, slot 1 first.
            Status("boosts", () => !window.activeInHierarchy ? null : string.Join(" ", slots.Select(s => s.transform.GetChild(0).GetComponent<Image>().sprite.name)));
            Set(charTab, "boost1", slots[0]);
            Set(charTab, "boost2", slots[1]);
            // The prompts are assigned directly instead of through Set, as the pulses are above.
            charTab.boostPrompt1 = pulses[0];
            charTab.boostPrompt2 = pulses[1];

            // The inventory: its first child is a header the rebuild keeps.
            Btn("InventoryButton", t, "BOOSTS", () => charTab.OpenInventory());
            GameObject inventory = Win("Inventory", t);
            GameObject inventoryContent = Ui("InventoryContent", inventory.transform);
            Txt("InventoryHeader", inventoryContent.transform, "YOUR BOOSTS");
            // This close button only deactivates the inventory object and does not go through
            // UserInterface.
            Btn("InventoryClose", inventory.transform, "X", () => inventory.SetActive(false));
            Set(charTab, "inventoryParent", inventory);
            Set(charTab, "inventoryContent", inventoryContent.transform);
            Set(charTab, "inventoryUi", BoostEntryPrefab("InventoryItem"));

            GameObject particles = Prefab("BoostParticles", false);
            particles.AddComponent<SpriteRenderer>().sprite = Spr("fx_boost");
            Set(charTab, "boostParticleEffect", particles);

            characterSelection = Ui("CharacterSelection", t);
            characterExit = Btn("CharacterExit", t, "X", () => ui.CloseTabs()).gameObject;
            // A UnityEvent calls its listeners in the order they were added, so the tabs close
            // first and the rating check runs after.
            characterExit.GetComponent<Button>().onClick.AddListener(() => rate.CheckToRate());

            Character[] characters = new Character[6];
            for (int i = 0; i < 6; i++)
            {
                // The lambda captures the variable, not its value, and a for loop's i is one
                // variable shared by all iterations. Without this copy, every selector would call
                // LoadCharacter(6).
                int id = i;
                Button select = Btn("Select" + familyNames[i], characterSelection.transform, familyNames[i].ToUpperInvariant(), () => charTab.LoadCharacter(id));
                // The On image marks the selected character. It starts hidden and is handed to the
                // character as selectionUI.
                GameObject selected = Img("Select" + familyNames[i] + "On", select.transform).gameObject;
                selected.SetActive(false);
                // Every character starts at level 1 and receives all six data tables, whatever its
                // characterType. Its portrait sprite is portrait_ followed by its lowercased name.
                characters[i] = new Character
                {
                    name = familyNames[i],
                    level = 1,
                    characterType = familyTypes[i],
                    portrait = Spr("portrait_" + familyNames[i].ToLowerInvariant()),
                    selectSound = selectSounds[i],
                    levelupSound = levelSounds[i],
                    selectionUI = selected,
                    grandpaData = Load<Grandpa>("Grandpa"),
                    dadData = Load<Dad>("Dad"),
                    grandmaData = Load<Grandma>("Grandma"),
                    mcData = Load<MC>("MC"),
                    mumData = Load<Mum>("Mum"),
                    brotherData = Load<Brother>("Brother"),
                };
            }
            // characters and ui.charTab are assigned directly, while the window, inventory and
            // exit object reach UserInterface through Set as characters, inventory and
            // characterExit.
            charTab.characters = characters;
            Set(ui, "characters", window);
            Set(ui, "inventory", inventory);
            Set(ui, "characterExit", characterExit);
            ui.charTab = charTab;
        }

        /// A boost entry (shop or inventory): a Button with NewInventoryItem, its title first.
        static GameObject BoostEntryPrefab(string name)
        {
            GameObject entry = Prefab(name, true);
            entry.AddComponent<Image>();
            entry.AddComponent<Button>();
            NewInventoryItem item = entry.AddComponent<NewInventoryItem>();
            Set(item, "title", Txt("Title", entry.transform));
            Set(item, "time", Txt("Time", entry.transform));
            Set(item, "speed", Txt("Speed", entry.transform));
            Set(item, "quality", Txt("Quality", entry.transform));
            Set(item, "price", Txt("Price", entry.transform));
            Set(item, "owned", Txt("Owned", entry.transform));
            Set(item, "icon", Img("Icon", entry.transform));
            return entry;
        }

        /// A purchase button with InventoryUI (shop sheep, sheep page).
        static Button PurchaseButton(string name, Transform parent)
        {
            Button b = Btn(name, parent);
            InventoryUI inv = b.gameObject.AddComponent<InventoryUI>();
            Set(inv, "title", Txt(name + "Title", b.transform));
            Set(inv, "action", Txt(name + "Action", b.transform));
            Set(inv, "description", Txt(name + "Description", b.transform));
            Set(inv, "cost", Txt(name + "Cost", b.transform));
            Set(inv, "currencyIcon", Img(name + "Coin", b.transform, "icon_coin").gameObject);
            Image cover = Img(name + "Locked", b.transform, "icon_lock");
            Txt(name + "LockedText", cover.transform, "LOCKED");
            Set(inv, "lockCover", cover.gameObject);
            return b;
        }

        /// <summary>
        /// Builds the shop window, its seven tab buttons and their pages. It then passes Shop and
        /// charTab references to iap, packs, dailyReward and timeSimulation, and last builds the
        /// sheep page, whose entries go to SheepManager.
        /// </summary>
        static void BuildShop()
        {
            GameObject window = Win("ShopWindow", canvas);
            shop = window.AddComponent<Shop>();
            Transform t = window.transform;
            // Like the family window's exit, this exit closes the tabs and then runs the rating
            // check, in listener order.
            shopExit = Btn("ShopExit", t, "X", () => ui.CloseTabs()).gameObject;
            shopExit.GetComponent<Button>().onClick.AddListener(() => rate.CheckToRate());

            // Tabs; the four with a highlight are indexed sheep, wool store, tap power, boosts.
            GameObject tabsRoot = Ui("ShopTabs", t);
            // ChangeTab receives the index in this array: 0 boosts, 1 sheep, 2 buttons, 3 coins, 4
            // packs, 5 wool store, 6 tap power. The HUD calls ChangeTab(2), (3) and (5) by these
            // numbers.
            string[] tabNames = { "TabBoosts", "TabSheep", "TabButtons", "TabCoins", "TabPacks", "TabWoolStore", "TabTapPower" };
            Image[] tabImages = new Image[tabNames.Length];
            GameObject[] tabHighlights = new GameObject[tabNames.Length];
            for (int i = 0; i < tabNames.Length; i++)
            {
                // A per-iteration copy of the index, so each tab button passes its own number
                // rather than the loop's final value, 7.
                int tab = i;
                Button b = Btn(tabNames[i], tabsRoot.transform, () => shop.ChangeTab(tab));
                tabImages[i] = b.GetComponent<Image>();
                tabHighlights[i] = Img(tabNames[i] + "On", b.transform).gameObject;
                tabHighlights[i].SetActive(false);
            }
            // Picks which tab images and highlights Shop receives. For example, lit[1] = 5 makes
            // TabWoolStore's image Shop's tabs[1]. The buttons, coins and packs tabs are left out
            // of both arrays, and their highlight images are only created and hidden.
            int[] lit = { 1, 5, 6, 0 };
            Set(shop, "tabs", new[] { tabImages[lit[0]], tabImages[lit[1]], tabImages[lit[2]], tabImages[lit[3]] });
            Set(shop, "highlights", new[] { tabHighlights[lit[0]], tabHighlights[lit[1]], tabHighlights[lit[2]], tabHighlights[lit[3]] });
            // Index 0 is the normal tab sprite and index 1 the selected one.
            Set(shop, "tabColors", new[] { Spr("tab_normal"), Spr("tab_selected") });
            shop.tabsRoot = tabsRoot;

            GameObject boostsTab = Win("BoostsTab", t, true);
            GameObject boostContent = Ui("BoostContent", boostsTab.transform);
            Set(shop, "boostUIElement", BoostEntryPrefab("ShopBoost"));
            Set(shop, "boostContentHolder", boostContent.transform);

            GameObject sheepTab = Win("SheepTab", t);
            // Four sheep purchase buttons go to Shop as sheep1 to sheep4 in this order; the first
            // one is also kept as shopSheep1.
            Button[] sheepButtons = new Button[4];
            for (int i = 0; i < 4; i++)
            {
                sheepButtons[i] = PurchaseButton("ShopSheep" + (i + 1), sheepTab.transform);
            }
            shopSheep1 = sheepButtons[0].gameObject;
            Set(shop, "sheep1", sheepButtons[0]);
            Set(shop, "sheep2", sheepButtons[1]);
            Set(shop, "sheep3", sheepButtons[2]);
            Set(shop, "sheep4", sheepButtons[3]);
            // Shop's sheep member receives the SheepManager, not a button.
            Set(shop, "sheep", sheepManager);

            GameObject buttonsTab = Win("ButtonsTab", t);
            GameObject[] buttonsPurchase = new GameObject[3];
            // These amounts only feed the labels. A purchase passes the product index, 0 to 2, to
            // BuyButtons, and IapManager's own buttonAmounts list is set in Singletons.
            int[] amounts = { 100, 550, 1200 };
            for (int i = 0; i < 3; i++)
            {
                // A per-iteration copy so each purchase button passes its own product index.
                int product = i;
                Button b = Btn("BuyButtons" + (i + 1), buttonsTab.transform, () => iap.BuyButtons(product));
                Img("BuyButtons" + (i + 1) + "Icon", b.transform, "icon_buttons");
                Txt("BuyButtons" + (i + 1) + "Amount", b.transform, amounts[i].ToString());
                Txt("BuyButtons" + (i + 1) + "Label", b.transform, "BUTTONS");
                Txt("BuyButtons" + (i + 1) + "Price", b.transform);
                buttonsPurchase[i] = b.gameObject;
            }
            Set(shop, "buttonsPurchase", buttonsPurchase);

            GameObject coinsTab = Win("CoinsTab", t);
            // The two arrays are index-aligned per coin product. The first product has
            // buttonsAmount 10 and timesAmount 2.5 and is labelled "10 BUTTONS"; the third has 100
            // and 27.
            int[] coinButtons = { 10, 50, 100 };
            float[] coinTimes = { 2.5f, 12.5f, 27f };
            CoinPurchase[] coinPurchases = new CoinPurchase[3];
            for (int i = 0; i < 3; i++)
            {
                Button b = Btn("CoinPurchase" + (i + 1), coinsTab.transform);
                // cp is declared inside the loop body, so each click listener calls its own
                // CoinPurchase.
                CoinPurchase cp = b.gameObject.AddComponent<CoinPurchase>();
                Set(cp, "designer", designer);
                Set(cp, "title", Txt("CoinPurchase" + (i + 1) + "Title", b.transform));
                Set(cp, "buttonsAmount", coinButtons[i]);
                Set(cp, "timesAmount", coinTimes[i]);
                Txt("CoinPurchase" + (i + 1) + "Cost", b.transform, coinButtons[i] + " BUTTONS");
                b.onClick.AddListener(() => cp.Buy());
                coinPurchases[i] = cp;
            }
            Set(shop, "coinPurchases", coinPurchases);
            // The HUD's double-coin window calls the same Buy2xCoins, so both buttons lead to one
            // purchase.
            Button x2 = Btn("X2Coins", coinsTab.transform, () => iap.Buy2xCoins());
            Set(shop, "x2CoinsButton", x2);
            Set(shop, "x2CoinPrice", Txt("X2CoinsPrice", x2.transform));
            Set(shop, "x2coinsDesc", Txt("X2CoinsDesc", x2.transform, "DOUBLE ALL COINS FOREVER"));

            GameObject packsTab = Win("PacksTab", t);
            GameObject shopPacks = Ui("ShopPacks", packsTab.transform);
            // OpenPack receives the loop index, and PacksHolder's pack list built in BuildHud uses
            // the same order. The labels here and that data must stay in step.
            string[] packNames = { "LIMITED PACK", "STARTER PACK", "PRO PACK", "EXPERT PACK", "MASTER PACK" };
            for (int i = 0; i < 5; i++)
            {
                int pack = i;
                Btn("ShopPack" + i, shopPacks.transform, packNames[i], () => packs.OpenPack(pack));
            }
            Set(shop, "packsHolder", shopPacks.transform);

            // Wool store rows, in WoolType order.
            GameObject woolStoreTab = Win("WoolStoreTab", t);
            // rows gives the object names and titles, and fieldNames gives the prefixes of Shop's
            // members. For i = 1, the row is FineWoolStore, its coin button goes to fineCoin and
            // that button's cost text to fineCoinCost.
            string[] rows = { "Wool", "FineWool", "SuperFineWool", "Silk" };
            string[] fieldNames = { "wool", "fine", "superFine", "silk" };
            for (int i = 0; i < 4; i++)
            {
                GameObject row = Ui(rows[i] + "Store", woolStoreTab.transform);
                Txt(rows[i] + "StoreTitle", row.transform, rows[i].ToUpperInvariant() + " STORE");
                Button coin = Btn(rows[i] + "UpgradeCoins", row.transform);
                Button button = Btn(rows[i] + "UpgradeButtons", row.transform);
                Text message = Txt(rows[i] + "StoreMessage", row.transform);
                // Each row's message text starts hidden.
                message.gameObject.SetActive(false);
                GameObject locked = Img(rows[i] + "StoreLocked", row.transform, "icon_lock").gameObject;
                Txt(rows[i] + "StoreLockedText", locked.transform, "LOCKED");
                // Both upgrade buttons of a row map to the same lock image in Covers.
                Covers[coin] = locked;
                Covers[button] = locked;
                Set(shop, fieldNames[i] + "Coin", coin);
                Set(shop, fieldNames[i] + "CoinCost", Txt(rows[i] + "UpgradeCoinsCost", coin.transform));
                Set(shop, fieldNames[i] + "Button", button);
                Set(shop, fieldNames[i] + "ButtonCost", Txt(rows[i] + "UpgradeButtonsCost", button.transform));
                Set(shop, fieldNames[i] + "Message", message);
                Set(shop, fieldNames[i] + "Locked", locked);
                Set(shop, fieldNames[i] + "Count", Txt(rows[i] + "StoreCount", row.transform));
                // Only the plain wool row's buttons are also kept in statics.
                if (i == 0)
                {
                    woolUpgradeCoins = coin;
                    woolUpgradeButtons = button;
                }
            }

            GameObject tapPowerTab = Win("TapPowerTab", t);
            Button tapPowerButton = Btn("TapPowerBuy", tapPowerTab.transform);
            tapPowerBuy = tapPowerButton.gameObject;
            Set(shop, "tapPowerPurchase", tapPowerButton);
            Set(shop, "tapPowerUpCost", Txt("TapPowerCost", tapPowerButton.transform));
            Txt("TapPowerLabel", tapPowerTab.transform, "TAP POWER");
            Set(shop, "curTapPower", Txt("TapPowerNow", tapPowerTab.transform));
            Set(shop, "multiplierToBuy", Txt("TapPowerNext", tapPowerTab.transform));

            // Cross-wiring once every tab exists. Shop and IapManager reference each other; packs,
            // dailyReward and timeSimulation receive charTab; timeSimulation also gets the
            // designer built by BuildWindows.
            Set(shop, "characterTab", charTab);
            Set(shop, "boostsTab", boostsTab);
            Set(shop, "sheepTab", sheepTab);
            Set(shop, "buttonsTab", buttonsTab);
            Set(shop, "coinsTab", coinsTab);
            Set(shop, "packsTab", packsTab);
            Set(shop, "woolStore", woolStoreTab);
            Set(shop, "tapPower", tapPowerTab);
            Set(shop, "iap", iap);
            Set(ui, "shop", window);
            Set(iap, "shop", shop);
            Set(iap, "packsHolder", packs);
            Set(packs, "characterTab", charTab);
            dailyReward.characterTab = charTab;
            Set(timeSimulation, "characters", charTab);
            Set(timeSimulation, "designer", designer);

            // The sheep page: an entry per sheep.
            GameObject sheepPage = Win("SheepPage", canvas);
            Txt("SheepPageTitle", sheepPage.transform, "SHEEP");
            Button[] pageButtons = new Button[4];
            for (int i = 0; i < 4; i++)
            {
                pageButtons[i] = PurchaseButton("SheepPage" + (i + 1), sheepPage.transform);
            }
            // Unlike the shop and family exits, this exit only closes the tabs and adds no rating
            // check.
            Btn("SheepPageExit", sheepPage.transform, "X", () => ui.CloseTabs());
            Set(sheepManager, "upgradeButtons", pageButtons);
            Set(ui, "sheepPage", sheepPage);
        }
    }
}
