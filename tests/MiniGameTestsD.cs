using UnityEngine;
using Xunit;
using static MiniGameTests;

public class MiniGameTestsD : GameTest
{
	[Fact]
	public void FallingPhantomsProbe()
	{
		FallingPhantomsGameManager game = LoadGame<FallingPhantomsGameManager>("41116");
		System.Console.WriteLine("LOADED");
		Assert.True(EngineLoop.RunUntil(() => FallingPhantomsPool.instance?.PhantomList != null && FallingPhantomsPool.instance.PhantomList.Exists(p => p.gameObject.activeSelf), 900), "round not started");
		System.Console.WriteLine("STARTED " + Time.frameCount);
		for (int i = 0; i < 20; i++)
		{
			EngineLoop.RunFrames(30);
			string s = "";
			foreach (var p in FallingPhantomsPool.instance.PhantomList) if (p.gameObject.activeSelf) s += p.transform.position + " ";
			System.Console.WriteLine("T " + i + " player " + game.Player.transform.position + " phantoms " + s);
		}
	}
}
