/*
 * Tests the manager start-up chain and some SharedUtils helpers. TestCore holds SlowManager and
 * FastManager, and SlowManager's Init yields until the static release flag is set. That shows
 * managers init one after another, and that a behaviour tagged with ManagedBehaviourManager waits
 * for the manager it names before MStart. Untagged behaviours start at once. The second test
 * covers number formatting, a date range that includes its start but not its end, and CalendarDef
 * availability by date range or weekday.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RuleTestsCore : GameTest
{
	/// <summary>
	/// Static so the nested managers can record the order in which their Init runs; cleared at the
	/// start of the test.
	/// </summary>
	static readonly List<string> initOrder = new List<string>();

	public class SlowManager : SingletonManagerBase<SlowManager>
	{
		/// <summary>
		/// Static and shared, so the test sets it back to false before creating the core.
		/// </summary>
		public static bool release;
		public bool started;
		public override IEnumerator Init() { initOrder.Add("slow"); while (!release) yield return null; }
		public override void MStart() { started = true; }
	}

	public class FastManager : SingletonManagerBase<FastManager>
	{
		public override IEnumerator Init() { initOrder.Add("fast"); yield break; }
	}

	public class TestCore : CoreBase<TestCore>
	{
		public SlowManager slow;
		public FastManager fast;
	}

	public class Plain : ManagedBehaviour
	{
		public bool started;
		public override void MStart() { started = true; }
	}

	[ManagedBehaviourManager("SlowManager")]
	public class Waiter : Plain { }

	[Fact]
	public void ManagersInitInOrderAndHoldBackTheBehavioursThatNameThem()
	{
		initOrder.Clear();
		SlowManager.release = false;
		// Adding the core fills its two manager fields, and those objects become the singletons'
		// instances.
		TestCore core = new GameObject("core").AddComponent<TestCore>();
		Assert.Equal((core.slow, core.fast), (SlowManager.instance, FastManager.instance));
		Waiter waiter = new GameObject("waiter").AddComponent<Waiter>();
		Plain plain = new GameObject("plain").AddComponent<Plain>();
		EngineLoop.RunFrames(5);
		// After 5 frames, slow's Init is still blocked, so the core isn't loaded and the waiter
		// hasn't started, but the untagged behaviour already has.
		Assert.Equal((false, false, false, true), (TestCore.loaded, core.slow.started, waiter.started, plain.started));
		// Fast's Init hasn't begun, so managers init one at a time in field order.
		Assert.Equal(new[] { "slow" }, initOrder);
		SlowManager.release = true;
		EngineLoop.RunFrames(3);
		Assert.Equal((true, true, true, true), (TestCore.loaded, core.fast.loaded, core.slow.started, waiter.started));
		Assert.Equal(new[] { "slow", "fast" }, initOrder);
		Assert.Equal(new ManagerBase[] { core.slow, core.fast }, core.GetManagerList());
		core.DeinitManagers();
		// Deinit clears loaded and the singleton instance.
		Assert.Equal((false, false, null), (TestCore.loaded, core.slow.loaded, SlowManager.instance));
	}

	[Fact]
	public void NumbersAndCalendarDatesReadAsTheJobsUseThem()
	{
		// Thousands are separated by commas, the sign is kept and a fraction keeps one decimal.
		Assert.Equal(("1,234,567", "-1,000", "0", "1,234.5"), (SharedUtils.FormatNumber(1234567), SharedUtils.FormatNumber(-1000), SharedUtils.FormatNumber(0), SharedUtils.FormatNumber(1234.5)));
		DateTime start = new DateTime(2020, 1, 1), end = new DateTime(2020, 1, 2);
		// The range includes its start but not its end, and one tick before the start is outside.
		Assert.Equal((true, false, false), (SharedUtils.Date_IsInRange(start, start, end), SharedUtils.Date_IsInRange(end, start, end), SharedUtils.Date_IsInRange(start.AddTicks(-1), start, end)));
		DateTime today = DateTime.UtcNow.Date;
		// Shifts DayOfWeek so Monday is 0: Sunday (0) gives (0 + 6) % 7 = 6, and Monday (1) gives
		// 0.
		int weekday = ((int)today.DayOfWeek + 6) % 7;
		string csv = "DefID,DefName,Date,RangeStart,RangeEnd\n" +
			"1,Today,7," + today.ToString("yyyy-MM-dd") + "," + today.ToString("yyyy-MM-dd") + "\n" +
			"2,Past,7,2000-01-01,2000-01-05\n" +
			"3,ThisWeekday," + weekday + ",,\n" +
			"4,OtherWeekday," + (weekday + 1) % 7 + ",,\n" +
			"5,Everyday,8,,\n";
		List<CalendarDef> defs = CSVReader<CalendarDef>.LoadCSV("Calendar", csv, false);
		// Rows with Date 7 are available only inside their range. A weekday number is available
		// only on that day, and 8 is available every day.
		Assert.Equal(new[] { true, false, true, false, true }, defs.ConvertAll(d => d.isAvailable));
		StartToMain();
		// The same availability check, made by calendar def id against the loaded charts.
		Assert.Equal((true, false), (SharedUtils.CalendarDateIsAvailable("33301"), SharedUtils.CalendarDateIsAvailable("404")));
	}
}
