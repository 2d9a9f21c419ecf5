using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Lorlara.UI
{
    public class UserInterface : MonoBehaviour
    {
        [SerializeField] private Text coins             = null;
        [SerializeField] private GameObject coinsWindow = null;

        [SerializeField] private GameObject buttonsWindow   = null;
        [SerializeField] private AnimationCurve coinsWindowScaleCurve = null;
        [SerializeField] private Text buttons               = null;
        [SerializeField] private Text wool                  = null;
        [SerializeField] private Text fineWool              = null;
        [SerializeField] private Text superFineWool         = null;
        [SerializeField] private Text silk                  = null;
        [SerializeField] private Image fade                 = null;
        [SerializeField] private GameObject designer        = null;
        private Designer designerScript                     = null;
        [SerializeField] private GameObject characters      = null;
        [SerializeField] private GameObject sellNotification= null;
        [SerializeField] private Button sellShareButton     = null;
        [SerializeField] private GameObject productionQueue = null;
        [SerializeField] private GameObject sheepPage       = null;
        [SerializeField] private SheepManager sheepManager  = null;
        [SerializeField] private GameObject productionQueueIcon = null;
        [SerializeField] private GameObject shop                = null;
        [SerializeField] private GameObject buttonWindow        = null;
        [SerializeField] private GameObject optionsWindow       = null;
        [SerializeField] private AchievementManager achivementsWindow   = null;

        [SerializeField] private Text xpLevel   = null;
        [SerializeField] private Text xpXp     = null;
        [SerializeField] private Image xpFill   = null;

        [SerializeField] private Sprite levelIcon = null;

        [SerializeField] private Button[] queueIcons                = null;

        [SerializeField] private GameObject queuePurchaseWindow     = null;
        [SerializeField] private Button queueButtonPurchaseButton   = null;
        [SerializeField] private Button queueCoinPurchaseButton     = null;
        [SerializeField] private Text queueButtonPurchaseText       = null;
        [SerializeField] private Text queueCoinPurchaseText         = null;

        [SerializeField] private GameObject doubleCoinWindow        = null;

        [SerializeField] private PacksHolder packs                  = null;
        [SerializeField] private GameObject inventory               = null;
        [SerializeField] private GameObject characterExit           = null;

        public CharacterTab charTab;

        WaitForSeconds fourSeconds;
        Coroutine purchaseNotification;

        [SerializeField] private Animator woolIconAnim1 = null;
        [SerializeField] private Animator woolIconAnim2 = null;
        [SerializeField] private Animator woolIconAnim3 = null;
        [SerializeField] private Animator woolIconAnim4 = null;


        public ScrollRect designerScrollRect;

        /*#########################
        ##  UI Overlay Menus   ##
        #########################*/

        [SerializeField, Header("UI Overlay")]
        GameObject xpBar = null;
        [SerializeField]
        GameObject coinBar = null;
        [SerializeField]
        GameObject buttonBar = null;
        [SerializeField]
        GameObject queBar = null;
        [SerializeField]
        GameObject optionsButton = null;
        [SerializeField]
        GameObject designButton = null;
        [SerializeField]
        GameObject characterButton = null;
        [SerializeField]
        GameObject sheepButton = null;
        [SerializeField]
        GameObject shopButton = null;
        [SerializeField]
        GameObject buttonButton = null;
        [SerializeField]
        GameObject firstResearchButton = null;

        [SerializeField]
        GameObject woolIcons = null;

        [SerializeField]
        GameObject woolIcon = null;

        [SerializeField]
        GameObject fineWoolIcon = null;

        [SerializeField]
        GameObject superFineWoolIcon = null;

        [SerializeField]
        GameObject silkIcon = null;

        [SerializeField]
        GameObject packIcons = null;

        [SerializeField]
        GameObject boostButton = null;



        private bool tabOpen = false;

        private int currentLevel = 0;
        private int groundXp = 0;
        private int targetXp = 0;
        Levels levels;

        private Vector3 scaleFactor;
        
        private Coroutine coinWindowPulse;  // Holds the current coroutine running for the coin window
        private Coroutine buttonWindowPulse;  // Holds the current coroutine running for the button window

        private void Awake()
        {
            this.designerScript = designer.GetComponent<Designer>();
        }

        // Use this for initialization
        void Start()
        {
            this.levels = GameManager.Instance.Settings.Levels;

            SetXp(GameManager.Instance.Xp);
            scaleFactor = new Vector3(1, 1, 1);

            fourSeconds = new WaitForSeconds(4f);
        }

        public Shop GetShop()
        {
            return shop.GetComponent<Shop>();
        }

        public void SetXp(int value)
        {
            xpXp.text = value.ToString("0");

            // check if its greater than last level requirements
            if (value >= this.targetXp && this.levels != null)
            {
                UpdateLevelInfo(value);
            }

            xpLevel.text = currentLevel.ToString();

            

            int currentXpInLevel = value - this.groundXp;
            int targetXpInLevel = this.targetXp - this.groundXp;

            xpFill.fillAmount = (float)currentXpInLevel / targetXpInLevel;
        }

        private void UpdateLevelInfo(int xp)
        {
            for (int i = 1; i < this.levels.dataArray.Length; i++)
            {
                if (xp < this.levels.dataArray[i].Xpneeded)
                {
                    this.currentLevel = i - 1;
                    this.groundXp = Mathf.RoundToInt(this.levels.dataArray[i - 1].Xpneeded);
                    this.targetXp = Mathf.RoundToInt(this.levels.dataArray[i].Xpneeded);
                    return;
                }
            }
            // Past the last level's xp: the top level, with the bar full.
            this.currentLevel = this.levels.dataArray.Length - 1;
            this.groundXp = 0;
            this.targetXp = Mathf.RoundToInt(this.levels.dataArray[this.levels.dataArray.Length - 1].Xpneeded);
        }

        public void SetCoins(int value)
        {
            coins.text = NumberDisplay.GetDisplay(value);

            RefreshDesigner();
        }

        public void SetButtons(int value)
        {
            buttons.text = value.ToString();
        }

        public void SetWool(WoolType woolType, int value)
        {
            switch (woolType)
            {
                case (WoolType.Wool):
                default:
                    wool.text = value.ToString() + "/" + GameManager.Instance.MaxWool;
                    break;
                case (WoolType.FineWool):
                    fineWool.text = value.ToString() + "/" + GameManager.Instance.MaxFineWool;
                    break;
                case (WoolType.SuperFineWool):
                    superFineWool.text = value.ToString() + "/" + GameManager.Instance.MaxSuperFineWool;
                    break;
                case (WoolType.Silk):
                    silk.text = value.ToString() + "/" + GameManager.Instance.MaxSilkWool;
                    break;
            }
            RefreshDesigner();
        }

        public void PlayWoolAnimation(WoolType woolType, bool grow)
        {
            switch (woolType)
            {
                case (WoolType.Wool):
                default:
                    woolIconAnim1.SetTrigger(grow ? "Gain" : "Lose");
                    break;
                case (WoolType.FineWool):
                    woolIconAnim2.SetTrigger(grow ? "Gain" : "Lose");
                    break;
                case (WoolType.SuperFineWool):
                    woolIconAnim3.SetTrigger(grow ? "Gain" : "Lose");
                    break;
                case (WoolType.Silk):
                    woolIconAnim4.SetTrigger(grow ? "Gain" : "Lose");
                    break;

            }
        }

        public void RefreshWoolDisplay()
        {
            wool.text = GameManager.Instance.Wool + "/" + GameManager.Instance.MaxWool;
            fineWool.text = GameManager.Instance.FineWool + "/" + GameManager.Instance.MaxFineWool;
            superFineWool.text = GameManager.Instance.SuperFineWool + "/" + GameManager.Instance.MaxSuperFineWool;
            silk.text = GameManager.Instance.Silk + "/" + GameManager.Instance.MaxSilkWool;
        }

        public Designer GetDesigner()
        {
            return designerScript;
        }

        public void OpenDesigner()
        {
            if (tabOpen)
                CloseTabs(false);

            GameManager.Instance.Paused = true;
            designer.SetActive(true);
            this.designerScript.RefreshDesigner();
            fade.gameObject.SetActive(true);
            tabOpen = true;

            AudioManager.instance.PlaySound(FxClips.Tab_Open);

            float designerScrollTo = 0f;
            int activeID = designerScript.GetActiveId();
            if (designerScript.RangeProgress(activeID) > 1f)
            {
                designerScrollTo = designerScript.RangeProgress(activeID) / designerScript.RangeLength(activeID);
            }
            else
            {
                designerScrollTo = 0f;
            }
        }

        public void OpenShop()
        {
            if (tabOpen)
                CloseTabs(false);

            GameManager.Instance.Paused = true;
            shop.SetActive(true);
            tabOpen = true;

            AudioManager.instance.PlaySound(FxClips.Tab_Open);
            packs.SetPacks(false);
        }

        public void OpenCharacters()
        {
            if (tabOpen)
                CloseTabs(false);

            GameManager.Instance.Paused = true;
            this.characters.SetActive(true);
            fade.gameObject.SetActive(true);
            tabOpen = true;

            AudioManager.instance.PlaySound(FxClips.Tab_Open);
            packs.SetPacks(false);
            inventory.SetActive(false);
            charTab.Refresh();
        }

        public void OpenSheepPage()
        {
            if (tabOpen)
                CloseTabs(false);

            GameManager.Instance.Paused = true;
            this.sheepPage.SetActive(true);
            this.sheepManager.BuildSheepUpgradeScreen();
            fade.gameObject.SetActive(true);
            tabOpen = true;

            AudioManager.instance.PlaySound(FxClips.Tab_Open);
            packs.SetPacks(false);
        }

        public void OpenButtonWindow()
        {
            if (tabOpen)
                CloseTabs(false);

            GameManager.Instance.Paused = true;
            this.buttonWindow.SetActive(true);
            fade.gameObject.SetActive(true);
            tabOpen = true;

            AudioManager.instance.PlaySound(FxClips.Tab_Open);
            packs.SetPacks(false);
        }

        public void OpenOptionsWindow()
        {
            if (tabOpen)
                CloseTabs(false);

            GameManager.Instance.Paused = true;
            this.optionsWindow.SetActive(true);
            fade.gameObject.SetActive(true);
            tabOpen = true;

            AudioManager.instance.PlaySound(FxClips.Tab_Open);
            packs.SetPacks(false);
        }

        public void OpenAchievmentsWindow()
        {
            if (tabOpen)
                CloseTabs(false);

            PlayGames.ShowAchievements();
        }

        public void CloseTabs()
        {
            CloseTabs(true);
        }

        public bool IsDesignerOpen()
        {
            return this.designer.activeSelf;
        }

        public void CloseTabs(bool playSound)
        {
            GameManager.Instance.Paused = false;
            tabOpen = false;
            fade.gameObject.SetActive(false);
            designer.SetActive(false);
            characters.SetActive(false);
            shop.SetActive(false);
            sheepPage.SetActive(false);
            this.achivementsWindow.showUI = false;
            buttonWindow.SetActive(false);
            optionsWindow.SetActive(false);
            CloseQueuePurchaseWindow();

            if (playSound)
                AudioManager.instance.PlaySound(FxClips.Tab_Close);

            packs.SetPacks(true);

            
        }

        public void RefreshDesigner()
        {
            if (designer.activeInHierarchy)
            {
                this.designerScript.RefreshDesigner();
            }
        }

        public void CompletePurchase(string item, int price, int tip)
        {
            string msg = "Sold " + item + " for " + price.ToString() + " coins" + System.Environment.NewLine + "Tipped " + tip.ToString() + " coins";
            sellNotification.transform.GetChild(0).GetComponent<Text>().text = msg;
            sellNotification.SetActive(true);
            Debug.LogWarning("disable social media due to runtime error.");
            if (purchaseNotification != null) StopCoroutine(purchaseNotification);
            purchaseNotification = StartCoroutine(PurchaseNotifcation());
            
        }

        IEnumerator PurchaseNotifcation()
        {
            yield return this.fourSeconds;
            sellNotification.SetActive(false);
        }

        /* ### Queue Management ### */

        public void UpdateQueue(List<ActiveDesign> designs)
        {
            if (designs.Count > this.queueIcons.Length)
            {
                Debug.LogError("Not enough queue icons for the queue.");
            }

            for (int i = 0; i<this.queueIcons.Length; i++)
            {
                if (i < designs.Count)
                {
                    GameObject uiElement = this.queueIcons[i].transform.GetChild(0).gameObject;
                    if (!uiElement.activeSelf)
                    {
                        uiElement.gameObject.SetActive(true);
                    }
                    uiElement.GetComponent<Image>().sprite = designs[i].Design.Icon;
                }
                else
                {
                    this.queueIcons[i].transform.GetChild(0).gameObject.SetActive(false);
                }
            }
        }

        #region CURRENCY POP

        // ##### Load Currency #####
        public void LoadCoins(float time, float newScaleFactor, int fromCoins, int toCoins, Color fromColour, Color toColour){
            if (coinsWindow == null)
                return;
            
            if (coinWindowPulse != null)
                StopCoroutine (coinWindowPulse);

            coinWindowPulse = StartCoroutine(LoadCurrencyLoop(time, newScaleFactor, fromCoins, toCoins, fromColour, toColour, coinsWindow, coins, Currency.Coins));
       }

       public void LoadButtons(float time, float newScaleFactor, int fromButtons, int toButtons, Color fromColour, Color toColour){
            if (buttonsWindow == null)
                return;

            if (buttonWindowPulse != null)
                StopCoroutine (buttonWindowPulse);
                
            buttonWindowPulse = StartCoroutine(LoadCurrencyLoop(time, newScaleFactor, fromButtons, toButtons, fromColour, toColour, buttonsWindow, buttons, Currency.Buttons));
       }


        IEnumerator LoadCurrencyLoop (float time, float newScaleFactor, int fromCount, int toCount, Color fromColour, Color toColour, GameObject window, Text currencyDisplay, Currency currency){
            float range = 0;
            float currencyCount = 0f;

            while (true){
                range += Time.deltaTime / time;

                window.transform.localScale = Vector3.Lerp(scaleFactor,scaleFactor * newScaleFactor, coinsWindowScaleCurve.Evaluate(range));
                currencyCount = Mathf.Lerp(fromCount,toCount, range);
                if (currency == Currency.Coins)
                {
                    SetCoins(Mathf.RoundToInt(currencyCount));
                }
                else
                {
                    SetButtons(Mathf.RoundToInt(currencyCount));
                }
                currencyDisplay.color = Vector4.Lerp(fromColour,toColour, coinsWindowScaleCurve.Evaluate(range));
                yield return null;
            }
        }

        public Vector3 GetCoinWindowPos(){
            return this.coinsWindow.transform.transform.position;
        }
        public Vector3 GetButtonWindowPos(){
            return this.buttonsWindow.transform.transform.position;
        }

        public void HideAllUI(bool hide = true)
        {
            this.coinBar.SetActive(!hide);
            this.buttonBar.SetActive(!hide);
            this.designButton.SetActive(!hide);
            this.characterButton.SetActive(!hide);
            this.shopButton.SetActive(!hide);
            this.woolIcons.SetActive(!hide);
            this.packIcons.SetActive(!hide);
            // Only hidden here: AdCanvas.CheckCondition shows it again, on the next save, when the boost is offered.
            if (hide) this.boostButton.SetActive(false);
        }

        public void ShowUI(UIKey key)
        {
            switch (key)
            {
                case UIKey.ButtonBar:
                    buttonBar.SetActive(true);
                    break;
                case UIKey.ButtonButton:
                    buttonButton.SetActive(true);
                    break;
                case UIKey.CharacterButton:
                    characterButton.SetActive(true);
                    break;
                case UIKey.CoinBar:
                    coinBar.SetActive(true);
                    break;
                case UIKey.DesignButton:
                    designButton.SetActive(true);
                    break;
                case UIKey.OptionsButton:
                    optionsButton.SetActive(true);
                    break;
                case UIKey.QueBar:
                    queBar.SetActive(true);
                    break;
                case UIKey.SheepButton:
                    sheepButton.SetActive(true);
                    break;
                case UIKey.ShopButton:
                    shopButton.SetActive(true);
                    break;
                case UIKey.WoolIcon:
                    woolIcons.SetActive(true);
                    break;
                case UIKey.XpBar:
                    xpBar.SetActive(true);
                    break;
                case UIKey.Packs:
                    packIcons.SetActive(true);
                    break;
                case UIKey.Boost:
                    boostButton.SetActive(true);
                    break;
            }
        }

        public GameObject GetUI(UIKey key)
        {
            switch (key)
            {
                case UIKey.ButtonBar:
                    return buttonBar;
                case UIKey.ButtonButton:
                    return buttonButton;
                case UIKey.CharacterButton:
                    return characterButton;
                case UIKey.CoinBar:
                    return coinBar;
                case UIKey.DesignButton:
                    return designButton;
                case UIKey.OptionsButton:
                    return optionsButton;
                case UIKey.QueBar:
                    return queBar;
                case UIKey.SheepButton:
                    return sheepButton;
                case UIKey.ShopButton:
                    return shopButton;
                case UIKey.WoolIcon:
                    return woolIcons;
                case UIKey.XpBar:
                    return xpBar;
                case UIKey.Packs:
                    return packIcons;
                case UIKey.Boost:
                    return boostButton;
                default:
                    return null;
            }
        }

        public Button GetButton(UIKey key)
        {
            switch (key)
            {
                case UIKey.ButtonButton:
                    return buttonButton.GetComponent<Button>();
                case UIKey.CharacterButton:
                    return characterButton.GetComponent<Button>();
                case UIKey.DesignButton:
                    return designButton.GetComponent<Button>();
                case UIKey.OptionsButton:
                    return optionsButton.GetComponent<Button>();
                case UIKey.SheepButton:
                    return sheepButton.GetComponent<Button>();
                case UIKey.ShopButton:
                    return shopButton.GetComponent<Button>();
                case UIKey.FirstResearchButton:
                    return firstResearchButton.GetComponent<Button>();
                case UIKey.CharacterExit:
                    return characterExit.GetComponent<Button>();

		case UIKey.FirstDesignButton:
		    GameObject button = GameObject.FindGameObjectWithTag("FirstItemButton");
		    if (button) {
			return button.GetComponent<Button>();
		    } else {
			return buttonButton.GetComponent<Button>();
		    }
                default:
                    return null;
            }
        }

        public void SetFirstResearchButton(GameObject button)
        {
            firstResearchButton = button;
        }

        public void AddQueue(Button newIcon)
        {
            Button[] newArray = new Button[this.queueIcons.Length + 1];
            queueIcons.CopyTo(newArray, 0);
            newArray[newArray.Length - 1] = newIcon;
            queueIcons = newArray;
        }

        public Button OpenQueuePurchaseWindow(Currency currency, float cost, UnityAction purchase)
        {
            CloseTabs();
            GameManager.Instance.Paused = true;
            queuePurchaseWindow.SetActive(true);
            queueCoinPurchaseButton.interactable = GameManager.Instance.HasCoins((int)cost);
            queueButtonPurchaseButton.interactable = GameManager.Instance.HasButtons((int)cost);
            switch (currency)
            {
                case Currency.Coins:

                    queueCoinPurchaseButton.gameObject.SetActive(true);
                    queueCoinPurchaseButton.onClick.AddListener(purchase);
                    queueCoinPurchaseButton.onClick.AddListener(delegate { CloseQueuePurchaseWindow(); });
                    queueCoinPurchaseText.text = NumberDisplay.GetDisplay(cost);


                    return queueCoinPurchaseButton;
                case Currency.Buttons:

                    queueButtonPurchaseButton.gameObject.SetActive(true);
                    queueButtonPurchaseButton.onClick.AddListener(purchase);
                    queueButtonPurchaseButton.onClick.AddListener(delegate { CloseQueuePurchaseWindow(); });
                    queueButtonPurchaseText.text = cost.ToString();

                    return queueButtonPurchaseButton;
                default:
                    return null;
            }
        }

        public void CloseQueuePurchaseWindow()
        {
            GameManager.Instance.Paused = false;
            queueCoinPurchaseButton.onClick.RemoveAllListeners();
            queueCoinPurchaseButton.gameObject.SetActive(false);
            queueButtonPurchaseButton.onClick.RemoveAllListeners();
            queueButtonPurchaseButton.gameObject.SetActive(false);
            queuePurchaseWindow.SetActive(false);
        }

        public void OpenDoubleCoinWindow()
        {
            doubleCoinWindow.SetActive(true);
        }

        public void CloseDoubleCoinWindow()
        {
            doubleCoinWindow.SetActive(false);
        }

        public void EnableWoolIcon(WoolType woolType)
        {
            switch (woolType)
            {
                case (WoolType.Wool):
                    woolIcon.SetActive(true);
                    break;
                case (WoolType.FineWool):
                    fineWoolIcon.SetActive(true);
                    break;
                case (WoolType.SuperFineWool):
                    superFineWoolIcon.SetActive(true);
                    break;
                case (WoolType.Silk):
                    silkIcon.SetActive(true);
                    break;

            }
        }
        #endregion
    }
}
