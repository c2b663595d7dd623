using System.Collections.Generic;
using Minigames.Match3;
using UnityEngine;
using Xunit;

public class MiniGameTestsA : GameTest
{
	// A finger dragged along the tiles, one a frame (the input script's dragworld through their centres), then lifted.
	static void Swipe(IList<BoardTile> inTiles)
	{
		string line = "dragworld";
		foreach (BoardTile t in inTiles) line += System.FormattableString.Invariant($" {t.Center.x} {t.Center.y} {t.Center.z}");
		Play(line);
		EngineLoop.Step();
	}

	// First run of three tiles of one type, each touching the one before (diagonals count).
	static List<BoardTile> FindChain(GameBoard inBoard, int inLength)
	{
		BoardTile[] tiles = inBoard.GetComponentsInChildren<BoardTile>();
		foreach (BoardTile a in tiles)
		{
			if (a.TileType == BoardTileType.PinkHeart) continue;
			var chain = new List<BoardTile> { a };
			while (chain.Count < inLength)
			{
				BoardTile last = chain[chain.Count - 1], next = null;
				foreach (BoardTile b in tiles)
					if (!chain.Contains(b) && b.TileType == a.TileType && Mathf.Abs(b.BoardPos.col - last.BoardPos.col) <= 1 && Mathf.Abs(b.BoardPos.row - last.BoardPos.row) <= 1) { next = b; break; }
				if (next == null) break;
				chain.Add(next);
			}
			if (chain.Count == inLength) return chain;
		}
		return null;
	}

	/// <summary>Match-3 from its level select's random button, the deal seeded, until the board settles.</summary>
	static Match3GameManager StartSeeded()
	{
		Match3GameManager game = MiniGameTests.LoadGame<Match3GameManager>("26398");
		Assert.True(EngineLoop.RunUntil(() => game.uiManager.difficultySelectScreen.activeSelf, 600), "level select not shown");
		Random.InitState(3); // after loading, whose frame count follows the file reads
		UICamera.Tap(game.uiManager.difficultySelectScreen.transform.Find("btnRandom").gameObject);
		Assert.True(EngineLoop.RunUntil(() => game.gameBoard.State == GameBoardState.Ready, 300), "board did not settle");
		return game;
	}

	[Fact]
	public void Match3ChainOfThreeKillsThePhantomAndPaysItsGems()
	{
		Match3GameManager game = StartSeeded();
		// The close asks; No plays on.
		UICamera.Tap(game.uiManager.transform.Find("btnClose").gameObject);
		GameObject quit = game.uiManager.confirmQuitScreen;
		Assert.True(quit.activeSelf && game.IsPaused());
		Assert.Equal("Are you sure you want to quit? Yes No", MiniGameTests.Text(quit, "Message") + " " + MiniGameTests.Text(quit, "btnYes/Label") + " " + MiniGameTests.Text(quit, "btnNo/Label"));
		UICamera.Tap(quit.transform.Find("btnNo").gameObject);
		Assert.False(quit.activeSelf || game.IsPaused());
		List<BoardTile> chain = FindChain(game.gameBoard, 3);
		Assert.NotNull(chain);
		Swipe(chain.GetRange(0, 2));
		Assert.Equal(GameBoardState.Ready, game.gameBoard.State);
		Assert.Empty(game.chainer.chain);
		Swipe(chain);
		Assert.Equal(GameBoardState.ConsumingChain, game.gameBoard.State);
		// The avatar's attack clip event lands the blow once the tiles have reached it.
		Assert.True(EngineLoop.RunUntil(() => !chain[0].gameObject.activeSelf, 300), "tiles not collected");
		GameObject result = MiniGameTests.Shown("SimplePVP");
		Assert.Equal("50", MiniGameTests.Text(result, "Gems"));
		Assert.Equal("50", game.uiManager.gemText.text);
		// The result's green goes back to the levels, whose close's Yes leaves for the lobby.
		UICamera.Tap(result.transform.Find("btnGreen").gameObject);
		UICamera.Tap(game.uiManager.transform.Find("btnClose").gameObject);
		UICamera.Tap(quit.transform.Find("btnYes").gameObject);
		Assert.True(EngineLoop.RunUntil(() => MiniGameBase.instance == null && LevelBase.instance?.loaded == true, 1800), "lobby not back: " + LevelManager.instance.currentLevelID);
	}

	[Fact]
	public void Match3ChainOfFiveLandsItsSuperAttackAndTheGameGoesOnToItsResult()
	{
		Match3GameManager game = StartSeeded();
		List<BoardTile> chain = FindChain(game.gameBoard, 5);
		Assert.NotNull(chain);
		Assert.Equal(PlayerAttackType.Super, game.attackManager.GetPlayerAttackTypeFromComboLevel(chain.Count));
		Swipe(chain);
		// The avatar's Super Attack clip event sets off the burst, then the blow lands.
		Assert.True(EngineLoop.RunUntil(() => game.attackManager.superAttackBurst.activeSelf, 300), "super attack not set off");
		Assert.True(EngineLoop.RunUntil(() => !chain[0].gameObject.activeSelf, 300), "tiles not collected");
		GameObject result = MiniGameTests.Shown("SimplePVP");
		Assert.Equal("75", MiniGameTests.Text(result, "Gems"));
	}
}
