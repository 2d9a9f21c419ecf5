/*
 * Runs the work pipeline for one station and shares work between stations through static state.
 * Each Station adds itself to a static list for its StationType, and designs move between types
 * through static queues keyed by StationType. A station whose worker is idle dequeues a design in
 * TakeWorkFromQueue, and Work may first wait for a thrown item to land. Work then counts taps up
 * to the design's TapsNeeded for this type: player taps add a boost through tapWork, and automatic
 * progress adds one through progressedWork. When the count is reached, the design finishes here,
 * joins the active order from QA, or waits for room in the next station's queue. FinishWork then
 * frees the station and chains to the next queued design.
 */
using System.Collections;
using System.Collections.Generic;
using Lorlara.FX;
using Lorlara.Sprites;
using Lorlara.UI;
using Lorlara.UI.Meters;
using UnityEngine;

namespace Lorlara
{
    [RequireComponent(typeof(BoxCollider2D))]
    public class Station : MonoBehaviour, IInteractable
    {
        #region Fields

        /// <summary>
        /// The current stations, sprite.
        /// </summary>
        [SerializeField]
        private AdvancedSprite stationSprite;

        /// <summary>
        /// Reference to the worker spawnpoint transform.
        /// </summary>
        [SerializeField]
        protected Transform workerSpawnpoint;

        /// <summary>
        /// Assigned in Awake when set. AssignWorker refuses a second worker, so this one takes the
        /// slot before any later assignment.
        /// </summary>
        [SerializeField]
        private Worker defaultWorker;

        /// <summary>
        /// Type the finished design is queued to next. The enum's default value means the design
        /// ends here, so FinishWork runs right after the quality bonus.
        /// </summary>
        [SerializeField]
        private StationType nextStation;

        /// <summary>
        /// Selects this station's registry list and shared queue and switches behaviour: Sell skips
        /// progress bars and touch prompts, Research starts research, Spin gets a free first step,
        /// and QA may send the design to the active order.
        /// </summary>
        [SerializeField]
        protected StationType stationType = StationType.Research;

        /// <summary>
        /// Null means the station is never idle, so it neither takes work nor counts toward queue
        /// capacity.
        /// </summary>
        protected Worker activeWorker;
        /// <summary>
        /// True from the moment taps start counting until FinishWork; Interact and AutoInteract
        /// only add progress while it is set.
        /// </summary>
        protected bool working;
        protected TimeSince timeSinceLastTap;
        Coroutine stationWorkAnimation;
        /// <summary>
        /// Both delegates are rebuilt by Work for each design and capture that design's tap target.
        /// </summary>
        protected System.Action progressedWork;
        protected System.Action tapWork;

        /// <summary>
        /// True only while Work waits for a thrown item; IsIdle and IsWorking treat it as busy, so
        /// taps in that window do nothing.
        /// </summary>
        bool isWaitingForWork;
        AudioSource audioSource;
        /// <summary>
        /// Stops PlayAudio from restarting the clip on every work animation while it is already
        /// playing.
        /// </summary>
        bool playingAudio = false;

        protected int currentTaps;
        protected int neededTaps;

        /// <summary>
        /// Built once in Start from settings and reused by every yield that waits.
        /// </summary>
        protected WaitForSeconds waitForThrow;
        protected WaitForSeconds waitForCheckDelay;
        protected WaitForSeconds waitForAnim;

        /// <summary>
        /// Set only while taps are being counted, so UpdateTaps mirrors the count into
        /// design.works; null between designs.
        /// </summary>
        private ActiveDesign currentDesign;

        /// <summary>
        /// Filled by each station's Awake; entries are created on demand by Stations.
        /// </summary>
        public static Dictionary<StationType, List<Station>> stations = new Dictionary<StationType, List<Station>>();
        /// <summary>
        /// Designs waiting for any station of a type; the first idle station of that type to
        /// interact dequeues one.
        /// </summary>
        public static Dictionary<StationType, System.Collections.Generic.Queue<ActiveDesign>> stationQueues = new Dictionary<StationType, Queue<ActiveDesign>>();

