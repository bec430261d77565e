/*
 * Drives trucks along waypoint paths with DOTween and pays gold per lap. AddTruck spawns a prefab
 * by level, wraps it in a CustomTruck and queues its id. A coroutine then releases queued trucks
 * half a second apart onto the open entry path, and the end of that path hands each truck to an
 * endlessly looping closed path. RemoveTruck only records a pending removal per level: a truck of
 * that level leaves when TruckPassingExit is next called for it, and its exit tween then destroys
 * it and drops it from the dictionary. Every tween's timeScale is recomputed from shared boost
 * values whenever a boost changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;

public class TruckController : MonoBehaviour
{
    [Header("REFERENCES")]
    public GridController gridController;
    public Game_Manager game_Manager;
    public Ui_Manager ui_Manager;
    public Audio_Manager audio_Manager;
    public Particles_Manager particleManager;

    [Header("PREFABS")]
    public GameObject[] truckPrefabs;

    [Header("WAYPOINTS")]
    public Transform[] waypoints;
    public Transform[] waypointsEntry;
    public Transform[] waypointsExit;
    /// <summary>
    /// World positions are captured once in Awake, so moving the waypoint transforms later does not
    /// change these paths.
    /// </summary>
    private Vector3[] path;
    private Vector3[] entryPath;
    private Vector3[] exitPath;

    /// <summary>
    /// Incremented on every spawn, so truck ids stay distinct for this controller's lifetime.
    /// </summary>
    int truckCounterID;
    /// <summary>
    /// Set while AddTruckCR drains the queue, so AddTruck never starts a second copy of it.
    /// </summary>
    bool addTruckIsRunning;
    /// <summary>
    /// Maps a machine level to the number of trucks of that level still waiting to leave at the
    /// exit.
    /// </summary>
    Dictionary<int, int> trucksToRemove = new Dictionary<int, int>();
    /// <summary>
    /// Holds trucks still queued as well as moving ones; an entry is removed only when its exit
    /// tween finishes.
    /// </summary>
    Dictionary<string,CustomTruck> trucks = new Dictionary<string, CustomTruck>();
    Queue<string> truckToAdd = new Queue<string>();

    void Awake()
    {
        path = new Vector3[waypoints.Length];
        for (int i = 0; i < waypoints.Length; i++)
        {
            path[i] = waypoints[i].position;
        }

        entryPath = new Vector3[waypointsEntry.Length];
        for (int i = 0; i < waypointsEntry.Length; i++)
        {
            entryPath[i] = waypointsEntry[i].position;
        }

        exitPath = new Vector3[waypointsExit.Length];
        for (int i = 0; i < waypointsExit.Length; i++)
        {
            exitPath[i] = waypointsExit[i].position;
        }
    }

    private void SetEntryPath(string truckID)
    {
        // Snaps the truck to the first entry point so the tween starts there and not at the
        // prefab's spawn position.
        trucks[truckID].transform.position = entryPath[0];
        // Duration is path length divided by the truck's speed; OnComplete chains onto the looping
        // lap, and SetOptions(false) leaves this path open.
        trucks[truckID].dis = trucks[truckID].transform.DOPath(entryPath, CalculateTime(entryPath, trucks[truckID].truck.speed), 
                        PathType.CatmullRom, PathMode.TopDown2D, 10)
                        .SetEase(Ease.Linear)
                        .SetLookAt(0.01f)
                        .OnComplete(()=>SetNormalPath(trucks[truckID].id))
                        .SetOptions(false);
        trucks[truckID].dis.timeScale = GetTimeScale(truckID);
    }

    private void SetNormalPath(string truckID)
    {
        // Stored because TruckPaid scales each payout by this base lap time.
        trucks[truckID].pathTime = CalculateTime(path,trucks[truckID].truck.speed);
        // Stops the finished entry tween before the looping one takes over the transform.
        trucks[truckID].transform.DOKill();
        // Loops forever with Restart; SetOptions(true) closes the path, so each lap ends back at
        // its start.
        trucks[truckID].dis = trucks[truckID].transform.DOPath(path, trucks[truckID].pathTime, PathType.CatmullRom, PathMode.TopDown2D, 10)
                .SetEase(Ease.Linear)
                .SetLookAt(0.01f)
                .SetLoops(-1, LoopType.Restart)
                .SetOptions(true);
        trucks[truckID].dis.timeScale = GetTimeScale(truckID);
    }

    private void SetExitPath(string truckID)
    {
        trucks[truckID].transform.DOKill();
        trucks[truckID].dis = trucks[truckID].transform.DOPath(exitPath, CalculateTime(exitPath,trucks[truckID].truck.speed),
                PathType.CatmullRom, PathMode.TopDown2D, 10)
                .SetEase(Ease.Linear)
                .SetLookAt(0.01f)
                .SetOptions(false)
                .OnComplete(() => { Destroy(trucks[truckID].gameObject); trucks.Remove(truckID); });
        trucks[truckID].dis.timeScale = GetTimeScale(truckID);
    }

    /// <summary>
    /// Pays one lap's worth of gold: production for level+1 times the base lap time, scaled by the
    /// boost sum and rounded. For example, production 3 and a pathTime of 12 give 36, and boosts
    /// summing 0.5 raise that to 54. Speed boosts shorten real laps without changing pathTime, so
    /// they raise gold per real second.
    /// </summary>
    public void TruckPaid(string truckID)
    {
        trucks[truckID].EnableGold(false);
       
        double gainedGold = CalculationUtility.MachineProductionLevel(trucks[truckID].machine_level + 1) * trucks[truckID].pathTime;
        gainedGold = gainedGold * (1f + game_Manager.offlineEarningsBoost + game_Manager.earningsBoost5X);
        gainedGold = System.Math.Round(gainedGold, 0);

        game_Manager.AddGold(gainedGold);
        particleManager.PlayGainGoldEffect(CalculationUtility.FormatNumber(gainedGold), trucks[truckID].transform.position);
        audio_Manager.GainGold();
    }

    /// <summary>
    /// A truck leaves only if a removal is pending for its level, and it uses up one count;
    /// otherwise it keeps looping.
    /// </summary>
    public void TruckPassingExit(string truckID)
    {
        int level = trucks[truckID].machine_level;
        if (trucksToRemove.ContainsKey(level) && trucksToRemove[level] > 0)
        {
            trucksToRemove[level] -=1;
            SetExitPath(truckID);
        }
    }

    public void TruckStarted(string truckID)
    {
        trucks[truckID].EnableGold(true);
    }

    /// <summary>
    /// The level indexes truckPrefabs directly. The truck is registered at once but starts moving
    /// only when AddTruckCR dequeues it, so the returned CustomTruck still has a null tween.
    /// </summary>
    public CustomTruck AddTruck(int level)
    {
        GameObject truckGO = Instantiate(truckPrefabs[level]);
        CustomTruck ct = new CustomTruck("Truck_" + truckCounterID++, level, truckGO);

        trucks.Add(ct.id, ct);
        truckToAdd.Enqueue(ct.id);
        if (!addTruckIsRunning) StartCoroutine("AddTruckCR");

        return ct;
    }

    /// <summary>
    /// Only records the request; no truck is touched until one of this level passes the exit. Calls
    /// stack, so two calls send two trucks of that level away.
    /// </summary>
    public void RemoveTruck(int level)
    {
        if (trucksToRemove.ContainsKey(level))
        {
            trucksToRemove[level] += 1;
        }
        else
        {
            trucksToRemove[level] = 1;
        }
    }

    /// <summary>
    /// Spaces entries half a second apart; ids queued while it waits are picked up by the same
    /// loop.
    /// </summary>
    IEnumerator AddTruckCR()
    {
        addTruckIsRunning = true;
        while (truckToAdd.Count > 0)
        {
            SetEntryPath(truckToAdd.Dequeue());
            UpdateSpeedBoost();
            yield return new WaitForSeconds(0.5f);
        }
        addTruckIsRunning = false;
    }

    /// <summary>
    /// Sums straight segment lengths, not the CatmullRom curve, and divides by speed. For example,
    /// points (0,0,0), (3,0,0) and (3,4,0) at speed 2 give (3+4)/2 = 3.5 seconds.
    /// </summary>
    private float CalculateTime(Vector3[] path, float speed)
    {
        float totalDistance = 0;
        for (int i = 1; i < path.Length; i++)
            totalDistance += Vector3.Distance(path[i - 1], path[i]);
        totalDistance /= speed;
        return totalDistance;
    }

    public void UpdateSpeedBoost()
    {
        CustomTruck ct;
        foreach (KeyValuePair<string,CustomTruck> item in trucks)
        {
            ct = item.Value;
            // Trucks still in the add queue have no tween yet, so their time scale is skipped but
            // their trail is still set.
            if (ct.dis != null) ct.dis.timeScale = GetTimeScale(ct.id);
            EnableTrail(ct);
        }
    }

    public void InstantSpeedBoost(string truckID)
    {
        // An active instant boost is neither extended nor stacked; taps during its 2 seconds are
        // ignored.
        if (trucks[truckID].instantBoost> 0f) return;

        trucks[truckID].instantBoost = 0.5f;
        trucks[truckID].dis.timeScale = GetTimeScale(truckID);
        EnableTrail(trucks[truckID]);
        gridController.UpdateGoldPerSec();
        audio_Manager.Boost();
        StartCoroutine("DisableInstantSpeedBoost",truckID);
    }

    IEnumerator DisableInstantSpeedBoost(string truckID)
    {
        yield return new WaitForSeconds(2);
        // The truck may have left and been removed during the wait.
        if (trucks.ContainsKey(truckID))
        {
            trucks[truckID].instantBoost = 0f;
            trucks[truckID].dis.timeScale = GetTimeScale(truckID);
            EnableTrail(trucks[truckID]);
            gridController.UpdateGoldPerSec();
        }
    }

    /// <summary>
    /// Boosts add onto a base of 1; for example, speedBoost2X of 1 plus an instant 0.5 gives 2.5.
    /// </summary>
    private float GetTimeScale(string truckID)
    {
        return 1 + game_Manager.speedBoost2X+ game_Manager.speedBoostSave+trucks[truckID].instantBoost;
    }

    /// <summary>
    /// The trail shows only for the global 2X boost or the truck's own instant boost;
    /// speedBoostSave alone does not show it.
    /// </summary>
    private void EnableTrail(CustomTruck ct)
    {
        ct.EnableTrail(game_Manager.speedBoost2X > 0 || ct.instantBoost > 0);
    }
}

/// <summary>
/// Pairs a spawned truck GameObject with its current tween and the components the controller
/// toggles.
/// </summary>
public class CustomTruck
{
    public string id;
    /// <summary>
    /// Replaced on each path switch, and null until the truck leaves the add queue.
    /// </summary>
    public TweenerCore<Vector3, Path, PathOptions> dis;

    public int machine_level;
    public float pathTime;
    public float instantBoost;

    public SpriteRenderer emptyTruck;
    public SpriteRenderer fullTruck;
    public TrailRenderer trail;
    public GameObject gameObject;
    public Transform transform;
    public Truck truck;

    /// <summary>
    /// Expects the prefab root to hold the empty-truck SpriteRenderer and the Truck component,
    /// child 0 the full-truck sprite, and child 3 the trail.
    /// </summary>
    public CustomTruck(string id,int level,GameObject gameObject)
    {
        this.id = id;
        this.machine_level = level;
        this.gameObject = gameObject;
        this.transform = gameObject.GetComponent<Transform>();
        this.gameObject.name = id;

        this.emptyTruck = gameObject.GetComponent<SpriteRenderer>();
        this.fullTruck = gameObject.transform.GetChild(0).GetComponent<SpriteRenderer>();
        this.truck = gameObject.GetComponent<Truck>();
        this.trail = gameObject.transform.GetChild(3).GetComponent<TrailRenderer>();
    }

    /// <summary>
    /// Keeps exactly one of the two sprites visible.
    /// </summary>
    public void EnableGold(bool enable)
    {
        emptyTruck.enabled = !enable;
        fullTruck.enabled = enable;
    }

    public void EnableTrail(bool enable)
    {
        trail.enabled = enable;
    }
}
