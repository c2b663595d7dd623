/*
 * Holds level data edited in the inspector. Each level names a board layout by index, can force a
 * heart at the start, and lists waves of phantoms with health and attack settings.
 * Match3LevelManager looks up levels and layouts by zero-based index, logging an error and
 * returning null when the index is out of range.
 */
using UnityEngine;
using System;

namespace Minigames.Match3
{
	[Serializable] public class PhantomInfo
	{
		public PhantomType type;
		
		public bool useRandomRange;
		
		public float health;
		public float healthRangeEnd;
		
		public float attackDamageBase;
		public float attackDamageMaxBonus;
		public int turnsToAttack;


		public int startingTurnCount;
		public int startingTurnCountEnd;
	}

	[Serializable] public class BoardLayout
	{
		public string name;
		[TextArea(7,7)]
		public string layout;
	}

	[Serializable] public class WaveInfo
	{
		public PhantomInfo[] phantoms;
	}

	[Serializable] public class LevelInfo
	{
		/// <summary>
		/// -1 picks a random layout on every GetBoardLayout call.
		/// </summary>
		public int boardLayoutIndex;
		public bool forceHeartAtStart;
		public WaveInfo[] waves;
	}

	public class Match3LevelManager : MonoBehaviour
	{
		public BoardLayout[] boardLayouts;

		public LevelInfo[] levels;

		public LevelInfo GetLevel(int inLevel)
		{
			if (inLevel < 0 || inLevel >= levels.Length)
			{
				Dbg.LogError("Invalid Match3 Level Index");
				return null;
			}

			return levels[inLevel];
		}

		public int GetRandomLevelIndex()
		{
			return UnityEngine.Random.Range(0, levels.Length);
		}

		public BoardLayout GetBoardLayout(int inLevel)
		{
			LevelInfo levelInfo = GetLevel(inLevel);
			
			int boardLayoutIndex = levelInfo.boardLayoutIndex;
			if (boardLayoutIndex == -1)
			{
				boardLayoutIndex = UnityEngine.Random.Range(0, boardLayouts.Length);
			}
			
			if (boardLayoutIndex < 0 || boardLayoutIndex >= boardLayouts.Length)
			{
				Dbg.LogError("Invalid Match3 Board Layout Index");
				return null;
			}
			
			return boardLayouts[boardLayoutIndex];
		}
	}
}