        public Transform WorkerSpawnpoint
        {
            get
            {
                return workerSpawnpoint;
            }
        }

        #endregion Fields


        public Worker GetWorker()
        {
            return activeWorker;
        }


        /// <summary>
        /// Clears the queues of every station type in the dictionary, deletes the in-progress
        /// design, and stops every coroutine on this station, including Work and the animation. It
        /// then resets the flags, the worker and the audio.
        /// </summary>
        public void DeleteWork()
        {
            stationQueues.Clear();
            Debug.Log("Deleting work at "+stationType.ToString());
            if (currentDesign != null)
            {
                currentDesign.Delete();
            }
            currentDesign = null;
            StopAllCoroutines();
            working = false;
            isWaitingForWork = false;
            activeWorker.StopTalking ();
            activeWorker.FinishWork();
            StopPlayingAudio ();
        }

        #region Unity Functions

        /// <summary>
        /// Start path to init components.
        /// </summary>
        public virtual void Awake()
        {
            // Only the marker object is hidden; its position is still used to place the worker and
            // the touch prompts.
            workerSpawnpoint.gameObject.SetActive(false);

            audioSource = GetComponent<AudioSource>();

            Stations(stationType).Add(this);

            if (defaultWorker)
            {
                AssignWorker(defaultWorker);
            }

            // Interact compares this against CharacterTapCooldown, so it is reset here and after
            // each accepted tap.
            timeSinceLastTap = 0;
        }

        private void Start()
        {
            // These settings are read in Start, not Awake; Work and RunStationWorkAnimation yield
            // the cached waits.
            waitForThrow = new WaitForSeconds(GameManager.Instance.Settings.ItemThrowTime);

            waitForCheckDelay = new WaitForSeconds(GameManager.Instance.Settings.StationFreeCheckDelay);
            waitForAnim = new WaitForSeconds(GameManager.Instance.Settings.StationAnimationPlayTime);
            
        }

        /// <summary>
        /// Interact function for triggering work.
        /// </summary>
        public virtual void Interact()
        {

            // While working, a tap counts only after the cooldown has passed.
            if (working)
            {
                if (timeSinceLastTap >= GameManager.Instance.Settings.CharacterTapCooldown)
                {
                    TapWork();

                    // The tap effect plays only if the design is still unfinished after this tap.
                    // With 8 of 10 taps done and a boost of 2, the count reaches 10 and no effect
                    // plays.
                    if (currentTaps < neededTaps)
                    {
                        FXPooling.instance.CallEffect(FXType.Tap, activeWorker.transform.position);
                    }

                    timeSinceLastTap = 0;

                    
                    activeWorker.Tapped();
                    // Adds one per accepted tap, whatever the boost.
                    AchievementManager.instance.UpdatedValues(AchievementValues.Taps, 1, true);
                    
                }
            }
            else if (IsIdle() && StationQueue(stationType).Count >= 1)
            {
                // Not working and idle, with a queued design: this tap starts the next design
                // instead of adding progress.
                TakeWorkFromQueue();
            }
        }


        /// <summary>
        /// Same cooldown gate as Interact, but it advances by one step through progressedWork, with
        /// no tap effect or achievement; FinishWork uses it to chain queued work.
        /// </summary>
        protected virtual void AutoInteract()
        {
            if (working)
            {
                if (timeSinceLastTap >= GameManager.Instance.Settings.CharacterTapCooldown)
                {
                    ProgressWork();

                    timeSinceLastTap = 0;

                    
                }
            }
            else if (IsIdle() && StationQueue(stationType).Count >= 1)
            {
                TakeWorkFromQueue();
            }
        }

