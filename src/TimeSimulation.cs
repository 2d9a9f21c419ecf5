/*
 * Simulates idle progress on the production line for time spent away. SetData stores the elapsed
 * span, a copy of the saved active designs, the shared queue list and the active order.
 * SimulateTime then turns the span into per-station work banks and runs one item per station from
 * QA back to Spin. Each finished item is handed to the next station while that station is free,
 * and new items are drawn from the queue at Spin. FinishSimulation writes the resulting stations
 * and progress back through the Designer and re-queues what was not started. It then either shows
 * the idle summary at once or stores it for AllowPopup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lorlara;

public class TimeSimulation : MonoBehaviour
{

    private static TimeSimulation instance;
    private TimeSpan timeSpan;
    /// <summary>
    /// designs is a copy made in SetData, so stations can remove entries without touching the
    /// caller's list; simulatedDesigns collects the designs whose final station and progress are
    /// applied.
    /// </summary>
    private List<SavedActiveDesign> designs, simulatedDesigns = new List<SavedActiveDesign>();
    /// <summary>
    /// The queue is kept by reference, so entries that CheckQueue consumes are removed from the
    /// caller's list as well.
    /// </summary>
    private List<string> queue;

    [SerializeField]
    private CharacterTab characters;
    [SerializeField]
    private Station spin, dye, knit, qa, research;
    [SerializeField]
    private Designer designer;
    [SerializeField]
    private GameObject idleAlert;
    [SerializeField]
    private Text idleAlertText;
    /// <summary>
    /// When true, FinishSimulation only prepares the summary text and AllowPopup shows it later.
    /// </summary>
    public bool holdOffPopup;
    private bool readyToShowPopup;
    string popuptext;
    private Order order;

    private bool appStart;
    /// <summary>
    /// Work banks hold how many taps each station's worker can do in the simulated time;
    /// brothersStock caps how many items the sell station can hold.
    /// </summary>
    private int spinWorks, dyeWorks, knitWorks, qaWorks, researchWorks, brothersStock;

    private SimStation spinStation, dyeStation, knitStation, qaStation, sellStation, researchStation;
    /// <summary>
    /// holdingItem marks a station blocked by an item it could not finish or pass on, so no further
    /// item enters it; currentStock is used only for the sell station.
    /// </summary>
    private struct SimStation
    {
        public bool holdingItem;
        public int currentStock;
    }

    public static TimeSimulation Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Must run before SimulateTime, which does nothing while designs is still null.
    /// </summary>
    public void SetData(TimeSpan timeToSimulate, List<SavedActiveDesign> designs, List<string> queue, Order activeOrder, bool appStart)
    {
        this.timeSpan = timeToSimulate;
        this.designs = new List<SavedActiveDesign>(designs);
        this.queue = queue;
        this.order = activeOrder;
        this.appStart = appStart;
    }

    /// <summary>
    /// The appStart argument replaces the value given to SetData.
    /// </summary>
    public void SimulateTime(bool appStart = true)
    {
        if(designs == null)
        {
            return;
        }

        Debug.Log("Simulation idle of: " + timeSpan);

        this.appStart = appStart;

        NewTimeSimulation();
    }

    private float totalWorkTime;

    /// <summary>
    /// Shows the stored summary only after FinishSimulation has prepared it, on app start, and with
    /// popups held off.
    /// </summary>
    public void AllowPopup()
    {
        // don't show popup if no items sold
        if(sellStation.currentStock == 0)
        {
            return;
        }

        if (holdOffPopup && readyToShowPopup && appStart)
        {
            idleAlertText.text = popuptext;
            idleAlert.SetActive(true);
        }
    }

    private void NewTimeSimulation()
    {
        if(designs.Count == 0 && queue.Count == 0)
        {
            Debug.Log("Skipping time simulation as there's no active items.");
            return;
        }

        double totalSeconds = timeSpan.TotalSeconds;
        // Spans are capped at one week (604,800 seconds), and a negative span also becomes a full
        // week; three days, for example, stays at 259,200.
        if(totalSeconds > 604800 || totalSeconds < 0)
        {
            totalSeconds = 604800;
        }
        float timeToGenerate = (float) totalSeconds;

        totalWorkTime = timeToGenerate;

        Debug.Log("Building work banks for seconds: " + timeToGenerate);

        // Each bank is work per second × seconds, truncated: 0.5 × 3,600 gives 1,800 taps. A
        // product beyond the int range can convert to a negative number, which
        // EnsureWorksValuesAreValid replaces.
        spinWorks = (int) (spin.GetWorker().Wps * timeToGenerate);
        dyeWorks = (int) (dye.GetWorker().Wps * timeToGenerate);
        knitWorks = (int) (knit.GetWorker().Wps * timeToGenerate);
        qaWorks = (int) (qa.GetWorker().Wps * timeToGenerate);
        researchWorks = (int) (research.GetWorker().Wps * timeToGenerate);
        brothersStock = characters.GetBrotherStock();

        EnsureWorksValuesAreValid();

        // Set all stations to blank slate
        simulatedDesigns.Clear();
        spinStation = new SimStation();
        dyeStation = new SimStation();
        knitStation = new SimStation();
        qaStation = new SimStation();
        sellStation = new SimStation();

        // Research uses its own bank and runs independently of the production stations.
        SimulateResearchStation();

        // Bros logic
        SimulateBrotherStation();

        // Start with last station and work backwards to simulate progression and blockages.
        SimulateQAStation();
        SimulateKnitStation();
        SimulateDyeStation();
        SimulateSpinStation();

        FinishSimulation();
    }

    private void FinishSimulation()
    {
        Debug.Log("Active designs: " + simulatedDesigns.Count);

        int soldItems = 0;

        foreach(SavedActiveDesign design in simulatedDesigns)
        {
            Debug.Log("Moved active design: " + design.id + " at station " + design.station + " with " + design.works + " progress.");
            // The sold count includes designs that were already at the sell station before the
            // simulation.
            if(design.station == StationType.Sell)
            {
                soldItems++;
            }
            // Pipe design state into normal state.
            if(design.station != StationType.Unassigned)
            {
                designer.ForceNewDesignToStation(design.id, design.station, design.works);
            }
        }
        if (appStart && simulatedDesigns.Count != 0)
        {
            if (holdOffPopup)
            {
                // idleAlertText.text serves as the template: {0} receives NumberDisplay's format
                // of totalWorkTime, {1} the sold count, and {2} an empty string for exactly one
                // item and "s" otherwise.
                popuptext = string.Format(idleAlertText.text, NumberDisplay.GetTimeFormat(totalWorkTime, true), soldItems, soldItems == 1 ? string.Empty : "s");
                readyToShowPopup = true;
            }
            else
            {
                // Here the template text is overwritten with the filled-in message.
                idleAlertText.text = string.Format(idleAlertText.text, NumberDisplay.GetTimeFormat(totalWorkTime, true), soldItems, soldItems == 1 ? string.Empty : "s");
                idleAlert.SetActive(true);
            }
        }

        // Queue entries that CheckQueue did not start are handed back to the Designer queue in
        // order.
        if(queue.Count > 0)
        {
            foreach(string designId in queue)
            {
                Debug.Log("Item in queue: " + designId);
                designer.ForceDesignToQueue(designId);
            }
        }
    }

    // Moves every design already waiting at the brothers' sell station into the simulated list
    private void SimulateBrotherStation()
    {
        // Iterating backwards keeps the indices valid while RemoveAt drops entries. Each item
        // counted here leaves less room for QA output under brothersStock.
        for(int i = designs.Count - 1; i >= 0; i--)
        {
            if (designs[i].station == StationType.Sell)
            {
                sellStation.currentStock++;
                simulatedDesigns.Add(designs[i]);
                designs.RemoveAt(i);
            }
        }
    }

    private void SimulateResearchStation()
    {
        SavedActiveDesign design = null;
        for (int i = designs.Count - 1; i >= 0; i--)
        {
            if (designs[i].station == StationType.Research)
            {
                design = designs[i];
                designs.RemoveAt(i);
                break;
            }
        }

        if (design == null)
        {
            return;
        }

        // Example: with 100 taps needed and 40 done, a bank of 30 gives 70, and a bank of 80 gives
        // exactly 100.
        int tapsNeeded = designer.GetResearchTapsNeededForAnItem(design.id);
        int works = design.works;
        int diff = tapsNeeded - works;

        // If the bank cannot cover the remaining taps, the bank is added to progress; otherwise
        // progress is capped at exactly tapsNeeded. The research bank is never reduced, since only
        // one item is simulated.
        if (researchWorks < diff)
        {
            design.works = researchWorks + works;
            simulatedDesigns.Add(design);
            return;
        }
        else
        {
            design.works = tapsNeeded;
            simulatedDesigns.Add(design);
        }
    }

    /// <summary>
    /// Takes the QA design from the list when called with null, or a design passed on by the knit
    /// station, which is relabelled QA.
    /// </summary>
    private void SimulateQAStation(SavedActiveDesign qaDesign = null)
    {
        if (qaStation.holdingItem)
        {
            Debug.LogError("Holding item.");
            return;
        }

        if (qaDesign == null)
        {
            for (int i = designs.Count - 1; i >= 0; i--)
            {
                if (designs[i].station == StationType.QA)
                {
                    qaDesign = designs[i];
                    designs.RemoveAt(i);
                    break;
                }
            }
        }
        else
        {
            qaDesign.station = StationType.QA;
        }

        if (qaDesign == null)
        {
            return;
        }

        // Example: with 50 taps needed, 20 done and a bank of 100, the diff of 30 finishes the
        // item and leaves 70 in the bank.
        int tapsNeeded = designer.GetTapsNeededForAnItem(qaDesign.id);
        int works = qaDesign.works;
        int diff = tapsNeeded - works;

        if (qaWorks < diff)
        {
            qaDesign.works = qaWorks + works;
            simulatedDesigns.Add(qaDesign);
            qaStation.holdingItem = true;
            return;
        }
        else
        {
            qaWorks -= diff;
            qaDesign.works = tapsNeeded;

            // A finished item for the started active order counts toward that order while it still
            // needs more, and it is not added to simulatedDesigns.
            if (order != null && order.started && qaDesign.id == order.designId && order.amountNeeded > order.amountMade)
            {
                order.amountMade++;
                return;
            }

            // Otherwise the item moves to Sell with its progress reset if the brothers have room;
            // if not, it stays finished at QA and blocks the station.
            if (sellStation.currentStock < brothersStock)
            {
                qaDesign.works = 0;
                sellStation.currentStock++;
                qaDesign.station = StationType.Sell;
                simulatedDesigns.Add(qaDesign);
                return;
            }
            else
            {
                simulatedDesigns.Add(qaDesign);
                qaStation.holdingItem = true;
                return;
            }
        }
    }

    /// <summary>
    /// Same pattern as QA: an unfinished item blocks the station, and a finished one is passed to
    /// QA with its progress zeroed when QA is free, using whatever is left of QA's bank.
    /// </summary>
    private void SimulateKnitStation(SavedActiveDesign simulatingDesign = null)
    {
        if (knitStation.holdingItem)
        {
            Debug.LogError("Holding item.");
            return;
        }

        if (simulatingDesign == null)
        {
            for (int i = designs.Count - 1; i >= 0; i--)
            {
                if (designs[i].station == StationType.Knit)
                {
                    simulatingDesign = designs[i];
                    designs.RemoveAt(i);
                    break;
                }
            }
        }
        else
        {
            simulatingDesign.station = StationType.Knit;
        }

        if (simulatingDesign == null)
        {
            return;
        }

        int tapsNeeded = designer.GetTapsNeededForAnItem(simulatingDesign.id);
        int works = simulatingDesign.works;
        int diff = tapsNeeded - works;

        if (knitWorks < diff)
        {
            simulatingDesign.works = knitWorks + works;
            simulatedDesigns.Add(simulatingDesign);
            knitStation.holdingItem = true;
            return;
        }
        else
        {
            knitWorks -= diff;
            simulatingDesign.works = tapsNeeded;

            if (!qaStation.holdingItem)
            {
                simulatingDesign.works = 0;
                SimulateQAStation(simulatingDesign);
            }
            else
            {
                simulatedDesigns.Add(simulatingDesign);
                knitStation.holdingItem = true;
                return;
            }
        }
    }

    /// <summary>
    /// Same pattern, passing finished items to the knit station.
    /// </summary>
    private void SimulateDyeStation(SavedActiveDesign simulatingDesign = null)
    {
        if (dyeStation.holdingItem)
        {
            Debug.LogError("Holding item.");
            return;
        }

        if (simulatingDesign == null)
        {
            for (int i = designs.Count - 1; i >= 0; i--)
            {
                if (designs[i].station == StationType.Dye)
                {
                    simulatingDesign = designs[i];
                    designs.RemoveAt(i);
                    break;
                }
            }
        }
        else
        {
            simulatingDesign.station = StationType.Dye;
        }

        if (simulatingDesign == null)
        {
            return;
        }

        int tapsNeeded = designer.GetTapsNeededForAnItem(simulatingDesign.id);
        int works = simulatingDesign.works;
        int diff = tapsNeeded - works;

        if (dyeWorks < diff)
        {
            simulatingDesign.works = dyeWorks + works;
            simulatedDesigns.Add(simulatingDesign);
            dyeStation.holdingItem = true;
            return;
        }
        else
        {
            dyeWorks -= diff;
            simulatingDesign.works = tapsNeeded;

            if (!knitStation.holdingItem)
            {
                simulatingDesign.works = 0;
                SimulateKnitStation(simulatingDesign);
            }
            else
            {
                simulatedDesigns.Add(simulatingDesign);
                dyeStation.holdingItem = true;
                return;
            }
        }
    }

    private void SimulateSpinStation(SavedActiveDesign simulatingDesign = null)
    {
        if (spinStation.holdingItem)
        {
            Debug.LogError("Holding item.");
            return;
        }

        if (simulatingDesign == null)
        {
            for (int i = designs.Count - 1; i >= 0; i--)
            {
                if (designs[i].station == StationType.Spin)
                {
                    simulatingDesign = designs[i];
                    designs.RemoveAt(i);
                    break;
                }
            }
        }
        else
        {
            simulatingDesign.station = StationType.Spin;
        }

        // With no spin design in progress, the first queued design starts here.
        if (simulatingDesign == null)
        {
            CheckQueue();
            return;
        }

        int tapsNeeded = designer.GetTapsNeededForAnItem(simulatingDesign.id);
        int works = simulatingDesign.works;
        int diff = tapsNeeded - works;

        if (spinWorks < diff)
        {
            simulatingDesign.works = spinWorks + works;
            simulatedDesigns.Add(simulatingDesign);
            spinStation.holdingItem = true;
            return;
        }
        else
        {
            spinWorks -= diff;
            simulatingDesign.works = tapsNeeded;

            if (!dyeStation.holdingItem)
            {
                simulatingDesign.works = 0;
                SimulateDyeStation(simulatingDesign);

                // After handing an item on, the next queued design starts with the remaining spin
                // bank. CheckQueue and this method call each other until the queue is empty, a
                // bank runs short or a station blocks.
                CheckQueue();
            }
            else
            {
                simulatedDesigns.Add(simulatingDesign);
                dyeStation.holdingItem = true;
                return;
            }
        }
    }

    /// <summary>
    /// Starts the first queued id at Spin with zero progress; ids never reached stay in the queue
    /// for FinishSimulation.
    /// </summary>
    private void CheckQueue()
    {
        if(queue.Count == 0)
        {
            return;
        }

        string next = queue[0];
        queue.Remove(next);
        SimulateSpinStation(new SavedActiveDesign(next, StationType.Spin, 0));
    }

    /// <summary>
    /// Runs after the banks are computed and before any station spends them.
    /// </summary>
    private void EnsureWorksValuesAreValid()
    {
        // Clamps any negative bank, or one at int.MaxValue, to int.MaxValue - 1. A single
        // assignment already ends each loop.
        while (spinWorks < 0 || spinWorks > int.MaxValue-1)
        {
            spinWorks = int.MaxValue-1;
        }
        while (dyeWorks < 0 || dyeWorks > int.MaxValue - 1)
        {
            dyeWorks = int.MaxValue - 1;
        }
        while (knitWorks < 0 || knitWorks > int.MaxValue - 1)
        {
            knitWorks = int.MaxValue - 1;
        }
        while (qaWorks < 0 || qaWorks > int.MaxValue - 1)
        {
            qaWorks = int.MaxValue - 1;
        }
        while (researchWorks < 0 || researchWorks > int.MaxValue - 1)
        {
            researchWorks = int.MaxValue - 1;
        }
    }
}
