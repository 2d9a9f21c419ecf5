/*
 * Runs the first-time tutorial for the shop scene. It hides most of the interface and clears the
 * permission flags that the public Allow properties expose. It then pauses on a scripted chain of
 * taps on world objects and UI buttons, turning panels back on step by step. Tap and TapUI show a
 * prompt and attach a TouchPromptTarget to the target, and the coroutine stays suspended until
 * that component's callback sets a local flag. Progress is kept in a ProgressionData object taken
 * from the persistence save by Setup, so Setup must run before CheckForTutorial or
 * StartOrdersTutorial read it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Lorlara.Sprites;
using Lorlara.Characters;

namespace Lorlara 
{ 
public class PlayerProgression : MonoBehaviour 
{
    /// <summary>
    /// Static handle assigned in Awake; if several instances exist, the last one to wake overwrites
    /// it.
    /// </summary>
    public static PlayerProgression instance;
    /// <summary>
    /// Null until Setup runs; every method that reads a completion flag dereferences it.
    /// </summary>
    private ProgressionData save;
    private bool inTutorial;
    
    [SerializeField] GameObject tapPrompt; 
    [SerializeField] GameObject tapPromptUi;    
    [SerializeField] GameObject infoBox;
    [SerializeField] Text infoBoxText;

    [SerializeField] GameObject research; 
    [SerializeField] GameObject spin; 
    [SerializeField] GameObject dye; 
    [SerializeField] GameObject knit; 
    [SerializeField] GameObject qa; 
    [SerializeField] GameObject sell; 
    [SerializeField] GameObject grandad;  
    [SerializeField] GameObject dad;  
    [SerializeField] GameObject gran;  
    [SerializeField] GameObject mc;  
    [SerializeField] GameObject brother;  

    [SerializeField] GameObject characterSelection; 

    [SerializeField] GameObject designerExitButton; 
    [SerializeField] GameObject upgradeCharacterButton; 
    [SerializeField] GameObject characterExitButton; 

    [SerializeField] GameObject sheep; 
    [SerializeField] GameObject buttonCurrency; 
    [SerializeField] GameObject sheepUpgradeButton; 
    [SerializeField] GameObject shopExitButton; 

    [SerializeField] GameObject ordersBox;
    [SerializeField] GameObject startOrderButton;
    [SerializeField] GameObject orderPanel;

    [SerializeField] GameObject currencies;
    [SerializeField] GameObject queues;
    [SerializeField] GameObject packs;
    [SerializeField] GameObject designsIcon;
    [SerializeField] GameObject characterIcon;
    [SerializeField] GameObject shopIcon;
    [SerializeField] GameObject customizeIcon;
    [SerializeField] GameObject wools;
    [SerializeField] GameObject levelUpButtons;

    [SerializeField] Sheep sheepScript; 
    /// <summary>
    /// Filled on the first HideAllUI call; the show, hide and unlock helpers all loop over it, so
    /// HideAllUI must have run before any of them.
    /// </summary>
    private GameObject[] lvlIcons;
    /// <summary>
    /// Set only by UnlockGrandadsLevelIcon, which must find a matching icon before the tutorial
    /// taps this button.
    /// </summary>
    private Button grandadLvlIcon;
    /// <summary>
    /// Set only by UnlockSheepLvlIcon, under the same precondition as grandadLvlIcon.
    /// </summary>
    private Button sheepLvlIcon;
    /// <summary>
    /// The tutorial resets these two to false and then waits on them, but only ever writes false
    /// here, so the waits end only when code outside this class sets them to true.
    /// </summary>
    public bool grandadHasCompletedWork = false;
    public bool brotherHasSoldItem = false; 
    public bool orderStarted = false; 
    /// <summary>
    /// All permissions start open; StartingTutorial closes them and reopens them at its end.
    /// </summary>
    private bool allowRefundingItems = true;
    private bool allowNotifications = true;
    private bool allowPressingOnMother = true;
    private bool allowPressingOnGrandad = true;
    private bool allowingSheeringOfSheep = true;
    private bool allowSkipping = true;
    public bool AllowRefundingItems { get { return allowRefundingItems; } }
    public bool AllowNotifications { get { return allowNotifications; } }
    public bool AllowPressingOnMother { get { return allowPressingOnMother; } }
    public bool AllowPressingOnGrandad { get { return allowPressingOnGrandad; } }
    public bool AllowingSheeringOfSheep { get { return allowingSheeringOfSheep; } }
    public bool AllowSkipping { get { return allowSkipping; } }

    /// <summary>
    /// Every Tap and TapUI appends its component here. The null check in RemoveAllTouchPrompts
    /// skips components Unity has already destroyed, since destroyed objects compare equal to null.
    /// </summary>
    List<TouchPromptTarget> activeTouchPrompts = new List<TouchPromptTarget>();

    void Awake()
    { 
        instance = this;
    }

    public void Setup()
    {
        // Reuses the persisted object by reference, so changes to save also change the stored
        // data. Save only matters when a fresh ProgressionData had to be created.
        if (GameManager.Instance.Persistence.Save.progressSave != null) 
        {
            save = GameManager.Instance.Persistence.Save.progressSave;
        }
        else
        {
            save = new ProgressionData();
        }
    }

    public void Save()
    {
        GameManager.Instance.Persistence.Save.progressSave = save;
    }

    public void CheckForTutorial()
    {
        // Each call starts a new coroutine while the flag is unset, so a second call before
        // completion would run the tutorial twice at once.
        if (!save.completedFirstTutorial)
        {
            StartCoroutine(StartingTutorial()); 
        }
    }

    void HideAllUI()
    {
        currencies.SetActive(false);
        queues.SetActive(false);
        packs.SetActive(false);
        designsIcon.SetActive(false);
        characterIcon.SetActive(false);
        shopIcon.SetActive(false);
        wools.SetActive(false);
        characterSelection.SetActive(false);
        levelUpButtons.SetActive(false);
        buttonCurrency.SetActive(false);
        // Level icons are found by tag at the first hide, so only icons active right now are collected;
        // FindGameObjectsWithTag skips inactive objects. Icons hidden here stay in this array for
        // later unlocking, so a later hide keeps it.
        lvlIcons = lvlIcons ?? GameObject.FindGameObjectsWithTag("LevelIcon");
        HideLvlIcons();
    }  

    void EndFirstTutorial()
    {
        // Queues, currencies and wools are not shown here because earlier steps of the tutorial
        // have already unlocked them.
        packs.SetActive(true);
        designsIcon.SetActive(true);
        characterIcon.SetActive(true);
        shopIcon.SetActive(true);
        characterSelection.SetActive(true);
        buttonCurrency.SetActive(true);
        for (int i = 0; i < lvlIcons.Length; i++)
        { 
            lvlIcons[i].SetActive(true);
        }
    }

    void HideLvlIcons()
    {
        for (int i = 0; i < lvlIcons.Length; i++)
        { 
            lvlIcons[i].SetActive(false);
        }
    }

    void UnlockQueue()
    {
        queues.SetActive(true); 
    }

    void UnlockCurrency()
    {
        currencies.SetActive(true); 
    }

    void UnlockCharAndDesigns()
    {
        designsIcon.SetActive(true); 
        characterIcon.SetActive(true); 
    }

    void UnlockWool()
    {
        wools.SetActive(true); 
    }

    // Characters
    void UnlockCharactersLevelIcons()
    { 
        for (int i = 0; i < lvlIcons.Length; i++)
        { 
            // An icon counts as a character icon when its grandparent carries a TaskProgressBar;
            // icons under a SheepProgressBar stay hidden.
            if (lvlIcons[i].transform.parent.parent.GetComponent<TaskProgressBar>())
            { 
                lvlIcons[i].SetActive(true); 
            }
        }
        characterSelection.SetActive(true);
    }

    void UnlockGrandadsLevelIcon()
    {
        for (int i = 0; i < lvlIcons.Length; i++)
        { 
            if (lvlIcons[i].transform.parent.parent.GetComponent<TaskProgressBar>())
            { 
                // Takes the first icon whose task bar's character window reports id 1, keeps its
                // Button for the tutorial, and stops searching.
                if (lvlIcons[i].transform.parent.parent.GetComponent<TaskProgressBar>().charWindow.CharacterId() ==  1)
                { 
                   grandadLvlIcon = lvlIcons[i].gameObject.GetComponent<Button>();
                   lvlIcons[i].SetActive(true); 
                   break;
                }
            }
        }
    }

    void UnlockSheepLvlIcon()
    { 
        for (int i = 0; i < lvlIcons.Length; i++)
        { 
            // Takes the first icon whose grandparent has a SheepProgressBar.
            if (lvlIcons[i].transform.parent.parent.GetComponent<SheepProgressBar>())
            { 
                sheepLvlIcon = lvlIcons[i].gameObject.GetComponent<Button>();
                lvlIcons[i].SetActive(true); 
                break; 
            }
        }
    }

    void ShowInfoBox(string info)
    { 
        AudioManager.instance.PlaySound(FxClips.Select_Mc, 0f, 1f, 1f);
        infoBoxText.text = info; 
        infoBox.SetActive(true); 
    }

    void HideInfoBox()
    { 
        infoBox.SetActive(false); 
        AudioManager.instance.PlaySound(FxClips.Tab_Close, 0f, 1f, 1f);
    }

    void HideMenus()
    {
        GameManager.Instance.GetUserInterface().CloseTabs(); 
    }

    void MoveCamera(Vector3 target, bool allowOveride = false)
    {
        // Uses the global auto-move speed; allowOveride is passed straight through and defaults to
        // false.
        GameManager.Instance.cameraMovement.MoveToTarget(target, GameManager.Instance.Settings.CameraAutoMoveSpeed, allowOveride); 
    }

    void AllowSaving(bool allow)
    { 
        GameManager.Instance.AllowSaving(allow); 
    }

    void RemoveAllTouchPrompts()
    {
        for (int i = 0; i < activeTouchPrompts.Count; i++)
        {
            if (activeTouchPrompts[i] != null)
            { 
               activeTouchPrompts[i].Remove(); 
            }
        }
    }

    void GrowSheepWool()
    {
        sheepScript.InstaGrow(); 
    }

    // Touch Handling
    IEnumerator Tap(GameObject target, bool moveCamera, bool showHand = true, int neededTaps = 1, GameObject overidePosition = null)
    { 
        // Captured by the callback below; the WaitUntil at the end polls it, so the coroutine
        // finishes on the frame after the required taps.
        bool tapped = false;

        GameObject newPromptAlert = Instantiate(tapPrompt); 
        Transform targetTransform = target.transform;
        Transform promptTransform = newPromptAlert.GetComponent<Transform>();

        if (overidePosition != null)
        { 
            // The prompt can sit over another object, such as a family member, while the taps
            // still count on target. In both branches z is forced to 0.
            promptTransform.position = new Vector3(overidePosition.transform.position.x, overidePosition.transform.position.y, 0);
        }
        else
        {
            promptTransform.position = new Vector3(targetTransform.position.x, targetTransform.position.y, 0);
        } 
        newPromptAlert.transform.GetChild(0).GetComponent<SpriteFloat>().StartMove();
        // When the hand is hidden or the target is inactive, the prompt stays invisible, but taps
        // on the target are still counted.
        newPromptAlert.SetActive((showHand && target.activeInHierarchy));

        TouchPromptTarget targetScript = target.AddComponent<TouchPromptTarget>();
        activeTouchPrompts.Add(targetScript);
        // The prompt object is handed to the TouchPromptTarget and is not destroyed here.
        // neededTaps is forwarded, so a value of 9 requires nine presses before the callback
        // fires.
        targetScript.Setup(newPromptAlert, () =>  
        { 
            tapped = true; 
        },false,  neededTaps);  
        // The camera pans to the target itself, not to the override position.
        if (moveCamera) GameManager.Instance.cameraMovement.MoveToTarget(target.transform.position, GameManager.Instance.Settings.CameraAutoMoveSpeed, false);
        yield return new WaitUntil(() => tapped); 
    }

    protected IEnumerator TapUI(GameObject target, float offsetX = 0, float offsetY = 0, float scale = 0.6f)
    { 
        bool tapped = false;

        GameObject newPromptAlert = Instantiate(tapPromptUi); 
        RectTransform targetTransform = target.GetComponent<RectTransform>();
        Canvas canvas = targetTransform.GetComponentInParent<Canvas>();

        // An empty child of the button, placed at the offset in the button's local space. The
        // prompt copies its world position each frame so it follows the button if the button
        // moves. For example, the exit buttons use (-44, -49).
        Transform tracker = new GameObject("t").transform;
        tracker.SetParent(targetTransform);
        tracker.localPosition = new Vector3(offsetX, offsetY);
        tracker.localScale = new Vector3(0.6f,0.6f,0.6f); 

        RectTransform rectTransform = newPromptAlert.GetComponent<RectTransform>();
        // Parented to the canvas rather than the button; scale then sets the prompt's size, from
        // 0.6 for plain buttons up to 2.5 for level icons.
        rectTransform.SetParent(canvas.transform);
        rectTransform.position = tracker.position;
        rectTransform.localScale = new Vector3 (scale,scale,scale);
        newPromptAlert.SetActive(target.activeInHierarchy);

        TouchPromptTarget targetScript = target.AddComponent<TouchPromptTarget>();
        activeTouchPrompts.Add(targetScript);
        targetScript.Setup(newPromptAlert, () =>  { tapped = true; },false, 1);  

        while (!tapped)
        {
            rectTransform.position = tracker.position;
            yield return null;
        }
        // Only the tracker is destroyed here; the prompt itself belongs to the TouchPromptTarget.
        Destroy(tracker.gameObject);
    }

    public void StartOrdersTutorial()
    {
        if (save.completedOrdersTutorial) { return; } 
        StartCoroutine(OrdersTutorial()); 
    }

    IEnumerator OrdersTutorial()
    {    
        // Only pans the camera to the orders box and ends on the next frame.
        MoveCamera(ordersBox.transform.position);  
        yield return null;  
    }

    // STARTING TUTORIAL
    IEnumerator StartingTutorial()
    {
        Debug.Log("Starting tutorial");
        inTutorial = true;
        HideAllUI();
        AllowSaving(false);
        // While the tutorial runs, refunds, skipping, shearing and notifications are blocked, and
        // saving is off so a half-finished tutorial is not stored.
        allowRefundingItems = false;
        allowSkipping = false;
        allowingSheeringOfSheep = false;
        allowNotifications = false;

        yield return new WaitForSeconds(1f);
        // Hides everything again after a second, so anything enabled during that first second is
        // turned off once more.
        HideAllUI();

        yield return new WaitForSeconds(2f);

        ShowInfoBox("Welcome to the Sheep Shop. Let's research a design!"); 

        yield return new WaitForSeconds(1f);

        yield return StartCoroutine(Tap(research,true,true)); 

        HideInfoBox();


        // From here were pressing the first design that will be unlocked
        yield return StartCoroutine(TapUI(GameObject.FindGameObjectWithTag("FirstItemButton"), 0f,0f,0.6f)); 
        // Counts one extra tap on the research station with no visible hand.
        yield return StartCoroutine(Tap(research, false, false));


        // Now were tapping it 9 times to complete research
        yield return StartCoroutine(Tap(research,false,true,9)); 
        // Blocks presses on the mother from here until the end of the tutorial.
        allowPressingOnMother = false;
        
        yield return new WaitForSeconds(1.5f);
        ShowInfoBox("Now it's researched, produce and sell the design!"); 
        UnlockQueue();

        // Points at the grandad's position while the spin station counts the tap.
        yield return StartCoroutine(Tap(spin,true,true,1,grandad));
        HideInfoBox();


        // From here were pressing the first design that will be unlocked
        yield return StartCoroutine(TapUI(GameObject.FindGameObjectWithTag("FirstItemButton"),0f,0f,0.6f)); 
        yield return StartCoroutine(TapUI(designerExitButton, -44f,-49f,0.6f)); 
        allowPressingOnGrandad = false;


        // Spin wheel tap
        yield return StartCoroutine(Tap(spin,false,false, 1,null)); 
        yield return StartCoroutine(Tap(spin,false,true, 9,grandad));
        MoveCamera(Vector3.zero);

        // Lets the item throw time pass before prompting the next station.
        yield return new WaitForSeconds(GameManager.Instance.Settings.ItemThrowTime);

        // dye pot tap
        yield return StartCoroutine(Tap(dye,false,false, 1, dad));
        yield return StartCoroutine(Tap(dye,false,true, 9, dad));

        yield return new WaitForSeconds(GameManager.Instance.Settings.ItemThrowTime);

        // knit tap
        yield return StartCoroutine(Tap(knit,false,false, 1, gran));
        yield return StartCoroutine(Tap(knit,false,true, 9, gran));

        yield return new WaitForSeconds(GameManager.Instance.Settings.ItemThrowTime);

        // qa analysis tap
        yield return StartCoroutine(Tap(qa,false,false, 1, mc));
        yield return StartCoroutine(Tap(qa,false,true, 9, mc));

        // Currency appears just before the first sale.
        UnlockCurrency();

        yield return new WaitForSeconds(GameManager.Instance.Settings.ItemThrowTime);
        
        // sell item
        yield return StartCoroutine(Tap(sell, false, false,1));

        yield return new WaitForSeconds(2f);
        
        // Upgrades
        ShowInfoBox("Upgrade a family member so they can work by themselves!");
        // Must run before the next TapUI, which uses the button this call stores.
        UnlockGrandadsLevelIcon();
        MoveCamera(grandad.transform.position);
        // Tap grandads lvl icon   
        yield return StartCoroutine(TapUI(grandadLvlIcon.gameObject, 0,0,2.5f));  
        
        HideInfoBox();
        // The level-up buttons are hidden before and after the upgrade tap, so only the prompted
        // button is offered.
        levelUpButtons.SetActive(false);
        yield return StartCoroutine(TapUI(upgradeCharacterButton, 0f,0f,0.6f));
        levelUpButtons.SetActive(false);
        yield return StartCoroutine(TapUI(characterExitButton,0f,0f,0.6f));  
        // Hides the grandad's icon again until EndFirstTutorial shows all icons.
        HideLvlIcons();

        yield return new WaitForSeconds(1f);
        allowPressingOnGrandad = true;


        // Sell produce 2
        ShowInfoBox("Make and sell another sock!");

        // Adds one unit of Wool before the second production run.
        GameManager.Instance.AddWool(WoolType.Wool, 1);
        yield return StartCoroutine(Tap(spin,false, true, 1,grandad));
        HideInfoBox();


        // From here were pressing the first design that will be unlocked
        yield return StartCoroutine(TapUI(GameObject.FindGameObjectWithTag("FirstItemButton"), 0f,0f,0.6f)); 

        // Reset before the exit tap so that only events after this point can end the two waits
        // below.
        grandadHasCompletedWork = false;
        brotherHasSoldItem = false;
        // Hide Spin wheel
        yield return StartCoroutine(TapUI(designerExitButton, -44f,-49f,0.6f)); 
        allowPressingOnGrandad = false;


        // The upgraded grandad is now left to work without prompts; the tutorial resumes when both
        // flags turn true.
        yield return new WaitUntil(() => grandadHasCompletedWork);
        MoveCamera(Vector3.zero);
        yield return new WaitUntil(() => brotherHasSoldItem);
        yield return new WaitForSeconds(2f);

       
        // Sheeping
        UnlockWool();
        ShowInfoBox("Tap the sheep to sheer it!"); 
        // Shearing is allowed only while this sheep tap is pending.
        allowingSheeringOfSheep = true;
        yield return StartCoroutine(Tap(sheep, true)); 
        allowingSheeringOfSheep = false; 
        HideInfoBox();


        yield return new WaitForSeconds(2.5f);
        
        // Sheep upgrade
        ShowInfoBox("Upgrade it so it yields more wool!");
        allowingSheeringOfSheep = false;

        // Must run before the next TapUI, which uses the stored sheep button.
        UnlockSheepLvlIcon();
        yield return StartCoroutine(TapUI(sheepLvlIcon.gameObject,0f,0f,2.5f)); 

        HideInfoBox();
        yield return StartCoroutine(TapUI(sheepUpgradeButton, 0,0,0.6f)); 
        yield return StartCoroutine(TapUI(shopExitButton, -44f,-49f,0.6f));

        allowingSheeringOfSheep = true;
        // Regrows the wool at once so the upgraded sheep can be sheared right away.
        GrowSheepWool();
        yield return StartCoroutine(Tap(sheep, true, true)); 
        yield return new WaitForSeconds(2.5f);
        MoveCamera(Vector3.zero);
        yield return new WaitForSeconds(1f);

        // end the tutorial
        EndFirstTutorial();
        Debug.LogWarning("Starting tutorial complete.");
        // The completion flag is set and saving re-enabled before SaveGame; otherwise the blocked
        // save would not store the finished tutorial.
        save.completedFirstTutorial = true;
        AllowSaving(true);
        allowRefundingItems = true;
        inTutorial = false;
        allowSkipping = true;
        allowPressingOnMother = true;
        allowNotifications = true;
        allowPressingOnGrandad = true;
        GameManager.Instance.SaveGame();
    }
}
}
