/*
 * Picks and activates one composite mission per day. Awake deactivates every mission. Start then
 * aims a timer at next local midnight and runs the selection at once, and each timer trigger runs
 * it again. While the number of days since first launch is within the list it indexes the mission
 * directly. After that, the first mission with no progress at all is preferred, then the first
 * incomplete one. If every mission is complete, nothing is activated.
 */
using System.Collections.Generic;
using UnityEngine;

public class DailyMissionsController : MonoBehaviour
{
    public List<CompositeMission> allCompositeMissions;

    protected Timer dailyMissionsTimer;

    /// <summary>
    /// The active daily mission, readable statically.
    /// </summary>
    public static CompositeMission daily;


    private void Awake()
    {
        DisableAllMissions();
    }

    void Start()
    {
        StartDailyMissionsTimer();
        AddCallbacksForTimer();
    }

    protected void StartDailyMissionsTimer()
    {
        // Local midnight after now, so the first trigger lands at the day change.
        System.DateTime now = System.DateTime.Now;
        System.DateTime tomorrow = now.Date.AddDays(1);
        dailyMissionsTimer = new Timer("DailyMissionTimer", GameSettings.Data.gameplay.dailyMissionDelay);
        dailyMissionsTimer.SetNextTriggerTime(tomorrow);
        dailyMissionsTimer.timerTriggerAction += TimerTriggeredAction;
        // Running once now means a mission is active before the first trigger.
        TimerTriggeredAction();

        dailyMissionsTimer.Start();
    }

    protected void AddCallbacksForTimer()
    {
        // Depends on StartDailyMissionsTimer having created the timer, hence the call order in
        // Start.
        if (dailyMissionsTimer == null) return;

        dailyMissionsTimer.timerUpdateAction += GameSettings.UI.GetScreen<MissionsScreen>().UpdateTimer;
    }

    protected void TimerTriggeredAction()
    {
        CompositeMission c = null;

        var num = DefaultUtility.DailyVisit.GetNumberDaysSinceTheFirstLaunch(this);

        if (num < allCompositeMissions.Count)
        {
            c = allCompositeMissions[num];
        }
        else
        {
            for (int i = 0; i < allCompositeMissions.Count; i++)
            {
                if (IsTotalClearMission(allCompositeMissions[i]))
                {
                    c = allCompositeMissions[i];
                    break;
                }
            }

            if (c == null)
            {
                for (int i = 0; i < allCompositeMissions.Count; i++)
                {
                    if (!allCompositeMissions[i].IsCompleted)
                    {
                        c = allCompositeMissions[i];
                        break;
                    }
                }
            }
        }

        if (c != null)
        {
            ActivateMission(c);
        }
    }

    protected bool IsTotalClearMission(CompositeMission c)
    {
        // A composite counts as untouched only if neither it nor any sub-mission is complete; an
        // empty sub-list passes.
        if (c.IsCompleted) return false;

        for (int i = 0; i < c.missions.Count; i++)
        {
            if (c.missions[i].IsCompleted) return false;
        }

        return true;
    }

    protected void DisableAllMissions()
    {
        for (int i = 0; i < allCompositeMissions.Count; i++)
        {
            allCompositeMissions[i].IsActive = false;

            for (int j = 0; j < allCompositeMissions[i].missions.Count; j++)
            {
                allCompositeMissions[i].missions[j].IsActive = false;
            }
        }
    }

    protected void ActivateMission(CompositeMission cm)
    {
        daily = cm;

        // The day before's mission is switched off first, so only one daily mission is active.
        DisableAllMissions();
        cm.IsActive = true;
        cm.ActivateMission();

        for (int i = 0; i < cm.missions.Count; i++)
        {
            // Each sub-mission is initialised before it is activated.
            cm.missions[i].Init();
            cm.missions[i].ActivateMission();
        }

        DevLogs.Log($"Mission {cm.key} activated", Color.blue);
    }
}
