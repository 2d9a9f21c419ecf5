/*
 * Runs the game's opening tutorial as a list of step callbacks registered on the shared
 * TutorialManager, in sequences numbered 0, 1 and 2 through the second argument of AddStep. Each
 * step shows a text box, moves the camera, switches station colliders and UI on or off, and points
 * a touch prompt at a target. It then arranges how the tutorial moves on: the manager's next
 * button, a button click that calls SkipStep once, or a WaitForSkip coroutine that calls SkipStep
 * when a game-state condition becomes true. Several steps first call PauseTutoiral and then wait
 * on research, coins or wool, so the tutorial picks up again once the player reaches that point.
 * Intro switches off the public static flags on Sheep, TaskProgressBar and Queue, and FinalStep
 * switches them back on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Lorlara.Characters;

namespace Lorlara
{
    public class StartingTutorial : MonoBehaviour
    {
        /// <summary>
        /// Set from TutorialManager.instance in Start. Every step and WaitForSkip use it, so none
        /// of them may run before Start.
        /// </summary>
        private TutorialManager t;
        public CameraMovement camMovement;
        /// <summary>
        /// Each station has a collider field below. DisableCol maps each StationType to one of
        /// these colliders.
        /// </summary>
        public Station mother, grandfather, father, grandmother, qa, brother;
        public Collider2D motherCol, grandfatherCol, fatherCol, grandmotherCol, qaCol, brotherCol;
        public Sheep firstSheep;
        public Button coins;
        public Button buttons;
        public Sheep1 sheep1;
        public Shop shop;
        public Button sheepUpgrade;
        public WoolStore woolStore;
        public TapPower tapPowerData;
        public Button tapPowerButton;
        public GameObject firstWoolIcon, designer;
        public Button createSockButton;
        public Button woolIcon;
        public Button purchaseWoolUpgradeCoins;
        public Button purchaseWoolUpgradeButtons;
        public Button closeWoolUpgrade;

        /// <summary>
        /// Static, so it is shared by every instance. Intro sets it. Step17 clears it, and only
        /// when the first sheep is at level 1.
        /// </summary>
        public static bool firstTutorialInProgress = false;

        /// <summary>
        /// Wraps t.SkipStep. It is kept in a field so that the same delegate instance added to a
        /// button's onClick can later be passed to t.RemoveListener to detach it.
        /// </summary>
        UnityAction skipStepAction;
        UnityAction closeTabAction;
        /// <summary>
        /// Empty GameObject that Step14 creates as a prompt anchor and Step15 destroys.
        /// </summary>
        GameObject spawnedTouchPrompt;

        /// <summary>
        /// Prefab handed to PromptForSteps in Step4.
        /// </summary>
        [SerializeField] GameObject prompt;

        public void Start()
        {
            t = TutorialManager.instance;
            // Both delegates are built before SetUp, and SetUp ends with RestartTutorial, so they
            // are ready before any step can run.
            skipStepAction += t.SkipStep;
            closeTabAction += t.ui.CloseTabs;
            SetUp();
        }

        private void Update()
        {
            // This advances the current step directly. Coroutines that the step has already
            // started are not stopped here.
            if (Input.GetKeyDown(KeyCode.Space))
                t.SkipStep();
        }

        private void SetUp()
        {
            // Steps run in the order they are added within each sequence number. Duplicates are
            // allowed, and the same method can appear several times.
            t.AddStep(Intro, 0);
            t.AddStep(Step1, 0);
            t.AddStep(Step2, 0);
            t.AddStep(Step3, 0);
            t.AddStep(Step4, 0);
            t.AddStep(Step5, 0);
            t.AddStep(Step6, 0);
            t.AddStep(Step7, 0);
            t.AddStep(Step8, 0);
            t.AddStep(Step9, 0);
            t.AddStep(Step10, 0);
            t.AddStep(Step11, 0);
            t.AddStep(Step12, 0);
            t.AddStep(Step13, 0);
            t.AddStep(Step14, 0);
            t.AddStep(Step15, 0);
            t.AddStep(Step16, 0);
            // Step8 through Step12 are registered a second time after Step16, so the walk through
            // the stations repeats before FinalStep closes sequence 0.
            t.AddStep(Step8, 0);
            t.AddStep(Step9, 0);
            t.AddStep(Step10, 0);
            t.AddStep(Step11, 0);
            t.AddStep(Step12, 0);
            t.AddStep(FinalStep, 0);

            // Sequence 1 opens with Step17, which pauses the tutorial until research and coin
            // conditions hold. Step24 pauses it again later in the sequence, before the wool-store
            // steps.
            t.AddStep(Step17, 1);
   
            t.AddStep(Step19, 1);
            t.AddStep(Step20, 1);
            t.AddStep(Step21, 1);
            t.AddStep(Step22, 1);

            t.AddStep(Step24, 1);
            t.AddStep(Step28, 1);
            t.AddStep(Step29, 1);
            t.AddStep(Step30, 1);
            t.AddStep(Step31, 1);
            // Sequence 2 opens with a pause that waits on the tap-power unlock and its cost.
            t.AddStep(WaitForTapCondition, 2);
            t.AddStep(Step25, 2);
            t.AddStep(Step26, 2);
            t.AddStep(Step27, 2);
            t.AddStep(FinalStep, 2);
            // Called only after every step has been added to the manager.
            TutorialManager.instance.RestartTutorial();
        }

        private void DisableCol(StationType type, bool dis = true) //Disables colliders to keep story on track
        {
            // When dis is true the collider is disabled; when false it is enabled. None applies to
            // all six colliders at once. Any other value falls to default and changes nothing. For
            // example, DisableCol(StationType.Dye, false) enables only fatherCol.
            switch (type)
            {
                case StationType.None:
                    motherCol.enabled = !dis;
                    grandfatherCol.enabled = !dis;
                    fatherCol.enabled = !dis;
                    grandmotherCol.enabled = !dis;
                    qaCol.enabled = !dis;
                    brotherCol.enabled = !dis;
                    break;
                case StationType.Research:
                    motherCol.enabled = !dis;
                    break;
                case StationType.Spin:
                    grandfatherCol.enabled = !dis;
                    break;
                case StationType.Dye:
                    fatherCol.enabled = !dis;
                    break;
                case StationType.Knit:
                    grandmotherCol.enabled = !dis;
                    break;
                case StationType.QA:
                    qaCol.enabled = !dis;
                    break;
                case StationType.Sell:
                    brotherCol.enabled = !dis;
                    break;
                default:
                    break;
            }
        }

        #region Steps
        /// <summary>
        /// Undoes the locks that Intro applied: all colliders, shearing, progress-bar skips, queue
        /// purchase, the shop tabs and the coin and button bars. It then advances through
        /// skipStepAction. It does not touch the camera input flags; Step12 already turns those
        /// back on. It is registered at the end of sequences 0 and 2.
        /// </summary>
        private void FinalStep()
        {
            DisableCol(StationType.None, false);
            Sheep.allowShearing = true;
            TaskProgressBar.showSkips = true;
            Queue.enableQueuePurchase = true;
            t.ReCallTextBox();
            shop.HideAllTabs(false);
            coins.enabled = true;
            buttons.enabled = true;
            skipStepAction();
        }

        /// <summary>
        /// Locks the game down for sequence 0: no bars, no station colliders, no camera input, no
        /// shearing. Only the next button can advance. The camera moves to the origin with a time
        /// of 0.
        /// </summary>
        private void Intro()
        {
            coins.enabled = false;
            buttons.enabled = false;
            DisableCol(StationType.None, true);
            camMovement.enableTouchInput = false;
            camMovement.enableMouseInput = false;
            Sheep.allowShearing = false;
            TaskProgressBar.showSkips = false;
            Queue.enableQueuePurchase = false;
            t.ui.HideAllUI(true);
            t.ShowNextButton(true);
            firstTutorialInProgress = true;
            t.CallTextBox(Vector3.zero, "Welcome to Lorlara!");
            camMovement.MoveToTarget(Vector3.zero, 0);
        }

        /// <summary>
        /// No wait or listener is set up here, so only the next button advances this step.
        /// </summary>
        private void Step1()
        {
            t.ShowNextButton(true);
            camMovement.MoveToTarget(new Vector3(1, 3, 0), 1);
            t.CallTextBox(new Vector3(0, 0, 0), "Lets start by researching a design.");
        }

        /// <summary>
        /// Only Mother's collider is enabled. The WaitUntil checks the designer object every frame
        /// and advances once it is active in the hierarchy.
        /// </summary>
        private void Step2()
        {
            t.CallTextBox(new Vector3(0, 0, 0), "Tap Mother to open the designer.");
            DisableCol(StationType.Research, false);
            GameManager.Instance.PromptTouch(mother.gameObject, mother.WorkerSpawnpoint.transform.position);
            StartCoroutine(WaitForSkip(new WaitUntil(() => designer.activeInHierarchy)));
        }

        /// <summary>
        /// The pattern used for one-shot buttons: skipStepAction is added, followed by a lambda
        /// that removes it. The first click advances the tutorial and detaches the skip, so later
        /// clicks on this button no longer call SkipStep.
        /// </summary>
        private void Step3()
        {   
            t.CallTextBox(new Vector3(0, 0, 0), "Tap the research button to start researching your first design.");
            var button = t.ui.GetButton(UIKey.FirstResearchButton);
            button.onClick.AddListener(skipStepAction);
            button.onClick.AddListener(() => { t.RemoveListener(button, skipStepAction); });
            GameManager.Instance.PromptTouch(t.ui.GetButton(UIKey.FirstResearchButton).gameObject);
        }

        /// <summary>
        /// Clears the UI except the wool icon and attaches a PromptForSteps component to Mother.
        /// The wait ends when Mother is not working. If Mother is already idle when the condition
        /// is checked, the step advances at once.
        /// </summary>
        private void Step4()
        {
            t.ui.CloseTabs();
            t.ui.HideAllUI(true);
            t.ui.ShowUI(UIKey.WoolIcon);
            DisableCol(StationType.Research, false);
            t.CallTextBox(new Vector3(0, 0, 0), "Tap Mother to begin the research.");
            mother.gameObject.AddComponent<PromptForSteps>().PromptForAnAmountOfTaps(prompt, 10, mother.WorkerSpawnpoint.transform.position);
            StartCoroutine(WaitForSkip(new WaitUntil(() => !mother.IsWorking())));
        }

        /// <summary>
        /// Lifts the shearing lock that Intro set and waits for the wool count to grow.
        /// </summary>
        private void Step5()
        {
            Sheep.allowShearing = true;
            camMovement.MoveToTarget(new Vector3(-2.81f, -7, 0), 1.5f);
            t.ui.CloseTabs();
            t.CallTextBox(new Vector3(0, 0, 0), "Tap the sheep to harvest wool.");
            GameManager.Instance.PromptTouch(firstSheep.gameObject, firstSheep.transform.position);
            // The count is captured before the wait starts, so the lambda compares against this
            // snapshot. For example, with 4 wool at the start, the step advances once Wool reaches
            // 5 or more.
            int woolCount = GameManager.Instance.Wool;
            StartCoroutine(WaitForSkip(new WaitUntil(() => GameManager.Instance.Wool > woolCount)));
        }

        /// <summary>
        /// Clears the sheep prompt and enables Granddad's collider. The step advances when the user
        /// interface reports the designer as open.
        /// </summary>
        private void Step6()
        {
            GameManager.Instance.RemoveTouchPrompt(firstSheep.gameObject);
            camMovement.MoveToTarget(new Vector3(-11, -2.5f, 0), 2.5f);
            DisableCol(StationType.Spin, false);
            t.CallTextBox(new Vector3(0, 0, 0), "Tap Granddad to begin production.");
            GameManager.Instance.PromptTouch(grandfather.gameObject, grandfather.WorkerSpawnpoint.transform.position);
            StartCoroutine(WaitForSkip(new WaitUntil(() => GameManager.Instance.GetUserInterface().IsDesignerOpen())));
        }

        /// <summary>
        /// The same research button as in Step3, now wired to both advance and close the tabs. Each
        /// of the two actions has a lambda that removes it, so only the first click does either.
        /// </summary>
        private void Step7()
        {
            var button = t.ui.GetButton(UIKey.FirstResearchButton);
            button.onClick.AddListener(skipStepAction);
            button.onClick.AddListener(() => { t.RemoveListener(button, skipStepAction); });
            button.onClick.AddListener(closeTabAction);
            button.onClick.AddListener(() => { t.RemoveListener(button, closeTabAction); });
            t.CallTextBox(new Vector3(0, 0, 0), "Tap a design to start.");
            GameManager.Instance.PromptTouch(button.gameObject);
        }

        /// <summary>
        /// Calls Interact on Granddad from code, then shows his prompt a short moment later. The
        /// step advances when he stops working.
        /// </summary>
        private void Step8()
        {
            var button = t.ui.GetButton(UIKey.FirstResearchButton);
            GameManager.Instance.RemoveTouchPrompt(button.gameObject);
            camMovement.MoveToTarget(new Vector3(-11, -2, 0), 1);
            t.ui.ShowUI(UIKey.QueBar);
            t.CallTextBox(new Vector3(0, 0, 0), "Now tap him again to spin the wool.");
            grandfather.Interact();
            // Invoke looks the method up by its name string, so renaming TouchGrandad without
            // changing this string means the prompt is never shown.
            Invoke("TouchGrandad", 0.1f);
            StartCoroutine(WaitForSkip(new WaitUntil(() => !grandfather.IsWorking())));
        }

        /// <summary>
        /// Shared by Step8 and Step16 to prompt a tap at Granddad's worker spawn point.
        /// </summary>
        private void TouchGrandad()
        {
            GameManager.Instance.PromptTouch(grandfather.gameObject, grandfather.WorkerSpawnpoint.transform.position, true);
        }

        /// <summary>
        /// Step9, Step10 and Step11 follow one chain. Each removes the previous station's prompt,
        /// disables that station's collider, enables the next one, moves the camera there, and
        /// advances when the next station stops working.
        /// </summary>
        private void Step9()
        {
            GameManager.Instance.RemoveTouchPrompt(grandfather.gameObject);
            camMovement.MoveToTarget(father.transform.position, 1);
            DisableCol(StationType.Spin, true);
            DisableCol(StationType.Dye, false);
            t.CallTextBox(new Vector3(0, 0, 0), "Keep tapping on the characters to produce the design.");
            GameManager.Instance.PromptTouch(father.gameObject, father.WorkerSpawnpoint.transform.position, true);
            StartCoroutine(WaitForSkip(new WaitUntil(() => !father.IsWorking())));
        }

        private void Step10()
        {
            GameManager.Instance.RemoveTouchPrompt(father.gameObject);
            camMovement.MoveToTarget(grandmother.transform.position, 1);
            DisableCol(StationType.Dye, true);
            DisableCol(StationType.Knit, false);
            t.CallTextBox(new Vector3(0, 0, 0), "Keep tapping on the characters to produce the design.");
            GameManager.Instance.PromptTouch(grandmother.gameObject, grandmother.WorkerSpawnpoint.transform.position, true);
            StartCoroutine(WaitForSkip(new WaitUntil(() => !grandmother.IsWorking())));
        }

        private void Step11()
        {
            GameManager.Instance.RemoveTouchPrompt(grandmother.gameObject);
            camMovement.MoveToTarget(qa.transform.position, 1);
            DisableCol(StationType.Knit, true);
            DisableCol(StationType.QA, false);
            t.CallTextBox(new Vector3(0, 0, 0), "Keep tapping on the characters to produce the design.");
            GameManager.Instance.PromptTouch(qa.gameObject, qa.WorkerSpawnpoint.transform.position, true);
            StartCoroutine(WaitForSkip(new WaitUntil(() => !qa.IsWorking())));
        }

        /// <summary>
        /// The last link of the chain. No touch prompt is placed on Brother, the coin and button
        /// bars appear, and camera mouse and touch input come back here for the first time since
        /// Intro.
        /// </summary>
        private void Step12()
        {
            GameManager.Instance.RemoveTouchPrompt(qa.gameObject);
            camMovement.MoveToTarget(brother.transform.position, 1);
            DisableCol(StationType.QA, true);
            DisableCol(StationType.Sell, false);
            t.ui.ShowUI(UIKey.CoinBar);
            t.ui.ShowUI(UIKey.ButtonBar);
            t.CallTextBox(new Vector3(0, 0, 0), "Tap on Brother to sell your design.");
            StartCoroutine(WaitForSkip(new WaitUntil(() => !brother.IsWorking())));
            camMovement.enableMouseInput = true; 
            camMovement.enableTouchInput = true;
        }

        /// <summary>
        /// Locks every station again, so the upgrade steps that follow can only be advanced through
        /// the next button and the buttons they wire.
        /// </summary>
        private void Step13()
        {
            DisableCol(StationType.None, true);
            camMovement.MoveToTarget(grandfather.transform.position, 1);
            t.CallTextBox(new Vector3(0, 0, 0), "Lets upgrade a character!");
            t.ShowNextButton(true);
        }

        private void Step14()
        {
            t.CallTextBox(new Vector3(0, 0, 0), "Press the level icon on the character next to the grandfather.");
            grandfather.GetWorker().GetProgressBar().ShowLevelIcon();
            Button levelUpButton = grandfather.GetWorker().GetProgressBar().GetLevelUpButton();
            // The level button sits inside a world-space progress bar. An empty GameObject at its
            // position is used as the prompt target, and the prompt position is fixed.
            spawnedTouchPrompt = new GameObject();
            spawnedTouchPrompt.transform.position = levelUpButton.transform.position; //hack for touch prompt coordinates
            GameManager.Instance.PromptTouch(spawnedTouchPrompt, new Vector2(-10.55f, -2.28f));
            // The level-up button advances the tutorial once, using the same one-shot pattern as
            // Step3.
            levelUpButton.onClick.AddListener(skipStepAction);
            levelUpButton.onClick.AddListener(() => { t.RemoveListener(levelUpButton, skipStepAction); });
        }

        private void Step15()
        {
            t.CallTextBox(new Vector3(0, 0, 0), "Buy an upgrade with coins.");
            // The prompt is removed while the anchor object still exists, and the anchor is
            // destroyed afterwards.
            GameManager.Instance.RemoveTouchPrompt(spawnedTouchPrompt);
            Destroy(spawnedTouchPrompt);
            Button upgrade = grandfather.GetWorker().GetProgressBar().GetLevelUpButton();
            GameManager.Instance.RemoveTouchPrompt(upgrade.gameObject);
            // Only the upgrade buttons of the character tab are wired here, not the coins/buttons
            // fields.
            Button upgradeCoins = GameManager.Instance.GetUserInterface().charTab.GetUpgradeCoinButton();
            Button upgradeButtons = GameManager.Instance.GetUserInterface().charTab.GetUpgradeButtonsButton();
            // Whichever upgrade button is clicked first advances the tutorial and closes the tab.
            // Its lambdas then detach both actions from both buttons, so the other button cannot
            // advance a second time.
            upgradeCoins.onClick.AddListener(skipStepAction);
            upgradeCoins.onClick.AddListener(closeTabAction);
            upgradeCoins.onClick.AddListener(() => { t.RemoveListener(upgradeCoins, skipStepAction); });
            upgradeCoins.onClick.AddListener(() => { t.RemoveListener(upgradeButtons, skipStepAction); });
            upgradeCoins.onClick.AddListener(() => { t.RemoveListener(upgradeCoins, closeTabAction); });
            upgradeCoins.onClick.AddListener(() => { t.RemoveListener(upgradeButtons, closeTabAction); });
            
            upgradeButtons.onClick.AddListener(skipStepAction);
            upgradeButtons.onClick.AddListener(closeTabAction);
            upgradeButtons.onClick.AddListener(() => { t.RemoveListener(upgradeCoins, skipStepAction); });
            upgradeButtons.onClick.AddListener(() => { t.RemoveListener(upgradeButtons, skipStepAction); });
            upgradeButtons.onClick.AddListener(() => { t.RemoveListener(upgradeCoins, closeTabAction); });
            upgradeButtons.onClick.AddListener(() => { t.RemoveListener(upgradeButtons, closeTabAction); });

            GameManager.Instance.PromptTouch(upgradeCoins.gameObject);
        }

        /// <summary>
        /// Re-enables Granddad's collider and prompts him. The research button then advances and
        /// closes the tabs once, through the usual pairs of remove lambdas.
        /// </summary>
        private void Step16()
        {
            // This refers to the coins field, not the upgrade coin button from Step15.
            GameManager.Instance.RemoveTouchPrompt(coins.gameObject);
            camMovement.MoveToTarget(new Vector3(-11, -2, 0), 1);
            DisableCol(StationType.Spin, false);
            t.CallTextBox(new Vector3(0, 0, 0), "See how the upgraded character will work by themseleves!");
            Button button = t.ui.GetButton(UIKey.FirstResearchButton);
            button.onClick.AddListener(skipStepAction);
            button.onClick.AddListener(() => { t.RemoveListener(button, skipStepAction); });
            button.onClick.AddListener(closeTabAction);
            button.onClick.AddListener(() => { t.RemoveListener(button, closeTabAction); });
            TouchGrandad();
            GameManager.Instance.PromptTouch(button.gameObject, 1.5f);          
        }

        /// <summary>
        /// Pauses the tutorial and unlocks every station. It resumes when GameStats holds the
        /// researched_de_woolunderwear entry and coins reach the cost of sheep1 entry 2. The level
        /// check runs once, at the start of the step, not after the wait ends.
        /// </summary>
        private void Step17()
        {            
            t.PauseTutoiral();
            DisableCol(StationType.None, false);
            StartCoroutine(WaitForSkip(new WaitUntil(() => GameStats.ContainsInt("researched_de_woolunderwear") && GameManager.Instance.Coins >= sheep1.dataArray[2].Cost)));
            if (SheepManager.instance.sheeps[0].level != 1)
                return;
            firstTutorialInProgress = false;
        }

        /// <summary>
        /// Locks the view again, with hidden UI and disabled colliders, and waits for the next
        /// button.
        /// </summary>
        private void Step19()
        {
            t.ui.HideAllUI(true);
            DisableCol(StationType.None, true);
            t.CallTextBox(new Vector3(0, 0, 0), "It's time to upgrade your sheep!");
            t.ShowNextButton(true);
        }

        /// <summary>
        /// The next button is hidden, so only a click on the shop button advances this step, and
        /// only once.
        /// </summary>
        private void Step20()
        {
            t.ShowNextButton(false);
            t.ui.ShowUI(UIKey.CoinBar);
            t.ui.ShowUI(UIKey.ButtonBar);
            t.ui.ShowUI(UIKey.QueBar);
            t.ui.ShowUI(UIKey.WoolIcon);
            t.ui.ShowUI(UIKey.ShopButton);
            var shopButton = t.ui.GetButton(UIKey.ShopButton);
            GameManager.Instance.PromptTouch(shopButton.gameObject);
            shopButton.onClick.AddListener(skipStepAction);
            shopButton.onClick.AddListener(() => { t.RemoveListener(shopButton, skipStepAction); });
            t.CallTextBox(new Vector3(0, 0, 0), "Tap on the shop icon.");
        }

        /// <summary>
        /// Opens shop tab 1 with the other tabs hidden and the close button deactivated, so the
        /// player stays on the sheep upgrade. The step advances when the first sheep's level rises
        /// above 0.
        /// </summary>
        private void Step21()
        {
            var shopButton = t.ui.GetButton(UIKey.ShopButton);
            GameManager.Instance.RemoveTouchPrompt(shopButton.gameObject);
            shop.ChangeTab(1);
            shop.HideAllTabs(true);
            closeWoolUpgrade.gameObject.SetActive(false);
            t.CallTextBox(new Vector3(0, 0, 0), "Tap the Wool Sheep to upgrade it!");
            GameManager.Instance.PromptTouch(sheepUpgrade.gameObject);
            StartCoroutine(WaitForSkip(new WaitUntil(() => SheepManager.instance.sheeps[0].level > 0)));
        }

        /// <summary>
        /// Restores the close button and shop tabs that Step21 hid.
        /// </summary>
        private void Step22()
        {
            closeWoolUpgrade.gameObject.SetActive(true);
            GameManager.Instance.RemoveTouchPrompt(sheepUpgrade.gameObject);
            shop.HideAllTabs(false);
            t.ui.CloseTabs();
            t.CallTextBox(new Vector3(0, 0, 0), "Your sheep will now produce more wool!");
            t.ShowNextButton(true);
        }

        /// <summary>
        /// The unlock name is read once, when the step starts. The cost is read again on every
        /// check. The stat key is "researched_" followed by that name.
        /// </summary>
        private void WaitForTapCondition()
        {
            t.PauseTutoiral();            
            DisableCol(StationType.None, false);
            string unlockName = tapPowerData.dataArray[1].Unlock;
            StartCoroutine(WaitForSkip(new WaitUntil(() => GameStats.ContainsInt("researched_" + unlockName) 
            && GameManager.Instance.HasCoins(tapPowerData.dataArray[1].Cost))));
        }

        /// <summary>
        /// Clears the UI and locks the stations, then waits for the next button.
        /// </summary>
        private void Step25()
        {
            t.ui.HideAllUI(true);
            DisableCol(StationType.None, true);
            t.CallTextBox(new Vector3(0, 0, 0), "Brrrzt Hello! Let's give you some more tapping power!", true);
            t.ShowNextButton(true);
        }

        /// <summary>
        /// Opens the shop on tab 6 with the other tabs hidden. The tap-power button advances the
        /// tutorial once.
        /// </summary>
        private void Step26()
        {
            t.ReCallTextBox();
            t.ui.OpenShop();
            shop.HideAllTabs(true);
            shop.ChangeTab(6);
            GameManager.Instance.PromptTouch(tapPowerButton.gameObject);
            tapPowerButton.onClick.AddListener(skipStepAction);
            tapPowerButton.onClick.AddListener(() => { t.RemoveListener(tapPowerButton, skipStepAction); });
        }

        /// <summary>
        /// Clears the tap-power prompt, closes the shop and restores its tabs.
        /// </summary>
        private void Step27()
        {
            GameManager.Instance.RemoveTouchPrompt(tapPowerButton.gameObject);
            t.ui.CloseTabs();
            shop.HideAllTabs(false);
            t.CallTextBox(new Vector3(0, 0, 0), "Now your taps are more powerful, try it out!", true);
            t.ShowNextButton(true);
        }

        /// <summary>
        /// Reads wool store entry 1's two prices, coins at index 0 and buttons at index 1, as
        /// strings. Coins only, buttons only, or both each select their own wait, and every wait
        /// also requires wool at MaxWool. For example, prices "500" and "0" wait for 500 coins and
        /// full wool. If neither price is above 0, no wait starts and the step does not advance
        /// itself.
        /// </summary>
        private void Step24()
        {
            DisableCol(StationType.None, false);
            t.PauseTutoiral();
            int coinCost = 0;
            int buttonCost = 0;
            // TryParse leaves the value at 0 when a string does not parse, so such a price counts
            // as not set.
            int.TryParse(woolStore.dataArray[1].Price[0], out coinCost);
            int.TryParse(woolStore.dataArray[1].Price[1], out buttonCost);
            if (coinCost > 0 && buttonCost <= 0)
                StartCoroutine(WaitForSkip(new WaitUntil(() => GameManager.Instance.HasCoins(coinCost) && GameManager.Instance.HasWool(WoolType.Wool, GameManager.Instance.MaxWool))));
            if (coinCost <= 0 && buttonCost > 0)
                StartCoroutine(WaitForSkip(new WaitUntil(() => GameManager.Instance.HasButtons(buttonCost) && GameManager.Instance.HasWool(WoolType.Wool, GameManager.Instance.MaxWool))));
            if (coinCost > 0 && buttonCost > 0)
                StartCoroutine(WaitForSkip(new WaitUntil(() => (GameManager.Instance.HasCoins(coinCost) || GameManager.Instance.HasButtons(buttonCost)) && GameManager.Instance.HasWool(WoolType.Wool, GameManager.Instance.MaxWool))));
        }

        /// <summary>
        /// Shows only the wool icon, locks the stations and waits for the next button.
        /// </summary>
        private void Step28()
        {            
            t.ui.HideAllUI(true);
            t.ui.ShowUI(UIKey.WoolIcon);
            DisableCol(StationType.None, true);
            t.CallTextBox(new Vector3(0, 0, 0), "Lets upgrade you wool store!");
            t.ShowNextButton(true);
        }

        /// <summary>
        /// The prompt points at firstWoolIcon, while the click that advances the step is taken from
        /// the woolIcon button.
        /// </summary>
        private void Step29()
        {
            GameManager.Instance.PromptTouch(firstWoolIcon);
            t.CallTextBox(new Vector3(0, 0, 0), "Tap the wool icon on the left of the screen.");
            woolIcon.onClick.AddListener(skipStepAction);
            woolIcon.onClick.AddListener(() => { t.RemoveListener(woolIcon, skipStepAction); });
        }

        /// <summary>
        /// Any of three buttons advances the tutorial once: buy with coins, buy with buttons, or
        /// close. Each button's lambdas detach skipStepAction from all three, so only the first
        /// click counts. Only the coin purchase button is prompted.
        /// </summary>
        private void Step30()
        {
            GameManager.Instance.RemoveTouchPrompt(t.ui.GetUI(UIKey.WoolIcon));
            shop.HideAllTabs(true);
            t.CallTextBox(new Vector3(0, 0, 0), "From here we can upgrade how much wool you can store.");
            GameManager.Instance.PromptTouch(purchaseWoolUpgradeCoins.gameObject);
            purchaseWoolUpgradeCoins.onClick.AddListener(skipStepAction);
            purchaseWoolUpgradeCoins.onClick.AddListener(() => { t.RemoveListener(purchaseWoolUpgradeCoins, skipStepAction); });
            purchaseWoolUpgradeCoins.onClick.AddListener(() => { t.RemoveListener(purchaseWoolUpgradeButtons, skipStepAction); });
            purchaseWoolUpgradeCoins.onClick.AddListener(() => { t.RemoveListener(closeWoolUpgrade, skipStepAction); });

            purchaseWoolUpgradeButtons.onClick.AddListener(skipStepAction);
            purchaseWoolUpgradeButtons.onClick.AddListener(() => { t.RemoveListener(purchaseWoolUpgradeButtons, skipStepAction); });
            purchaseWoolUpgradeButtons.onClick.AddListener(() => { t.RemoveListener(closeWoolUpgrade, skipStepAction); });
            purchaseWoolUpgradeButtons.onClick.AddListener(() => { t.RemoveListener(purchaseWoolUpgradeCoins, skipStepAction); });

            closeWoolUpgrade.onClick.AddListener(skipStepAction);
            closeWoolUpgrade.onClick.AddListener(() => { t.RemoveListener(closeWoolUpgrade, skipStepAction); });
            closeWoolUpgrade.onClick.AddListener(() => { t.RemoveListener(purchaseWoolUpgradeCoins, skipStepAction); });
            closeWoolUpgrade.onClick.AddListener(() => { t.RemoveListener(purchaseWoolUpgradeButtons, skipStepAction); });
        }

        /// <summary>
        /// A cleanup step. It unlocks the stations, restores the shop tabs and closes them, then
        /// calls SkipStep directly so the tutorial moves straight past it.
        /// </summary>
        private void Step31()
        {
            GameManager.Instance.RemoveTouchPrompt(purchaseWoolUpgradeCoins.gameObject);
            DisableCol(StationType.None, false);
            shop.HideAllTabs(false);
            t.ui.CloseTabs();
            t.SkipStep();
        }
        #endregion

        /// <summary>
        /// Yields the WaitUntil, which Unity checks every frame until its condition is true, then
        /// calls SkipStep once. The coroutine runs on this MonoBehaviour, so deactivating or
        /// destroying its GameObject stops any pending wait.
        /// </summary>
        public IEnumerator WaitForSkip(WaitUntil wait)
        {
            yield return wait;
            t.SkipStep();
        }
    }
}
