using System;
using System.Globalization;
using DefaultUtility;
using UnityEngine;
using Xunit;

public class MissionsTests : SceneTest
{
	CompositeMission Composite(int i) => scene.dailyMissions.allCompositeMissions[i];

	void FirstLaunchDaysAgo(int days) =>
		PlayerPrefs.SetString(DailyVisit.FirstLaunchKey, DateTime.Today.AddDays(-days).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));

	void Finish(Mission mission) => PlayerPrefs.SetInt(mission.key, 1);

	bool ActiveAfterStart(int i)
	{
		StandInEngine.RunFrame();
		// Assumes exactly two composite missions, so 1 - i is the other one.
		return Composite(i).IsActive && Composite(i).missions.TrueForAll(m => m.IsActive) && !Composite(1 - i).IsActive;
	}

	[Fact]
	public void FirstDayActivatesTheFirstMissionAndTheScreenCountsDownToMidnight()
	{
		Assert.True(ActiveAfterStart(0));
		Assert.Same(Composite(0), DailyMissionsController.daily);

		StandInEngine.RunFrame();
		var left = TimeSpan.Parse(scene.missionsScreen.timerText.text, CultureInfo.InvariantCulture);
		// Allows a second or two for the text's rounding and the frame's time.
		Assert.InRange((DateTime.Today.AddDays(1) - DateTime.Now - left).TotalSeconds, -1, 2);
	}

	[Fact]
	public void DayIndexPicksInListOrder()
	{
		FirstLaunchDaysAgo(1);
		Assert.True(ActiveAfterStart(1));
	}

	[Fact]
	public void PastTheListAnUntouchedMissionIsPicked()
	{
		// A first launch five days ago puts the day index past the two-entry list.
		FirstLaunchDaysAgo(5);
		Finish(Composite(0).missions[0]);
		Assert.True(ActiveAfterStart(1));
	}

	[Fact]
	public void PastTheListWithAllTouchedAnUnfinishedMissionIsPickedAndItsFinishedPartStaysInactive()
	{
		FirstLaunchDaysAgo(5);
		Finish(Composite(0).missions[0]);
		Finish(Composite(0).missions[1]);
		// Only the first composite is fully finished, so the second one is picked.
		Finish(Composite(1).missions[0]);
		StandInEngine.RunFrame();
		Assert.True(Composite(1).IsActive && Composite(1).missions[1].IsActive);
		Assert.False(Composite(1).missions[0].IsActive || Composite(0).IsActive);
	}

	[Fact]
	public void PastTheListWithAllFinishedNoneIsActivated()
	{
		FirstLaunchDaysAgo(5);
		foreach (var c in scene.dailyMissions.allCompositeMissions) c.missions.ForEach(Finish);
		StandInEngine.RunFrame();
		Assert.False(Composite(0).IsActive || Composite(1).IsActive);
	}

	[Fact]
	public void TimerFiresAtItsTriggerTimeAndAgainOneDelayLater()
	{
		int fired = 0;
		TimeSpan left = TimeSpan.Zero;
		var timer = new Timer("Test", 60);
		// A trigger 90 s ago with a 60 s delay fires on the first frame. The next trigger is then
		// 30 s ago, so it fires again on the second frame. The one after lies about 30 s ahead,
		// hence the 28 to 30 s range.
		timer.SetNextTriggerTime(DateTime.Now.AddSeconds(-90));
		timer.timerTriggerAction += () => fired++;
		timer.timerUpdateAction += t => left = t;
		timer.Start();

		StandInEngine.RunFrame();
		Assert.Equal(1, fired);
		StandInEngine.RunFrame();
		Assert.Equal(2, fired);
		StandInEngine.RunFrame();
		Assert.Equal(2, fired);
		Assert.InRange(left.TotalSeconds, 28, 30);
	}
}