        protected virtual void TakeWorkFromQueue()
        {
            if (!IsIdle() || StationQueue(stationType).Count == 0)
            {
                Debug.LogError("Can't take from queue.");
                return;
            }

            ActiveDesign design = StationQueue(stationType).Dequeue();

            if (design == null)
            {
                Debug.LogError("Design is null.");
                return;
            }

            bool showRequest = false;

            // A non-zero worldLocation means the design has somewhere to be thrown from, and Work
            // waits for the throw. Vector2.zero skips the throw and the wait.
            if (design.worldLocation != Vector2.zero)
            {
                showRequest = true;

                // Dye throws a sack, Knit throws a box plus clothes tinted with the design's main
                // colour, and any other type throws the design icon.
                if (stationType == StationType.Dye)
                {
                    FromToSpawner.instance.Create(GameManager.Instance.sackOfWall, design.worldLocation, activeWorker.transform.position, GameManager.Instance.Settings.ItemThrowTime);
                }
                else if (stationType == StationType.Knit)
                {
                    FromToSpawner.instance.Create(GameManager.Instance.boxOfClothes, design.worldLocation, activeWorker.transform.position, GameManager.Instance.Settings.ItemThrowTime);
                    var ftItem = FromToSpawner.instance.Create(GameManager.Instance.clothesToDye, design.worldLocation, activeWorker.transform.position, GameManager.Instance.Settings.ItemThrowTime);
                    ftItem.GetComponent<SpriteRenderer>().color = design.Design.MainColor;
                }
                else
                {
                    FromToSpawner.instance.Create(design.Design.Icon, design.worldLocation, activeWorker.transform.position, GameManager.Instance.Settings.ItemThrowTime);
                }

                
            }

            design.ProgressToStation(stationType);
            // Moves the design's location to this worker, so the next station's throw starts from
            // here.
            design.worldLocation = activeWorker.transform.position;

            // StartCoroutine runs Work up to its first yield at once, so this station is already
            // not idle when the notifications are refreshed.
            StartCoroutine(Work(design, showRequest));
            ShowTapNotifications(stationType);
        }

        /// <summary>
        /// Adds taps directly with no cap check. With 8 of 10 done, ForceTaps(5) gives 13; Work's
        /// loop sees the count reached on its next frame.
        /// </summary>
        public void ForceTaps(int taps)
        {
            currentTaps += taps;

            UpdateTaps();

            if (stationType != StationType.Sell)
            {
                activeWorker.SetProgress(currentTaps, neededTaps);
            }
        }

        /// <summary>
        /// Called through SendMessage from the work delegates; it writes only while a design is
        /// being counted.
        /// </summary>
        public void UpdateTaps()
        {
            if (currentDesign != null)
                currentDesign.works = currentTaps;
        }

        #endregion

