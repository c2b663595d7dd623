/*
 * Starts the game to the main scene, then checks that a chart def can be read, that every manager
 * reports loaded and that SplashCore is gone.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void SplashLoadsChartsAndMainComesUpWithEveryManager()
	{
		StartToMain();
		Assert.NotNull(ChartDataObject<GlobalDef, GlobalChartData>.GetDefWithDefID("17379", true));
		foreach (ManagerBase manager in Core.instance.GetManagerList())
			Assert.True(manager.loaded, manager.GetType().Name + " not initialised");
		Assert.Null(SplashCore.instance);
	}
}