        /// <summary>
        /// Coroutine for one design: it counts taps, then hands the design on, and it keeps the
        /// station busy until the design leaves this station.
        /// </summary>
        protected IEnumerator Work(ActiveDesign design, bool waitToCatchItem)
        {
            isWaitingForWork = true;

            if (waitToCatchItem)
            { 
                // Matches the item's flight time before the worker starts.
                yield return waitForThrow;
                
            }
            working = true;
            isWaitingForWork = false;

            activeWorker.StartWork();

            // The tap target comes from the design for this station type, so each station can need
            // a different number.
            currentTaps = 0;
            neededTaps = design.Design.TapsNeeded(stationType);
            currentDesign = design;

            if(stationType != StationType.Sell)
            {
                activeWorker.SetProgress(currentTaps, neededTaps);
            }
            

            if (stationType == StationType.Research)
            {
                design.Design.StartResearch();
            }

            if(stationType != StationType.Sell)
            {
                activeWorker.Talk(GameManager.Instance.GetHudIcon(stationType), design.Design.Icon, false);
            }
                

            if (stationType != StationType.Sell)
            {
                // A worker with Wps of 0.5 or less, or any Spin station, gets a touch prompt.
                if (activeWorker.Wps <= 0.5f || stationType == StationType.Spin)
                {
                    GameManager.Instance.PromptTouch(gameObject, workerSpawnpoint.position);
                }
            }
                

            // The count is checked before the increment, so each call adds at most one and never
            // passes neededTaps.
            progressedWork = delegate
            {

                
                if (currentTaps < neededTaps)
                {
                    currentTaps++;

                    gameObject.SendMessage("UpdateTaps");

                    if(stationType != StationType.Sell)
                    {
                        activeWorker.SetProgress(currentTaps, neededTaps);
                    }
                        

                    if (stationWorkAnimation != null)
                    {
                        StopCoroutine(stationWorkAnimation);
                    }

                    stationWorkAnimation = StartCoroutine(RunStationWorkAnimation());
                }
                
            };
            // Adds the tap boost, which can pass the target. With 9 of 10 done and a boost of 3,
            // the count becomes 12; the loop's less-than test still ends.
            tapWork = delegate
            {
                if (currentTaps < neededTaps)
                {
                    int boost = GameManager.Instance.GetTapBoost();
                    currentTaps += boost;
                    
                    gameObject.SendMessage("UpdateTaps");

                    if(stationType != StationType.Sell)
                    {
                        UI.CreateTextPopUp.instance.CreateInstance(workerSpawnpoint.transform.position, 2.5f, boost.ToString(), Vector3.up * 2, 1, Color.green, 3.5f, true, Color.black, 0.1f);
                        activeWorker.SetProgress(currentTaps, neededTaps);
                    }
                        
                    AudioManager.instance.PlayProgressWork(currentTaps, neededTaps);

                    if (stationWorkAnimation != null)
                    {
                        StopCoroutine(stationWorkAnimation);
                    }

                    stationWorkAnimation = StartCoroutine(RunStationWorkAnimation());
                }
            };

            // Spin starts with one automatic step and a tap effect.
            if(stationType == StationType.Spin)
            {
                ProgressWork();
                FXPooling.instance.CallEffect(FXType.Tap, activeWorker.transform.position);
            }
            
            if(stationType == StationType.Research)
            {
                GameManager.Instance.PromptTouch(gameObject);
            }
                

            // Polls each frame. Progress arrives from Interact, AutoProgressWork, ForceTaps or
            // ForceCompleteWork.
            while (currentTaps < neededTaps)
            {
                yield return null;
            }

            // Cleared before the waits below, so UpdateTaps stops writing to this design.
            currentDesign = null;

            if (stationType != StationType.Sell)
            {
                activeWorker.SetProgress(neededTaps, neededTaps);
            }
                

            activeWorker.FinishWork();

            progressedWork = null;

            if (stationWorkAnimation != null)
            {
                StopCoroutine(stationWorkAnimation);
            }

            if (stationSprite)
            {
                stationSprite.ChangeState(SpriteState.Default);
            }

            // Last station in the chain: add this worker's quality bonus, then free the station
            // straight away.
            if (nextStation == default(StationType))
            {
                design.AddQualityBonus(activeWorker.QualityModifer);
                FinishWork(design);
                yield break;
            }

            // A QA design that matches the active order goes into the order box, if the order can
            // take it, instead of the next queue.
            if (stationType == StationType.QA && Orders.instance.ActiveOrder == design.Design.Id && Orders.instance.CanAddToOrder())
            {
                design.Sold();
                Orders.instance.AddToOrder();

                FromToSpawner.instance.Create(design.Design.Icon, design.worldLocation, Orders.instance.BoxLocation, GameManager.Instance.Settings.ItemThrowTime);
                FinishWork(design);
                yield break;
            }

            // The worker holds the item while waiting for capacity, polling at the check delay.
            activeWorker.HoldItem();

            if (!CanAddDesignToStationQueue(nextStation))
            {
                activeWorker.Talk(GameManager.Instance.GetHudIcon(nextStation), design.Design.Icon, true);
                StopPlayingAudio();
                while (!CanAddDesignToStationQueue(nextStation))
                {
                    yield return waitForCheckDelay;
                }
            }

            StopPlayingAudio();
            // Enqueueing offers the design to idle stations of the next type at once, so it may be
            // dequeued in this call.
            AddDesignToStationQueue(nextStation, design);
            design.AddQualityBonus(activeWorker.QualityModifer);
            activeWorker.Talk(GameManager.Instance.FinishedJobHudIcon, design.Design.Icon, false);

            // Still at QA after enqueueing means no Sell station took the design, so the player is
            // told to sell stock.
            if (stationType == StationType.QA && design.CurrentStation == stationType)
            {
                NotificationsManager.instance.CallNotification(design.Design.Icon, "Your shop is full, sell your stock.");
            }

            // The station stays busy until the design's CurrentStation is no longer this type.
            while (design.CurrentStation == stationType)
            {
                yield return null;
            }

            FinishWork(design);
        }


        /// <summary>
        /// Completes the current design progress.
        /// </summary>
        public void ForceCompleteWork()
        {
            // Work sees the target reached on its next frame and finishes normally.
            currentTaps = neededTaps;
        }

        /// <summary>
        /// Frees the station, then pulls the next queued design, if any, through AutoInteract.
        /// </summary>
        protected virtual void FinishWork(ActiveDesign design)
        {
            working = false;

            activeWorker.StopTalking();
            activeWorker.FinishWork();
            StopPlayingAudio();

            if (StationQueue(stationType).Count >= 1)
            {
                AutoInteract();
            }
        }

        #region TouchToProgress

        /// <summary>
        /// Sell stations ignore automatic progress; other stations drop their touch prompt and
        /// advance one step.
        /// </summary>
        public void AutoProgressWork()
        {
            if(stationType != StationType.Sell)
            {
                GameManager.Instance.RemoveTouchPrompt(gameObject);
                ProgressWork();
            }
        }

        protected void ProgressWork()
        {
            if (activeWorker == null)
            {
                return;
            }

            if (progressedWork != null)
            {
                progressedWork();
            }
        }

        protected void TapWork()
        {
            if (activeWorker == null)
            {
                return;
            }

            if (tapWork != null)
            {
                tapWork();
            }
        }

        #endregion

        /// <summary>
        /// Starts the clip only if it is not already playing.
        /// </summary>
        void PlayAudio()
        {
            if (playingAudio == false && audioSource)
            {
                audioSource.Play();
                playingAudio = true;
            }
        }

        protected void StopPlayingAudio()
        {
            if (audioSource)
            {
                audioSource.Stop();
                playingAudio = false;
            }
        }

        /// <summary>
        /// Each progress step restarts this coroutine, so the in-use state lasts one animation time
        /// after the latest step.
        /// </summary>
        IEnumerator RunStationWorkAnimation()
        {
            activeWorker.PlayWorkAnimation(true);

            PlayAudio();

            if (stationSprite)
            {
                stationSprite.ChangeState(SpriteState.InUse);
            }

            yield return waitForAnim;

            activeWorker.PlayWorkAnimation(false);

            if (stationSprite)
            {
                stationSprite.ChangeState(SpriteState.Default);
            }

            // Cleared so the delegates do not stop a finished coroutine.
            stationWorkAnimation = null;

            StopPlayingAudio();
        }

        #region StaticAccessFunctions

        /// <summary>
        /// Creates the list on first use, so lookups for an unregistered type return an empty list.
        /// </summary>
        public static List<Station> Stations(StationType stationType)
        {
            if (!stations.ContainsKey(stationType))
            {
                stations.Add(stationType, new List<Station>());
            }
            return stations[stationType];
        }

        /// <summary>
        /// Null is accepted when no worker is set and leaves the station without one. A valid
        /// worker is linked both ways and moved to the spawnpoint.
        /// </summary>
        public void AssignWorker(Worker worker)
        {
            if (activeWorker != null)
            {
                Debug.LogError("This station already has a worker.");
                return;
            }

            activeWorker = worker;
            working = false;

            if (activeWorker == null)
            {
                return;
            }

            activeWorker.AssignStation(this);
            activeWorker.gameObject.transform.position = workerSpawnpoint.position;

            // Work already queued for this type shows the prompt at once.
            if (StationQueue(stationType).Count >= 1)
            {
                ShowTapNotification(true);
            }
        }

        /// <summary>
        /// Enqueues the design and offers it to every station of that type that is not working;
        /// Interact takes work only from an idle station.
        /// </summary>
        public static void AddDesignToStationQueue(StationType stationType, ActiveDesign design)
        {
            StationQueue(stationType).Enqueue(design);

            if (stationType == StationType.Sell || stationType == StationType.Research)
            {
                ShowTapNotifications(stationType);
            }

            if (stationType != StationType.Research || stationType != StationType.Sell)
            {
                foreach (Station station in Stations(stationType))
                {
                    if (station.working == false)
                    {
                        station.Interact();
                    }
                }
            }

            // Only the first Sell station is told about the new item.
            if(stationType == StationType.Sell)
            {
                if (Stations(stationType).Count > 0)
                {
                    Stations(stationType)[0].ItemHasBeenAddedToQueue();
                }
            }
            

        }

        protected virtual void ItemHasBeenAddedToQueue()
        {
            // nothing by default, but available for overrides.
        }

        /// <summary>
        /// Sell capacity is the number of displays. Other types hold at most one waiting design per
        /// idle station: with 2 idle stations and 2 queued, no more fit.
        /// </summary>
        public static bool CanAddDesignToStationQueue(StationType stationType)
        {
            if (stationType == StationType.Sell)
            {
                return StationQueue(stationType).Count < SellStation.NumberOfDisplays();
            }

            return StationQueue(stationType).Count < IdleWorkers(stationType);
        }

        protected static int IdleWorkers(StationType stationType)
        {
            int ct = 0;

            foreach (Station station in Stations(stationType))
            {
                if (station.IsIdle())
                {
                    ct++;
                }
            }

            return ct;
        }

        /// <summary>
        /// A station without a worker is never idle, so it neither counts toward queue capacity nor
        /// takes work; nor is one waiting for a thrown item to land.
        /// </summary>
        protected bool IsIdle()
        {
            if (activeWorker != null && !working && !isWaitingForWork)
            {
                return true;
            }

            return false;
        }

        protected static Queue<ActiveDesign> StationQueue(StationType stationType)
        {
            if (!stationQueues.ContainsKey(stationType))
            {
                stationQueues.Add(stationType, new Queue<ActiveDesign>());
            }

            return stationQueues[stationType];
        }

        /// <summary>
        /// The prompt appears only on idle stations, and only while the queue has work.
        /// </summary>
        public static void ShowTapNotifications(StationType stationType)
        {
            bool show = StationQueue(stationType).Count > 0;

            foreach (Station station in Stations(stationType))
            {
                station.ShowTapNotification(show && station.IsIdle());
            }
        }

        /// <summary>
        /// Only a worker with zero Wps, with no automatic progress, is prompted to take work;
        /// hiding applies to every non-Sell station.
        /// </summary>
        protected virtual void ShowTapNotification(bool show)
        {
            if (show)
            {
                if (activeWorker.Wps == 0)
                {
                    if (stationType != StationType.Sell)
                    {
                        GameManager.Instance.PromptTouch(gameObject, workerSpawnpoint.position);
                    }
                        
                }
            }
            else
            {
                if(stationType != StationType.Sell)
                {
                    GameManager.Instance.RemoveTouchPrompt(gameObject);
                }
            }
        }


        #endregion

        /// <summary>
        /// Is this station wokring, or is it waiting for work to finish (by an automatic production) for example?
        /// </summary>
        /// <returns></returns>
        public bool IsWorking()
        {
            // Counts the throw wait as working, unlike the working field alone.
            return working || isWaitingForWork;
        }

        public StationType GetStationType()
        {
            return stationType;
        }

        public int GetCurrentTaps()
        {
            return currentTaps;
        }

        public int GetTargetTaps()
        {
            return neededTaps;
        }
    }
}
