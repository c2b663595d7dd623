/*
 * Holds thirty hand-placed puzzle levels as data on a Unity component and rebuilds them into the
 * public gamedata list. InitLevelData empties the list and then calls one builder method per level
 * in a fixed order. Each builder fills a fresh GameData with its label, peg figure and three
 * per-difficulty pillbug counts. It then writes integer cell codes into a zero-filled 27 by 37
 * grid and appends the result. The list is built from the constructor and again from Start. List
 * position follows call order, so index (step - 1) * 6 + (n - 1) holds level "step-n".
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Because it is a MonoBehaviour, Unity calls Start only when the component is on a GameObject and
/// enabled. All level state lives in gamedata; the class keeps no other instance fields.
/// </summary>
public class PillBugsData : MonoBehaviour 
{
	/// <summary>
	/// Row count of every board; the first index of gameboard[row, column] runs 0 to 26. The level
	/// methods place cells only in rows 4 through 25, so rows 0 to 3 and row 26 stay 0 (NONE) in
	/// every level. A write with a row of 27 or more throws IndexOutOfRangeException and stops
	/// InitLevelData part way, leaving only the levels appended before it.
	/// </summary>
	const int arrayHeight = 27;
	/// <summary>
	/// Column count; the second index runs 0 to 36. Placed cells use columns 1 to 34 only. Most
	/// layouts are mirror images pairing column c with 35 - c, which puts the axis between columns
	/// 17 and 18. For example, column 13 pairs with 22 and column 2 with 33.
	/// </summary>
	const int arrayWidth = 37;
	
	/// <summary>
	/// Names for the integer codes stored in gameboard cells. The boards hold plain ints rather
	/// than this type, so a cell is read as (EBoardData)gameboard[r, c]. An int with no member here
	/// still casts without error but matches no name. The explicit numbers are what tie each name
	/// to the stored data, so renumbering a member changes the meaning of every cell that uses its
	/// old value.
	/// </summary>
	public enum EBoardData
	{
		/// <summary>
		/// Matches the zero every element of a new int array starts with, so each cell a level
		/// method leaves unassigned reads as NONE. No member uses the value 1.
		/// </summary>
		NONE = 0,
		/// <summary>
		/// The level methods write only the codes 2 through 5. Most cells are PEG (2), with a
		/// handful of PEG_POWERUP (3) per level. PEG_DUNNO (4) appears only in levels 3-3, 4-1 and
		/// 4-4, and PEG_SPECIAL (5) appears once, in level 5-3.
		/// </summary>
		PEG = 2,
		PEG_POWERUP = 3,
		PEG_DUNNO = 4,
		PEG_SPECIAL = 5,
		/// <summary>
		/// Creature codes come in pairs: the creature has an even code and its path the next odd
		/// code. So BUTTERFLYn is 10 + 2 * (n - 1) and its path is one more, giving BUTTERFLY3 = 14
		/// and BUTTERFLY_PATH3 = 15. No level method here writes any code of 10 or above.
		/// </summary>
		BUTTERFLY1 = 10,
		BUTTERFLY_PATH1 = 11,
		BUTTERFLY2 = 12,
		BUTTERFLY_PATH2 = 13,
		BUTTERFLY3 = 14,
		BUTTERFLY_PATH3 = 15,
		BUTTERFLY4 = 16,
		BUTTERFLY_PATH4 = 17,
		/// <summary>
		/// Spiders repeat the butterfly numbering ten higher: SPIDERn is 20 + 2 * (n - 1), with the
		/// path one above. For example, SPIDER3 = 24 and SPIDER_PATH3 = 25.
		/// </summary>
		SPIDER1 = 20,
		SPIDER_PATH1 = 21,
		SPIDER2 = 22,
		SPIDER_PATH2 = 23,
		SPIDER3 = 24,
		SPIDER_PATH3 = 25,
		SPIDER4 = 26,
		SPIDER_PATH4 = 27,
		/// <summary>
		/// Left and right variants sit on consecutive codes, ants at 30 and 31 and leaves at 40 and
		/// 41, so each right-hand code is the left one plus one.
		/// </summary>
		ANT_LEFT = 30,
		ANT_RIGHT = 31,
		LEAF_LEFT = 40,
		LEAF_RIGHT = 41,
		/// <summary>
		/// FLOWER stands alone in the 50 block, with no path or left and right partner.
		/// </summary>
		FLOWER = 50,
	};

	/// <summary>
	/// [Serializable] lets Unity store GameData entries inside the gamedata list and show them in
	/// the Inspector. The field initialisers are only defaults: every level method overwrites
	/// level, pegs, easy, medium and hard.
	/// </summary>
	[Serializable]
	public class GameData
	{
		/// <summary>
		/// Label in step-number form, which each builder sets to match its own method name; for
		/// example, Level3_4 sets "3-4". Position in gamedata comes from the call order in
		/// InitLevelData, not from this string. Moving a call without updating labels would put a
		/// level at an index whose label no longer fits the formula (step - 1) * 6 + (n - 1).
		/// </summary>
		public string level = "1-1";
		/// <summary>
		/// Each level method writes pegs as a literal. Nothing in this class counts board cells to
		/// derive it, so editing a board leaves pegs unchanged. For example, level 1-1 places 32
		/// cells of code 2 and 12 of code 3 but sets pegs to 11.
		/// </summary>
		[Tooltip("Blue bugs found in level")]
		public int pegs = 11;
		/// <summary>
		/// In every level below, medium is easy - 2 and hard is easy - 4. For example, level 2-4
		/// uses 21, 19 and 17, and level 3-1 uses 12, 10 and 8.
		/// </summary>
		[Tooltip("Amount of pillbugs in easy difficulty")]
		public int easy = 24;
		[Tooltip("Amount of pillbugs in medium difficulty")]
		public int medium = 22;
		[Tooltip("Amount of pillbugs in hard difficulty")]
		public int hard = 20;
		/// <summary>
		/// No level method assigns boardOffset, so every level keeps the 0.6f from this
		/// initialiser. A per-level value would need its own data.boardOffset assignment in that
		/// level's builder.
		/// </summary>
		[Tooltip("Offset is based off 1024x768 resolution. Make sure your game screen is set to 1024x768 before modifying this number!")]
		public float boardOffset = 0.6f;
		/// <summary>
		/// Indexed [row, column] and sized [27, 37] from the class constants. Unity's serializer
		/// does not handle multidimensional arrays, so this board is neither saved with the
		/// component nor shown in the Inspector. It exists only on entries built by InitLevelData
		/// in the current session.
		/// </summary>
		public int[,] gameboard;
		/// <summary>
		/// Starts as 37 null slots. The length is a literal that equals arrayWidth without
		/// referring to it, so changing arrayWidth leaves this length as it is.
		/// </summary>
		public GameboardInfo[] gameboardInfo = new GameboardInfo[37];
	}
	 
	/// <summary>
	/// A serializable pair of int arrays, each 37 long, holding zeros in every slot when a
	/// GameboardInfo is first created.
	/// </summary>
	[Serializable]
	public class GameboardInfo
	{
		/// <summary>
		/// Uses the same literal length of 37 as order and as gameboardInfo. Like those, it is
		/// independent of arrayWidth, so the three stay equal only as long as the literals are
		/// edited together.
		/// </summary>
		public int[] value = new int[37];
		public int[] order = new int[37];
	}

	/// <summary>
	/// After a full InitLevelData run this list holds thirty entries: index 0 is "1-1" and index 29
	/// is "5-6". For example, level "4-2" is step 4, number 2, so its index is (4 - 1) * 6 + (2 -
	/// 1) = 19. Being public, the list is serialized by Unity, but the next InitLevelData call
	/// clears whatever it holds and appends new objects.
	/// </summary>
	public List<GameData> gamedata = new List<GameData>();
	
	/// <summary>
	/// Builds the list at construction, so a new instance already holds all thirty levels, boards
	/// included, before Start runs. Unity creates MonoBehaviour instances itself and can restore
	/// saved field values afterwards. Any saved copy of gamedata replaces this list, and its
	/// entries carry no board because the int[,] field is not serialized.
	/// </summary>
	public PillBugsData() 
	{
		InitLevelData();
	}
	
	/// <summary>
	/// Runs InitLevelData a second time. That method clears the list first, so each run of Start
	/// rebuilds the same thirty entries.
	/// </summary>
	void Start() 
	{
		// Start runs after Unity has restored serialized fields, so this call replaces any
		// restored copy of gamedata, whose entries lack boards, with freshly built ones. Edits
		// made to the list in the Inspector do not survive it.
		InitLevelData();
	}
	
	/// <summary>
	/// Clears gamedata, then appends all thirty levels, six per step, so a second call rebuilds
	/// the same list rather than adding a second copy of every level. The call
	/// order below fixes each level's index, and moving one call shifts every level after it. The
	/// step 3, 4 and 5 methods are defined interleaved further down, so their order in the file has
	/// no effect here.
	/// </summary>
	public void InitLevelData()
	{
		// Clearing first makes repeated calls give the same result. Without it, the constructor
		// call and the Start call together would leave sixty entries, with "1-1" at both index 0
		// and index 30. Code still holding a GameData from an earlier run keeps that old object,
		// because each run appends newly created instances.
		this.gamedata.Clear();

		// Step 1
		Level1_1();
		// Index 1; with Level1_1 just above at index 0, step 1 fills indices 0 to 5.
		Level1_2();
		Level1_3();
		Level1_4();
		Level1_5();
		Level1_6();
		
		// Step 2
		Level2_1();
		// Step 2 starts at index 6 with Level2_1 just above, so this call appends index 7. The
		// step ends at index 11 with Level2_6.
		Level2_2();
		Level2_3();
		Level2_4();
		Level2_5();
		Level2_6();

		//Step 3
		Level3_1();
		// Step 3 fills indices 12 to 17; this call appends index 13, the "3-2" entry.
		Level3_2();
		Level3_3();
		Level3_4();
		Level3_5();
		Level3_6();

		// Step 4
		Level4_1();
		// Step 4 fills indices 18 to 23; this call appends index 19, the "4-2" entry.
		Level4_2();
		Level4_3();
		Level4_4();
		Level4_5();
		Level4_6();

		// Step 5
		Level5_1();
		// Step 5 fills indices 24 to 29; this call appends index 25, the "5-2" entry.
		Level5_2();
		Level5_3();
		Level5_4();
		Level5_5();
		// The last call. Afterwards gamedata.Count is 30 and index 29 holds "5-6". A new level
		// needs its own builder method plus a call placed where its index should fall, and every
		// later level then moves up by one.
		Level5_6();
	}
	
	// ***************** STEP 1 ***************** //
	void Level1_1()
	{
		// Builds level 1-1, which becomes index 0. Every builder follows the same sequence: a new
		// GameData, the header numbers, a fresh zeroed board, the cell writes, then attaching the
		// board and appending. A new GameData per call matters because gamedata holds references.
		// Reusing one object would make every entry show the last level written.
		GameData data = new GameData();
		data.level = "1-1";
		data.pegs = 11;
		data.easy = 24;
		data.medium = 22;
		data.hard = 20;
		
		// Allocating from the class constants gives every level the same 27 by 37 shape, with all
		// cells 0 (NONE) until written below.
		int[,] gameboard = new int[arrayHeight, arrayWidth]; 

		// Cells are written as [row, column]. This layout is a left-right mirror image: each cell
		// at column c has a twin at 35 - c with the same code. Here 13 pairs with 22 on row 5, and
		// 2 pairs with 33 (both 3) on row 8.
		gameboard[5, 13] = 2;
		gameboard[5, 22] = 2;
		// Code 3 is PEG_POWERUP. Level 1-1 places 12 of these among its 44 written cells, and the
		// other 32 are code 2.
		gameboard[6, 10] = 3;
		gameboard[6, 25] = 3;
		gameboard[7, 16] = 2;
		gameboard[7, 19] = 2;
		gameboard[8, 2] = 3;
		gameboard[8, 7] = 2;
		gameboard[8, 28] = 2;
		gameboard[8, 33] = 3;
		gameboard[10, 10] = 2;
		gameboard[10, 15] = 2;
		gameboard[10, 20] = 2;
		gameboard[10, 25] = 2;
		gameboard[11, 4] = 3;
		gameboard[11, 31] = 3;
		gameboard[12, 11] = 2;
		gameboard[12, 24] = 2;
		gameboard[13, 7] = 3;
		gameboard[13, 16] = 2;
		gameboard[13, 19] = 2;
		gameboard[13, 28] = 3;
		gameboard[14, 11] = 2;
		gameboard[14, 24] = 2;
		gameboard[16, 10] = 2;
		gameboard[16, 15] = 2;
		gameboard[16, 20] = 2;
		gameboard[16, 25] = 2;
		gameboard[17, 3] = 2;
		gameboard[17, 32] = 2;
		gameboard[18, 8] = 2;
		gameboard[18, 12] = 3;
		gameboard[18, 23] = 3;
		gameboard[18, 27] = 2;
		gameboard[20, 4] = 2;
		gameboard[20, 16] = 2;
		gameboard[20, 19] = 2;
		gameboard[20, 31] = 2;
		gameboard[21, 14] = 2; 
		gameboard[21, 21] = 2;
		gameboard[22, 8] = 3;
		gameboard[22, 27] = 3;
		gameboard[23, 12] = 2;
		gameboard[23, 23] = 2;

		// The board is attached only after every write, so a list entry never holds a half-filled
		// board. Assigning an array passes a reference, so later writes through data.gameboard
		// change the board stored in the list entry.
		data.gameboard = gameboard;
		// Appending rather than inserting is what ties list position to the call order in
		// InitLevelData.
		this.gamedata.Add(data);
	}

	/// <summary>
	/// Builds level 1-2, appended at index 1. Its header differs from 1-1 only in pegs, which is
	/// 22; the counts 24, 22 and 20 are the same as in 1-1.
	/// </summary>
	void Level1_2()
	{
		GameData data = new GameData();
		data.level = "1-2";
		data.pegs = 22;
		data.easy = 24;
		data.medium = 22;
		data.hard = 20;
		
		int[,] gameboard = new int[arrayHeight,arrayWidth]; 

		// Another mirrored layout: row 4 pairs columns 14 and 21, since 14 + 21 = 35.
		gameboard[4, 14] = 2;
		gameboard[4, 21] = 2;
		gameboard[5, 9] = 2;
		gameboard[5, 26] = 2;
		gameboard[7, 7] = 2;
		gameboard[7, 9] = 3;
		gameboard[7, 11] = 2;
		gameboard[7, 16] = 2;
		gameboard[7, 19] = 2;
		gameboard[7, 24] = 2;
		gameboard[7, 26] = 3;		
		gameboard[7, 28] = 2;
		gameboard[8, 3] = 2;
		gameboard[8, 15] = 2;
		gameboard[8, 20] = 2;
		gameboard[8, 32] = 2;
		gameboard[9, 9] = 2;
		gameboard[9, 26] = 2;
		gameboard[10, 5] = 2;
		gameboard[10, 13] = 2;
		gameboard[10, 22] = 2;
		gameboard[10, 30] = 2;
		gameboard[11, 6] = 2;
		gameboard[11, 12] = 2;
		gameboard[11, 23] = 2;
		gameboard[11, 29] = 2;
		gameboard[12, 14] = 3;
		gameboard[12, 21] = 3;
		gameboard[13, 8] = 2;
		gameboard[13, 11] = 2;
		gameboard[13, 24] = 2;
		gameboard[13, 27] = 2;
		gameboard[14, 2] = 3;
		gameboard[14, 5] = 3;
		gameboard[14, 16] = 3;
		gameboard[14, 19] = 3;
		gameboard[14, 30] = 3;
		gameboard[14, 33] = 3;
		gameboard[15, 8] = 2;
		gameboard[15, 11] = 2;
		gameboard[15, 24] = 2;
		gameboard[15, 27] = 2;
		gameboard[17, 6] = 2;
		gameboard[17, 12] = 2;
		gameboard[17, 15] = 3;
		gameboard[17, 20] = 3;
		gameboard[17, 23] = 2;
		gameboard[17, 29] = 2;
		gameboard[18, 5] = 2;
		gameboard[18, 13] = 2;
		gameboard[18, 22] = 2;
		gameboard[18, 30] = 2;
		gameboard[19, 8] = 2;
		gameboard[19, 10] = 2;
		gameboard[19, 25] = 2;
		gameboard[19, 27] = 2;
		gameboard[20, 3] = 2;
		gameboard[20, 15] = 2;
		gameboard[20, 20] = 2;
		gameboard[20, 32] = 2;
		gameboard[21, 6] = 2;
		gameboard[21, 9] = 3;
		gameboard[21, 12] = 2;
		gameboard[21, 16] = 2;
		gameboard[21, 19] = 2;
		gameboard[21, 23] = 2;
		gameboard[21, 26] = 3;
		gameboard[21, 29] = 2;
		// Columns 2 and 3 on row 23 are adjacent cells; their twins are columns 33 and 32 on the
		// same row.
		gameboard[23, 2] = 2;
		gameboard[23, 3] = 2;
		gameboard[23, 8] = 2;
		gameboard[23, 10] = 2;
		gameboard[23, 15] = 2;
		gameboard[23, 20] = 2;
		gameboard[23, 25] = 2;
		gameboard[23, 27] = 2;
		gameboard[23, 32] = 2;
		gameboard[23, 33] = 2;
		// Row 25 is the lowest row any level uses and column 1 the leftmost used column. With its
		// twin at 34, this row spans nearly the full board width.
		gameboard[25, 1] = 2;
		gameboard[25, 4] = 2;
		gameboard[25, 13] = 2;
		gameboard[25, 16] = 3;
		gameboard[25, 19] = 3;
		gameboard[25, 22] = 2;
		gameboard[25, 31] = 2;
		gameboard[25, 34] = 2;
		
		data.gameboard = gameboard;
		this.gamedata.Add(data);
	}
	
	/// <summary>
	/// Builds level 1-3, appended at index 2, with counts raised to 30, 28 and 26. Unlike 1-1 and
	/// 1-2, this layout is not a mirror image. Its five 3 cells all sit in rows 8 to 16 on the left
	/// side, in columns 5 to 8.
	/// </summary>
	void Level1_3() 
	{
		GameData data = new GameData();
		data.level = "1-3";
		data.pegs = 28;
		data.easy = 30;
		data.medium = 28;
		data.hard = 26;
		
		int[,] gameboard = new int[arrayHeight,arrayWidth]; 

		gameboard[5, 12] = 2;
		// Row 6 holds a run of five adjacent pegs at columns 19 to 23, written as one line per
		// cell like every other run.
		gameboard[6, 19] = 2;
		gameboard[6, 20] = 2;
		gameboard[6, 21] = 2;
		gameboard[6, 22] = 2;
		gameboard[6, 23] = 2;
		gameboard[6, 26] = 2;
		gameboard[7, 15] = 2;
		gameboard[7, 18] = 2;
		gameboard[7, 22] = 2;
		gameboard[8, 3] = 2;
		gameboard[8, 7] = 3;
		gameboard[8, 11] = 2;
		gameboard[8, 17] = 2;
		gameboard[8, 21] = 2;
		gameboard[8, 29] = 2;
		gameboard[9, 16] = 2;
		gameboard[9, 19] = 2;
		gameboard[9, 21] = 2;
		gameboard[9, 27] = 2;
		gameboard[9, 32] = 2;
		gameboard[10, 14] = 2;
		gameboard[10, 15] = 2;
		gameboard[10, 20] = 2;
		gameboard[11, 5] = 3;
		gameboard[11, 13] = 2;
		gameboard[11, 22] = 2;
		gameboard[12, 8] = 3;
		gameboard[12, 12] = 2;
		gameboard[12, 23] = 2;
		gameboard[12, 26] = 2;
		gameboard[12, 27] = 2;
		gameboard[13, 2] = 2;
		gameboard[13, 12] = 2;
		gameboard[13, 15] = 2;
		gameboard[13, 23] = 2;
		gameboard[13, 25] = 2;
		gameboard[13, 28] = 2;
		gameboard[13, 33] = 2;
		gameboard[14, 11] = 2;
		gameboard[14, 15] = 2;
		gameboard[14, 24] = 2;
		gameboard[14, 27] = 2;
		gameboard[15, 6] = 3;
		gameboard[15, 11] = 2;
		gameboard[15, 14] = 2;
		gameboard[15, 26] = 2;
		gameboard[16, 8] = 3;
		gameboard[16, 11] = 2;
		gameboard[16, 19] = 2;
		gameboard[16, 26] = 2;
		gameboard[16, 32] = 2;
		gameboard[17, 3] = 2;
		gameboard[17, 10] = 2;
		gameboard[17, 18] = 2;
		gameboard[17, 21] = 2;
		gameboard[17, 24] = 2;
		gameboard[17, 27] = 2;
		gameboard[17, 33] = 2;
		gameboard[18, 2] = 2;
		gameboard[18, 11] = 2;
		gameboard[18, 17] = 2;
		gameboard[18, 20] = 2;
		gameboard[18, 23] = 2;
		gameboard[18, 25] = 2;
		gameboard[18, 28] = 2;
		gameboard[18, 33] = 2;
		gameboard[19, 2] = 2;
		gameboard[19, 12] = 2;
		gameboard[19, 19] = 2;
		gameboard[19, 23] = 2;
		gameboard[19, 26] = 2;
		gameboard[19, 27] = 2;
		gameboard[19, 33] = 2;
		gameboard[20, 3] = 2;
		gameboard[20, 13] = 2;
		gameboard[20, 22] = 2;
		gameboard[20, 32] = 2;
		gameboard[21, 3] = 2;
		gameboard[21, 7] = 2;
		gameboard[21, 14] = 2;
		gameboard[21, 21] = 2;
		gameboard[21, 23] = 2;
		gameboard[21, 31] = 2;
		gameboard[22, 4] = 2;
		gameboard[22, 8] = 2;
		gameboard[22, 15] = 2;
		gameboard[22, 16] = 2;
		gameboard[22, 17] = 2;
		gameboard[22, 18] = 2;
		gameboard[22, 23] = 2;
		gameboard[22, 27] = 2;
		gameboard[22, 30] = 2;
		gameboard[23, 4] = 2;
		gameboard[23, 8] = 2;
		gameboard[23, 11] = 2;
		gameboard[23, 16] = 2;
		gameboard[23, 19] = 2;
		gameboard[23, 20] = 2;
		gameboard[23, 23] = 2;
		gameboard[23, 28] = 2;
		gameboard[23, 30] = 2;
		gameboard[24, 3] = 2;
		gameboard[24, 7] = 2;
		gameboard[24, 17] = 2;
		gameboard[24, 18] = 2;
		gameboard[24, 21] = 2;
		gameboard[24, 22] = 2;
		gameboard[24, 28] = 2;
		gameboard[24, 31] = 2;
		gameboard[25, 2] = 2;
		gameboard[25, 7] = 2;
		gameboard[25, 11] = 2;
		gameboard[25, 27] = 2;
		gameboard[25, 32] = 2;

		data.gameboard = gameboard;
		this.gamedata.Add(data);
	}

	/// <summary>
	/// Builds level 1-4, appended at index 3, with pegs 34 and the same 30, 28, 26 counts as 1-3.
	/// Its seven 3 cells lie mostly near the edges, at columns 1, 2, 4, 32, 33 and 34, plus one at
	/// column 21.
	/// </summary>
	void Level1_4() 
	{
		GameData data = new GameData();
		data.level = "1-4";
		data.pegs = 34;
		data.easy = 30;
		data.medium = 28;
		data.hard = 26;
		
		int[,] gameboard = new int[arrayHeight,arrayWidth];

		// Row 5, columns 11 through 17: seven adjacent cells forming a horizontal run. The layout
		// is not mirrored, so this run has no twin on the right.
		gameboard[5, 11] = 2;
		gameboard[5, 12] = 2;
		gameboard[5, 13] = 2;
		gameboard[5, 14] = 2;
		gameboard[5, 15] = 2;
		gameboard[5, 16] = 2;
		gameboard[5, 17] = 2;
		gameboard[5, 21] = 3;
		gameboard[6, 10] = 2;
		gameboard[6, 18] = 2;
		gameboard[6, 28] = 2;
		gameboard[7, 4] = 3;
		gameboard[7, 9] = 2;
		gameboard[7, 17] = 2;
		gameboard[7, 18] = 2;
		gameboard[8, 8] = 2;
		gameboard[8, 13] = 2;
		gameboard[8, 14] = 2;
		gameboard[8, 16] = 2;
		gameboard[8, 24] = 2;
		gameboard[9, 8] = 2;
		gameboard[9, 12] = 2;
		gameboard[9, 14] = 2;
		gameboard[9, 16] = 2;
		gameboard[9, 32] = 3;
		gameboard[10, 8] = 2;
		gameboard[10, 12] = 2;
		gameboard[10, 14] = 2;
		gameboard[10, 16] = 2;
		gameboard[11, 5] = 2;
		gameboard[11, 8] = 2;
		gameboard[11, 12] = 2;
		gameboard[11, 14] = 2;
		gameboard[11, 17] = 2;
		gameboard[12, 8] = 2;
		gameboard[12, 11] = 2;
		gameboard[12, 14] = 2;
		gameboard[12, 17] = 2;
		// Row 12 holds the longest run in this level, ten cells from column 21 through 30,
		// followed by a lone cell at column 34.
		gameboard[12, 21] = 2;
		gameboard[12, 22] = 2;
		gameboard[12, 23] = 2;
		gameboard[12, 24] = 2;
		gameboard[12, 25] = 2;
		gameboard[12, 26] = 2;
		gameboard[12, 27] = 2;
		gameboard[12, 28] = 2;
		gameboard[12, 29] = 2;
		gameboard[12, 30] = 2;
		gameboard[12, 34] = 2;
		gameboard[13, 2] = 3;
		gameboard[13, 8] = 2;
		gameboard[13, 11] = 2;
		gameboard[13, 13] = 2;
		gameboard[13, 17] = 2;
		gameboard[13, 20] = 2;
		gameboard[13, 31] = 2;
		gameboard[14, 7] = 2;
		gameboard[14, 11] = 2;
		gameboard[14, 12] = 2;
		gameboard[14, 17] = 2;
		gameboard[14, 20] = 2;
		gameboard[14, 31] = 2;
		gameboard[15, 5] = 2;
		gameboard[15, 6] = 2;
		gameboard[15, 18] = 2;
		gameboard[15, 21] = 2;
		gameboard[15, 22] = 2;
		gameboard[15, 29] = 2;
		gameboard[15, 30] = 2;
		gameboard[16, 4] = 2;
		gameboard[16, 18] = 2;
		gameboard[16, 23] = 2;
		gameboard[16, 28] = 2;
		gameboard[17, 4] = 2;
		gameboard[17, 5] = 2;
		gameboard[17, 6] = 2;
		gameboard[17, 12] = 2;
		gameboard[17, 18] = 2;
		gameboard[17, 19] = 2;
		gameboard[17, 24] = 2;
		gameboard[17, 27] = 2;
		gameboard[17, 34] = 3;
		gameboard[18, 7] = 2;
		gameboard[18, 11] = 2;
		gameboard[18, 13] = 2;
		gameboard[18, 17] = 2;
		gameboard[18, 20] = 2;
		gameboard[18, 24] = 2;
		gameboard[18, 27] = 2;
		gameboard[19, 7] = 2;
		gameboard[19, 11] = 2;
		gameboard[19, 14] = 2;
		gameboard[19, 16] = 2;
		gameboard[19, 21] = 2;
		gameboard[19, 24] = 2;
		gameboard[19, 27] = 2;
		gameboard[20, 3] = 2;
		gameboard[20, 7] = 2;
		gameboard[20, 11] = 2;
		gameboard[20, 14] = 2;
		gameboard[20, 16] = 2;
		gameboard[20, 21] = 2;
		gameboard[20, 24] = 2;
		gameboard[20, 27] = 2;
		gameboard[20, 31] = 2;
		gameboard[21, 7] = 2;
		gameboard[21, 10] = 2;
		gameboard[21, 15] = 2;
		gameboard[21, 16] = 2;
		gameboard[21, 20] = 2;
		gameboard[21, 24] = 2;
		gameboard[21, 27] = 2;
		gameboard[22, 6] = 2;
		gameboard[22, 10] = 2;
		gameboard[22, 16] = 2;
		gameboard[22, 21] = 2;
		gameboard[22, 22] = 2;
		gameboard[22, 23] = 2;
		gameboard[22, 27] = 2;
		gameboard[23, 5] = 2;
		gameboard[23, 9] = 2;
		gameboard[23, 16] = 2;
		gameboard[23, 26] = 2;
		gameboard[24, 1] = 3;
		gameboard[24, 5] = 2;
		gameboard[24, 6] = 2;
		gameboard[24, 7] = 2;
		gameboard[24, 8] = 2;
		gameboard[24, 17] = 2;
		gameboard[24, 25] = 2;
		gameboard[24, 33] = 3;
		// Bottom row 25 closes the level with a seven-cell run from column 18 to 24.
		gameboard[25, 18] = 2;
		gameboard[25, 19] = 2;
		gameboard[25, 20] = 2;
		gameboard[25, 21] = 2;
		gameboard[25, 22] = 2;
		gameboard[25, 23] = 2;
		gameboard[25, 24] = 2;

		data.gameboard = gameboard;
		this.gamedata.Add(data);
	}

	/// <summary>
	/// Builds level 1-5, appended at index 4. Its counts drop to 26, 24 and 22, below those of 1-3
	/// and 1-4.
	/// </summary>
	void Level1_5() 
	{
		GameData data = new GameData();
		data.level = "1-5";
		data.pegs = 32;
		data.easy = 26;
		data.medium = 24;
		data.hard = 22;
		
		int[,] gameboard = new int[arrayHeight,arrayWidth]; 

		// This layout is mirrored about the gap between columns 17 and 18: 16 pairs with 19 and 17
		// with 18, so this four-cell run maps onto itself.
		gameboard[6, 16] = 2;
		gameboard[6, 17] = 2;
		gameboard[6, 18] = 2;
		gameboard[6, 19] = 2; 
		gameboard[7, 9] = 3;
		gameboard[7, 14] = 2;
		gameboard[7, 15] = 2;
		gameboard[7, 20] = 2;
		gameboard[7, 21] = 2;
		gameboard[7, 26] = 3;
		gameboard[8, 13] = 2;
		gameboard[8, 22] = 2;
		gameboard[9, 5] = 2;
		gameboard[9, 6] = 2;
		gameboard[9, 12] = 2;
		gameboard[9, 23] = 2;
		gameboard[9, 29] = 2;
		gameboard[9, 30] = 2;
		gameboard[10, 4] = 2;
		gameboard[10, 7] = 2;
		gameboard[10, 12] = 2;
		gameboard[10, 23] = 2;
		gameboard[10, 28] = 2;
		gameboard[10, 31] = 2;
		gameboard[11, 3] = 2;
		gameboard[11, 8] = 2;
		gameboard[11, 11] = 2;
		gameboard[11, 15] = 3;
		gameboard[11, 20] = 3;
		gameboard[11, 24] = 2;
		gameboard[11, 27] = 2;
		gameboard[11, 32] = 2;
		gameboard[12, 3] = 2;
		gameboard[12, 6] = 2;
		gameboard[12, 8] = 2;
		gameboard[12, 11] = 2;
		gameboard[12, 24] = 2;
		gameboard[12, 27] = 2;
		gameboard[12, 29] = 2;
		gameboard[12, 32] = 2;
		gameboard[13, 3] = 2;
		gameboard[13, 6] = 2;
		gameboard[13, 8] = 2;
		gameboard[13, 11] = 2;
		gameboard[13, 24] = 2;
		gameboard[13, 27] = 2;
		gameboard[13, 29] = 2;
		gameboard[13, 32] = 2;
		gameboard[14, 3] = 2;
		gameboard[14, 6] = 2;
		gameboard[14, 11] = 2;
		// The centre 3 cells on rows 11 and 14 (columns 15 and 20, then 16 and 19) are mirror
		// pairs, like every other cell in this layout.
		gameboard[14, 16] = 3;
		gameboard[14, 19] = 3;
		gameboard[14, 24] = 2;
		gameboard[14, 29] = 2;
		gameboard[14, 32] = 2;
		gameboard[15, 4] = 2;
		gameboard[15, 7] = 2;
		gameboard[15, 12] = 2;
		gameboard[15, 23] = 2;
		gameboard[15, 28] = 2;
		gameboard[15, 31] = 2;
		gameboard[16, 4] = 2;
		gameboard[16, 7] = 2;
		gameboard[16, 10] = 3;
		gameboard[16, 12] = 2;
		gameboard[16, 23] = 2;
		gameboard[16, 25] = 3;
		gameboard[16, 28] = 2;
		gameboard[16, 31] = 2;
		gameboard[17, 2] = 3;
		gameboard[17, 5] = 2;
		gameboard[17, 8] = 2;
		gameboard[17, 13] = 2;
		gameboard[17, 22] = 2;
		gameboard[17, 27] = 2;
		gameboard[17, 30] = 2;
		gameboard[17, 33] = 3;
		gameboard[18, 5] = 2;
		gameboard[18, 9] = 2;
		gameboard[18, 14] = 2;
		gameboard[18, 16] = 2;
		gameboard[18, 19] = 2;
		gameboard[18, 21] = 2;
		gameboard[18, 26] = 2;
		gameboard[18, 30] = 2;
		gameboard[19, 6] = 2;
		gameboard[19, 10] = 2;
		gameboard[19, 11] = 2;
		gameboard[19, 14] = 2;
		gameboard[19, 21] = 2;
		gameboard[19, 24] = 2;
		gameboard[19, 25] = 2;
		gameboard[19, 29] = 2;
		gameboard[20, 2] = 2;
		gameboard[20, 3] = 2;
		gameboard[20, 7] = 2;
		gameboard[20, 28] = 2;
		gameboard[20, 32] = 2;
		gameboard[20, 33] = 2;
		gameboard[21, 4] = 2;
		gameboard[21, 8] = 2;
		gameboard[21, 13] = 2;
		gameboard[21, 22] = 2;
		gameboard[21, 27] = 2;
		gameboard[21, 31] = 2;
		gameboard[22, 5] = 2;
		gameboard[22, 6] = 2;
		gameboard[22, 9] = 2;
		gameboard[22, 10] = 2;
		gameboard[22, 11] = 2;
		gameboard[22, 16] = 2;
		gameboard[22, 19] = 2;
		gameboard[22, 24] = 2;
		gameboard[22, 25] = 2;
		gameboard[22, 26] = 2;
		gameboard[22, 29] = 2;
		gameboard[22, 30] = 2;
		gameboard[23, 12] = 2;
		gameboard[23, 15] = 2;
		gameboard[23, 17] = 2;
		gameboard[23, 18] = 2;
		gameboard[23, 20] = 2;
		gameboard[23, 23] = 2;
		gameboard[24, 13] = 2;
		gameboard[24, 16] = 2;
		gameboard[24, 19] = 2;
		gameboard[24, 22] = 2;
		gameboard[25, 14] = 2;
		gameboard[25, 15] = 2;
		gameboard[25, 20] = 2;
		gameboard[25, 21] = 2;

		data.gameboard = gameboard;
		this.gamedata.Add(data);
	}

	/// <summary>
	/// Builds level 1-6, appended at index 5 as the last entry of step 1. It has the highest counts
	/// in its step, 32, 30 and 28, and pegs 38.
	/// </summary>
	void Level1_6() 
	{
		GameData data = new GameData();
		data.level = "1-6";
		data.pegs = 38;
		data.easy = 32;
		data.medium = 30;
		data.hard = 28;
		
		int[,] gameboard = new int[arrayHeight,arrayWidth]; 
		
		gameboard[5, 9] = 2;
		gameboard[5, 11] = 2;
		gameboard[5, 24] = 2;
		gameboard[5, 26] = 2;
		gameboard[6, 12] = 2;
		gameboard[6, 23] = 2;
		gameboard[7, 4] = 2;
		gameboard[7, 31] = 2;
		gameboard[8, 13] = 2;
		gameboard[8, 22] = 2;
		// Row 11 carries three groups: a run at columns 1 to 7, a run at 11 to 15, and a run at 28
		// to 34. The outer runs mirror each other, since 1 + 34 = 35. The middle run faces only a
		// single cell at column 22, so this layout is not a full mirror image.
		gameboard[11, 1] = 2;
		gameboard[11, 2] = 2;
		gameboard[11, 3] = 2;
		gameboard[11, 4] = 2;
		gameboard[11, 5] = 2;
		gameboard[11, 6] = 2;
		gameboard[11, 7] = 2;
		gameboard[11, 11] = 2;
		gameboard[11, 12] = 2;
		gameboard[11, 13] = 2;
		gameboard[11, 14] = 2;
		gameboard[11, 15] = 2;
		gameboard[11, 22] = 2;
		gameboard[11, 28] = 2;
		gameboard[11, 29] = 2;
		gameboard[11, 30] = 2;
		gameboard[11, 31] = 2;
		gameboard[11, 32] = 2;
		gameboard[11, 33] = 2;
		gameboard[11, 34] = 2;
		gameboard[12, 7] = 2;
		gameboard[12, 11] = 2;
		gameboard[12, 15] = 2;
		gameboard[12, 22] = 2;
		gameboard[12, 28] = 2;
		gameboard[13, 2] = 2;
		gameboard[13, 5] = 2;
		gameboard[13, 7] = 2;
		gameboard[13, 12] = 2;
		gameboard[13, 14] = 2;
		gameboard[13, 22] = 2;
		gameboard[13, 28] = 2;
		gameboard[13, 30] = 2;
		gameboard[13, 33] = 2;
		gameboard[14, 2] = 2;
		gameboard[14, 5] = 2;
		gameboard[14, 7] = 2;
		gameboard[14, 12] = 2;
		gameboard[14, 14] = 2;
		gameboard[14, 22] = 2;
		gameboard[14, 28] = 2;
		gameboard[14, 30] = 2;
		gameboard[14, 33] = 2;
		gameboard[15, 2] = 2;
		gameboard[15, 5] = 2;
		gameboard[15, 7] = 2;
		gameboard[15, 9] = 2;
		gameboard[15, 10] = 2;
		gameboard[15, 13] = 2;
		gameboard[15, 22] = 2;
		gameboard[15, 25] = 2;
		gameboard[15, 26] = 2;
		gameboard[15, 28] = 2;
		gameboard[15, 30] = 2;
		gameboard[15, 33] = 2;
		gameboard[16, 2] = 2;
		gameboard[16, 4] = 2;
		gameboard[16, 8] = 2;
		gameboard[16, 11] = 2;
		gameboard[16, 12] = 2;
		gameboard[16, 13] = 2;
		gameboard[16, 14] = 2;
		gameboard[16, 21] = 2;
		gameboard[16, 22] = 2;
		gameboard[16, 23] = 2;
		gameboard[16, 24] = 2;
		gameboard[16, 27] = 2;
		gameboard[16, 31] = 2;
		gameboard[16, 33] = 2;
		gameboard[17, 1] = 2;
		gameboard[17, 15] = 2;
		gameboard[17, 20] = 2;
		gameboard[17, 34] = 2;
		gameboard[18, 3] = 2;
		gameboard[18, 4] = 2;
		gameboard[18, 5] = 2;
		gameboard[18, 10] = 2;
		gameboard[18, 13] = 2;
		gameboard[18, 16] = 2;
		gameboard[18, 19] = 2;
		gameboard[18, 22] = 2;
		gameboard[18, 25] = 2;
		gameboard[18, 30] = 2;
		gameboard[18, 31] = 2;
		gameboard[18, 32] = 2;
		gameboard[19, 2] = 2;
		gameboard[19, 6] = 2;
		gameboard[19, 12] = 2;
		gameboard[19, 16] = 2;
		gameboard[19, 19] = 2;
		gameboard[19, 23] = 2;
		gameboard[19, 29] = 2;
		gameboard[19, 33] = 2;
		gameboard[20, 1] = 2;
		gameboard[20, 7] = 2;
		gameboard[20, 15] = 2;
		gameboard[20, 20] = 2;
		gameboard[20, 28] = 2;
		gameboard[20, 34] = 2;
		gameboard[21, 1] = 2;
		// The only 3 cells in this level are this one and [21, 31], a mirror pair since 4 + 31 =
		// 35.
		gameboard[21, 4] = 3;
		gameboard[21, 6] = 2;
		gameboard[21, 8] = 2;
		gameboard[21, 9] = 2;
		gameboard[21, 11] = 2;
		gameboard[21, 12] = 2;
		gameboard[21, 23] = 2;
		gameboard[21, 24] = 2;
		gameboard[21, 26] = 2;
		gameboard[21, 27] = 2;
		gameboard[21, 29] = 2;
		gameboard[21, 31] = 3;
		gameboard[21, 34] = 2;
		gameboard[22, 1] = 2;
		gameboard[22, 7] = 2;
		gameboard[22, 10] = 2;
		gameboard[22, 13] = 2;
		gameboard[22, 15] = 2;
		gameboard[22, 20] = 2;
		gameboard[22, 22] = 2;
		gameboard[22, 25] = 2;
		gameboard[22, 28] = 2;
		gameboard[22, 34] = 2;
		gameboard[23, 2] = 2;
		gameboard[23, 6] = 2;
		gameboard[23, 10] = 2;
		gameboard[23, 13] = 2;
		gameboard[23, 16] = 2;
		gameboard[23, 19] = 2;
		gameboard[23, 22] = 2;
		gameboard[23, 25] = 2;
		gameboard[23, 29] = 2;
		gameboard[23, 33] = 2;
		gameboard[24, 3] = 2;
		gameboard[24, 4] = 2;
		gameboard[24, 5] = 2;
		gameboard[24, 11] = 2;
		gameboard[24, 12] = 2;
		gameboard[24, 23] = 2;
		gameboard[24, 24] = 2;
		gameboard[24, 30] = 2;
		gameboard[24, 31] = 2;
		gameboard[24, 32] = 2;

		data.gameboard = gameboard;
		this.gamedata.Add(data);
	}

	// ***************** STEP 2 ***************** //
	void Level2_1()
	{
		// Builds level 2-1, appended at index 6 as the first entry of step 2. Its counts of 14, 12
		// and 10 are lower than any in step 1.
		GameData data = new GameData();
		data.level = "2-1";
		data.pegs = 12;
		data.easy = 14;
		data.medium = 12;
		data.hard = 10;
		
		int[,] gameboard = new int[arrayHeight,arrayWidth]; 
		
		// Fully mirrored: each of the 48 cells has a twin at 35 - c with the same code. For
		// example, [7, 9] and [7, 26] are both 3.
		gameboard[7, 5] = 2;
		gameboard[7, 9] = 3;
		gameboard[7, 26] = 3;
		gameboard[7, 30] = 2;
		gameboard[8, 2] = 2;
		gameboard[8, 14] = 3;
		gameboard[8, 21] = 3;
		gameboard[8, 33] = 2;
		gameboard[9, 7] = 2;
		gameboard[9, 11] = 2;
		gameboard[9, 24] = 2;
		gameboard[9, 28] = 2;
		gameboard[10, 4] = 3;
		gameboard[10, 31] = 3;
		gameboard[11, 9] = 3;
		gameboard[11, 15] = 2;
		gameboard[11, 20] = 2;
		gameboard[11, 26] = 3;
		gameboard[12, 6] = 2;
		gameboard[12, 29] = 2;
		gameboard[13, 11] = 2;
		gameboard[13, 24] = 2;
		gameboard[14, 4] = 2;
		gameboard[14, 31] = 2;
		gameboard[15, 7] = 2;
		gameboard[15, 15] = 2;
		gameboard[15, 20] = 2;
		gameboard[15, 28] = 2;
		gameboard[17, 11] = 2;
		gameboard[17, 24] = 2;
		gameboard[18, 5] = 2;
		gameboard[18, 16] = 3;
		gameboard[18, 19] = 3;
		gameboard[18, 30] = 2;
		gameboard[19, 9] = 2;
		gameboard[19, 13] = 2;
		gameboard[19, 22] = 2;
		gameboard[19, 26] = 2;
		gameboard[20, 2] = 3;
		gameboard[20, 33] = 3;
		gameboard[21, 7] = 2;
		gameboard[21, 15] = 2;
		gameboard[21, 20] = 2;
		gameboard[21, 28] = 2;
		gameboard[22, 11] = 3;
		gameboard[22, 24] = 3;
		// Sixteen of the 48 cells here are 3, a third of the board, compared with 12 of 44 in
		// level 1-1.
		gameboard[24, 15] = 3;
		gameboard[24, 20] = 3;
		
		data.gameboard = gameboard;
		this.gamedata.Add(data);
	}
	
	/// <summary>
	/// Builds level 2-2, appended at index 7, with counts 22, 20 and 18 and pegs 24.
	/// </summary>
	void Level2_2()
	{
		GameData data = new GameData();
		data.level = "2-2";
		data.pegs = 24;
		data.easy = 22;
		data.medium = 20;
		data.hard = 18;
		
		int[,] gameboard = new int[arrayHeight,arrayWidth]; 

		gameboard[5, 12] = 2;
		gameboard[5, 13] = 2;
		gameboard[5, 17] = 2;
		gameboard[5, 18] = 2;
		gameboard[6, 8] = 2;
		gameboard[6, 11] = 2;
		gameboard[6, 14] = 2;
		gameboard[6, 16] = 2;
		gameboard[6, 19] = 2;
		gameboard[6, 22] = 2;
		gameboard[7, 6] = 3;
		gameboard[7, 15] = 2;
		gameboard[7, 29] = 3;
		gameboard[8, 9] = 2;
		gameboard[8, 15] = 2;
		gameboard[8, 21] = 2;
		gameboard[9, 3] = 3;
		gameboard[9, 12] = 2;
		// Row 9 holds a seven-cell run from column 12 to 18, with lone 3 cells near the edges at
		// columns 3 and 32.
		gameboard[9, 13] = 2;
		gameboard[9, 14] = 2;
		gameboard[9, 15] = 2;
		gameboard[9, 16] = 2;
		gameboard[9, 17] = 2;
		gameboard[9, 18] = 2;
		gameboard[9, 32] = 3;
		gameboard[10, 11] = 2;
		gameboard[10, 19] = 2;
		gameboard[11, 10] = 2;
		gameboard[11, 20] = 2;
		gameboard[11, 22] = 2;
		gameboard[11, 23] = 2;
		gameboard[11, 25] = 2;
		gameboard[11, 26] = 2;
		gameboard[12, 5] = 3;
		gameboard[12, 10] = 2;
		gameboard[12, 21] = 2;
		gameboard[12, 24] = 2;
		gameboard[12, 27] = 2;
		gameboard[12, 30] = 3;
		gameboard[13, 1] = 2;
		gameboard[13, 9] = 2;
		gameboard[13, 21] = 2;
		gameboard[13, 27] = 2;
		gameboard[13, 34] = 2;
		gameboard[14, 9] = 2;
		gameboard[14, 12] = 2;
		gameboard[14, 15] = 2;
		gameboard[14, 21] = 2;
		gameboard[14, 27] = 2;
		gameboard[15, 9] = 2;
		gameboard[15, 21] = 2;
		gameboard[15, 22] = 2;
		gameboard[15, 26] = 2;
		gameboard[16, 4] = 3;
		gameboard[16, 9] = 2;
		gameboard[16, 22] = 2;
		gameboard[16, 26] = 2;
		gameboard[16, 31] = 3;
		gameboard[17, 10] = 2;
		gameboard[17, 16] = 2;
		gameboard[17, 26] = 2;
		gameboard[18, 10] = 2;
		gameboard[18, 14] = 2;
		gameboard[18, 15] = 2;
		gameboard[18, 25] = 2;
		gameboard[19, 2] = 2;
		gameboard[19, 6] = 3;
		gameboard[19, 11] = 2;
		gameboard[19, 23] = 2;
		gameboard[19, 24] = 2;
		gameboard[19, 29] = 3;
		gameboard[19, 33] = 2;
		gameboard[20, 11] = 2;
		gameboard[20, 12] = 2;
		gameboard[20, 17] = 2;
		gameboard[20, 21] = 2;
		gameboard[20, 22] = 2;
		gameboard[21, 11] = 2;
		// Row 21 runs from column 13 to 18, separated by the empty column 12 from the cell at [21,
		// 11], with a further cell at column 21.
		gameboard[21, 13] = 2;
		gameboard[21, 14] = 2;
		gameboard[21, 15] = 2;
		gameboard[21, 16] = 2;
		gameboard[21, 17] = 2;
		gameboard[21, 18] = 2;
		gameboard[21, 21] = 2;
		gameboard[22, 8] = 2;
		gameboard[22, 12] = 2;
		gameboard[22, 13] = 2;
		gameboard[22, 19] = 2;
		gameboard[22, 20] = 2;
		gameboard[22, 21] = 2;
		gameboard[22, 27] = 2;
		gameboard[24, 11] = 3;
		gameboard[24, 24] = 3;
		gameboard[25, 15] = 2;
		gameboard[25, 20] = 2;
		
		data.gameboard = gameboard;
		this.gamedata.Add(data);
	}
	
	/// <summary>
	/// Builds level 2-3, appended at index 8, with counts 24, 22 and 20 and pegs 28.
	/// </summary>
	void Level2_3()
	{
		GameData data = new GameData();
		data.level = "2-3";
		data.pegs = 28;
		data.easy = 24;
		data.medium = 22;
		data.hard = 20;
		
		int[,] gameboard = new int[arrayHeight,arrayWidth]; 
		
		// Mirrored like 2-1: [6, 13] pairs with [6, 22], and further down [9, 2] and [9, 33] form
		// a pair of 3 cells.
		gameboard[6, 13] = 2;
		gameboard[6, 14] = 2;
		gameboard[6, 21] = 2;
		gameboard[6, 22] = 2;
		gameboard[7, 5] = 3;
		gameboard[7, 12] = 2;
		gameboard[7, 15] = 2;
		gameboard[7, 20] = 2;
		gameboard[7, 23] = 2;
		gameboard[7, 30] = 3;
		gameboard[8, 11] = 2;
		gameboard[8, 16] = 2;
		gameboard[8, 19] = 2;
		gameboard[8, 24] = 2;
		gameboard[9, 2] = 3;
		gameboard[9, 8] = 3;
		gameboard[9, 11] = 2;
		gameboard[9, 16] = 2;
		gameboard[9, 19] = 2;
		gameboard[9, 24] = 2;
		gameboard[9, 27] = 3;
		gameboard[9, 33] = 3;
		gameboard[10, 11] = 2;
		gameboard[10, 16] = 2;
		gameboard[10, 19] = 2;
		gameboard[10, 24] = 2;
		gameboard[11, 5] = 3;
		gameboard[11, 11] = 2;
		gameboard[11, 16] = 2;
		gameboard[11, 19] = 2;
		gameboard[11, 24] = 2;
		gameboard[11, 30] = 3;
		gameboard[12, 12] = 2;
		gameboard[12, 15] = 2;
		gameboard[12, 20] = 2;
		gameboard[12, 23] = 2;
		gameboard[13, 9] = 2;
		gameboard[13, 10] = 2;
		gameboard[13, 13] = 2;
		gameboard[13, 14] = 2;
		gameboard[13, 21] = 2;
		gameboard[13, 22] = 2;
		gameboard[13, 25] = 2;
		gameboard[13, 26] = 2;
		gameboard[14, 8] = 2;
		gameboard[14, 11] = 2;
		gameboard[14, 16] = 2;
		gameboard[14, 17] = 2;
		gameboard[14, 18] = 2;
		gameboard[14, 19] = 2;
		gameboard[14, 24] = 2;
		gameboard[14, 27] = 2;
		gameboard[15, 7] = 2;
		gameboard[15, 12] = 2;
		gameboard[15, 15] = 2;
		gameboard[15, 20] = 2;
		gameboard[15, 23] = 2;
		gameboard[15, 28] = 2;
		gameboard[16, 3] = 3;
		gameboard[16, 7] = 2;
		gameboard[16, 12] = 2;
		gameboard[16, 14] = 2;
		gameboard[16, 21] = 2;
		gameboard[16, 23] = 2;
		gameboard[16, 28] = 2;
		gameboard[16, 32] = 3;
		gameboard[17, 8] = 2;
		gameboard[17, 11] = 2;
		gameboard[17, 14] = 2;
		gameboard[17, 17] = 2;
		gameboard[17, 18] = 2;
		gameboard[17, 21] = 2;
		gameboard[17, 24] = 2;
		gameboard[17, 27] = 2;
		gameboard[18, 9] = 2;
		gameboard[18, 10] = 2;
		gameboard[18, 13] = 2;
		gameboard[18, 16] = 2;
		gameboard[18, 19] = 2;
		gameboard[18, 22] = 2;
		gameboard[18, 25] = 2;
		gameboard[18, 26] = 2;
		gameboard[19, 12] = 2;
		gameboard[19, 15] = 2;
		gameboard[19, 20] = 2;
		gameboard[19, 23] = 2;
		gameboard[20, 5] = 3;
		gameboard[20, 12] = 2;
		gameboard[20, 15] = 2;
		gameboard[20, 20] = 2;
		gameboard[20, 23] = 2;
		gameboard[20, 30] = 3;
		gameboard[21, 12] = 2;
		gameboard[21, 16] = 2;
		gameboard[21, 19] = 2;
		gameboard[21, 23] = 2;
		gameboard[22, 8] = 3;
		gameboard[22, 13] = 2;
		gameboard[22, 17] = 2;
		gameboard[22, 18] = 2;
		gameboard[22, 22] = 2;
		gameboard[22, 27] = 3;
		gameboard[23, 14] = 2;
		gameboard[23, 15] = 2;
		gameboard[23, 20] = 2;
		gameboard[23, 21] = 2;
		// The bottom run on row 24, columns 16 to 19, straddles the mirror axis and maps onto
		// itself.
		gameboard[24, 16] = 2;
		gameboard[24, 17] = 2;
		gameboard[24, 18] = 2;
		gameboard[24, 19] = 2;

		data.gameboard = gameboard;
		this.gamedata.Add(data);
	}
	
	/// <summary>
	/// Builds level 2-4, appended at index 9, with odd counts of 21, 19 and 17; the two-step gap
	/// between difficulties still holds.
	/// </summary>
	void Level2_4()
	{
		GameData data = new GameData();
		data.level = "2-4";
		data.pegs = 26;
		data.easy = 21;
		data.medium = 19;
		data.hard = 17;
		
		int[,] gameboard = new int[arrayHeight,arrayWidth]; 

		// Not mirrored. The left half holds a vertical line down column 10 from row 6 to row 16,
		// and a horizontal run on row 16 from column 4 to 17. The two lines meet at [16, 10].
		gameboard[5, 11] = 2;
		gameboard[5, 12] = 2;
		gameboard[5, 23] = 2;
		gameboard[5, 24] = 2;
		gameboard[6, 10] = 2;
		gameboard[6, 11] = 2;
		gameboard[6, 22] = 2;
		gameboard[6, 25] = 2;
		gameboard[7, 10] = 2;
		gameboard[7, 19] = 2;
		gameboard[7, 21] = 2;
		gameboard[7, 26] = 2;
		gameboard[8, 10] = 2;
		gameboard[8, 18] = 2;
		gameboard[8, 20] = 2;
		gameboard[8, 24] = 2;
		gameboard[8, 25] = 2;
		gameboard[9, 1] = 2;
		gameboard[9, 6] = 2;
		gameboard[9, 7] = 2;
		gameboard[9, 8] = 2;
		gameboard[9, 9] = 2;
		gameboard[9, 10] = 2;
		gameboard[9, 11] = 2;
		gameboard[9, 12] = 2;
		gameboard[9, 13] = 2;
		gameboard[9, 14] = 2;
		gameboard[9, 15] = 2;
		gameboard[9, 29] = 2;
		gameboard[9, 31] = 2;
		gameboard[10, 2] = 2;
		gameboard[10, 3] = 2;
		gameboard[10, 10] = 2;
		gameboard[10, 11] = 2;
		gameboard[10, 12] = 2;
		gameboard[10, 13] = 2;
		gameboard[10, 28] = 2;
		// One of five 3 cells in this level; the others are [14, 22], [22, 12], [22, 22] and [23,
		// 17].
		gameboard[10, 30] = 3;
		gameboard[10, 32] = 2;
		gameboard[11, 10] = 2;
		gameboard[11, 11] = 2;
		gameboard[12, 10] = 2;
		gameboard[13, 10] = 2;
		gameboard[13, 21] = 2;
		gameboard[13, 23] = 2;
		gameboard[14, 10] = 2;
		gameboard[14, 20] = 2;
		gameboard[14, 22] = 3;
		gameboard[14, 24] = 2;
		gameboard[15, 10] = 2;
		gameboard[16, 4] = 2;
		gameboard[16, 5] = 2;
		gameboard[16, 6] = 2;
		gameboard[16, 7] = 2;
		gameboard[16, 8] = 2;
		gameboard[16, 9] = 2;
		gameboard[16, 10] = 2;
		gameboard[16, 11] = 2;
		gameboard[16, 12] = 2;
		gameboard[16, 13] = 2;
		gameboard[16, 14] = 2;
		gameboard[16, 15] = 2;
		gameboard[16, 16] = 2;
		gameboard[16, 17] = 2;
		gameboard[17, 5] = 2;
		gameboard[17, 16] = 2;
		gameboard[18, 6] = 2;
		gameboard[18, 15] = 2;
		gameboard[19, 2] = 2;
		gameboard[19, 7] = 2;
		gameboard[19, 12] = 2;
		gameboard[19, 14] = 2;
		gameboard[19, 17] = 2;
		gameboard[19, 22] = 2;
		gameboard[19, 27] = 2;
		gameboard[19, 32] = 2;
		gameboard[20, 1] = 2;
		gameboard[20, 3] = 2;
		gameboard[20, 6] = 2;
		gameboard[20, 8] = 2;
		gameboard[20, 11] = 2;
		gameboard[20, 13] = 2;
		gameboard[20, 16] = 2;
		gameboard[20, 18] = 2;
		gameboard[20, 21] = 2;
		gameboard[20, 23] = 2;
		gameboard[20, 26] = 2;
		gameboard[20, 28] = 2;
		gameboard[20, 31] = 2;
		gameboard[20, 33] = 2;
		gameboard[21, 4] = 2;
		gameboard[21, 10] = 2;
		gameboard[21, 14] = 2;
		gameboard[21, 20] = 2;
		gameboard[21, 24] = 2;
		gameboard[21, 30] = 2;
		gameboard[21, 34] = 2;
		gameboard[22, 12] = 3;
		gameboard[22, 22] = 3;
		gameboard[23, 8] = 2;
		gameboard[23, 17] = 3;
		gameboard[23, 26] = 2;
		gameboard[25, 14] = 2;
		gameboard[25, 20] = 2;
		
		data.gameboard = gameboard;
		this.gamedata.Add(data);
	}
	
	/// <summary>
	/// Builds level 2-5, appended at index 10, with pegs 32 and counts 22, 20 and 18.
	/// </summary>
	void Level2_5()
	{
		GameData data = new GameData();
		data.level = "2-5";
		data.pegs = 32;
		data.easy = 22;
		data.medium = 20;
		data.hard = 18;
		
		int[,] gameboard = new int[arrayHeight,arrayWidth]; 
		
		// Mirrored about 35 - c; for example, row 5's cells at 13, 14 and 15 reflect to 22, 21 and
		// 20.
		gameboard[4, 10] = 2;
		gameboard[4, 25] = 2;
		gameboard[5, 9] = 2;
		gameboard[5, 13] = 2;
		gameboard[5, 14] = 2;
		gameboard[5, 15] = 2;
		gameboard[5, 20] = 2;
		gameboard[5, 21] = 2;
		gameboard[5, 22] = 2;
		gameboard[5, 26] = 2;
		gameboard[6, 6] = 2;
		gameboard[6, 12] = 2;
		gameboard[6, 16] = 2;
		gameboard[6, 19] = 2;
		gameboard[6, 23] = 2;
		gameboard[6, 29] = 2;
		gameboard[7, 3] = 2;
		gameboard[7, 11] = 2;
		gameboard[7, 14] = 2;
		gameboard[7, 17] = 2;
		gameboard[7, 18] = 2;
		gameboard[7, 21] = 2;
		gameboard[7, 24] = 2;
		gameboard[7, 32] = 2;
		gameboard[8, 11] = 2;
		gameboard[8, 24] = 2;
		gameboard[9, 1] = 2;
		gameboard[9, 5] = 2;
		gameboard[9, 7] = 2;
		gameboard[9, 11] = 2;
		gameboard[9, 13] = 2;
		gameboard[9, 16] = 2;
		gameboard[9, 19] = 2;
		gameboard[9, 22] = 2;
		gameboard[9, 24] = 2;
		gameboard[9, 28] = 2;
		gameboard[9, 30] = 2;
		gameboard[9, 34] = 2;
		gameboard[10, 4] = 2;
		gameboard[10, 6] = 2;
		gameboard[10, 8] = 2;
		gameboard[10, 11] = 2;
		gameboard[10, 24] = 2;
		gameboard[10, 27] = 2;
		gameboard[10, 29] = 2;
		gameboard[10, 31] = 2;
		gameboard[11, 4] = 2;
		gameboard[11, 8] = 2;
		gameboard[11, 11] = 2;
		gameboard[11, 14] = 2;
		gameboard[11, 21] = 2;
		gameboard[11, 24] = 2;
		gameboard[11, 27] = 2;
		gameboard[11, 31] = 2;
		gameboard[12, 5] = 2;
		gameboard[12, 7] = 2;
		gameboard[12, 12] = 2;
		gameboard[12, 16] = 2;
		gameboard[12, 19] = 2;
		gameboard[12, 23] = 2;
		gameboard[12, 28] = 2;
		gameboard[12, 30] = 2;
		gameboard[13, 1] = 2;
		gameboard[13, 6] = 2;
		gameboard[13, 13] = 2;
		gameboard[13, 22] = 2;
		gameboard[13, 29] = 2;
		gameboard[13, 34] = 2;
		gameboard[14, 9] = 2;
		gameboard[14, 14] = 2;
		gameboard[14, 17] = 2;
		gameboard[14, 18] = 2;
		gameboard[14, 21] = 2;
		gameboard[14, 26] = 2;
		gameboard[15, 4] = 3;
		gameboard[15, 8] = 2;
		gameboard[15, 10] = 2;
		gameboard[15, 15] = 2;
		gameboard[15, 20] = 2;
		gameboard[15, 25] = 2;
		gameboard[15, 27] = 2;
		gameboard[15, 31] = 3;
		gameboard[16, 9] = 2;
		gameboard[16, 12] = 3;
		gameboard[16, 16] = 2;
		gameboard[16, 19] = 2;
		gameboard[16, 23] = 3;
		gameboard[16, 26] = 2;
		gameboard[17, 1] = 2;
		gameboard[17, 17] = 2;
		gameboard[17, 18] = 2;
		gameboard[17, 34] = 2;
		gameboard[18, 4] = 2;
		gameboard[18, 31] = 2;
		gameboard[19, 3] = 2;
		gameboard[19, 5] = 2;
		// Row 19 holds four 3 cells, at columns 9, 16, 19 and 26, which form two mirror pairs.
		gameboard[19, 9] = 3;
		gameboard[19, 16] = 3;
		gameboard[19, 19] = 3;
		gameboard[19, 26] = 3;
		gameboard[19, 30] = 2;
		gameboard[19, 32] = 2;
		gameboard[20, 4] = 2;
		gameboard[20, 13] = 2;
		gameboard[20, 22] = 2;
		gameboard[20, 31] = 2;
		gameboard[21, 1] = 2;
		gameboard[21, 12] = 2;
		gameboard[21, 14] = 2;
		gameboard[21, 21] = 2;
		gameboard[21, 23] = 2;
		gameboard[21, 34] = 2;
		gameboard[22, 6] = 2;
		gameboard[22, 13] = 2;
		gameboard[22, 22] = 2;
		gameboard[22, 29] = 2;
		gameboard[23, 7] = 2;
		gameboard[23, 9] = 2;
		gameboard[23, 26] = 2;
		gameboard[23, 28] = 2;
		gameboard[24, 10] = 2;
		gameboard[24, 16] = 3;
		gameboard[24, 19] = 3;
		gameboard[24, 25] = 2;

		data.gameboard = gameboard;
		this.gamedata.Add(data);
	}
	
	/// <summary>
	/// Builds level 2-6, appended at index 11 as the last entry of step 2. It shares the 21, 19 and
	/// 17 counts of 2-4.
	/// </summary>
	void Level2_6()
	{
		GameData data = new GameData();
		data.level = "2-6";
		data.pegs = 34;
		data.easy = 21;
		data.medium = 19;
		data.hard = 17;
		
		int[,] gameboard = new int[arrayHeight,arrayWidth]; 

		// Row 4 holds runs at columns 9 to 11 and 24 to 26, mirror images of each other since 9 +
		// 26 = 35.
		gameboard[4, 9] = 2;
		gameboard[4, 10] = 2;
		gameboard[4, 11] = 2;
		gameboard[4, 24] = 2;
		gameboard[4, 25] = 2;
		gameboard[4, 26] = 2;
		gameboard[5, 8] = 2;
		gameboard[5, 12] = 2;
		gameboard[5, 23] = 2;
		gameboard[5, 27] = 2;
		gameboard[6, 8] = 2;
		gameboard[6, 13] = 2;
		gameboard[6, 22] = 2;
		gameboard[6, 27] = 2;
		gameboard[7, 9] = 2;
		gameboard[7, 10] = 2;
		gameboard[7, 13] = 2;
		gameboard[7, 22] = 2;
		gameboard[7, 25] = 2;
		gameboard[7, 26] = 2;
		gameboard[8, 5] = 2;
		gameboard[8, 6] = 2;
		gameboard[8, 7] = 2;
		gameboard[8, 11] = 2;
		gameboard[8, 24] = 2;
		gameboard[8, 28] = 2;
		gameboard[8, 29] = 2;
		gameboard[8, 30] = 2;
		gameboard[9, 4] = 2;
		gameboard[9, 8] = 2;
		gameboard[9, 9] = 2;
		gameboard[9, 12] = 2;
		gameboard[9, 14] = 2;
		gameboard[9, 17] = 2;
		gameboard[9, 18] = 2;
		gameboard[9, 21] = 2;
		gameboard[9, 23] = 2;
		gameboard[9, 26] = 2;
		gameboard[9, 27] = 2;
		gameboard[9, 31] = 2;
		gameboard[10, 3] = 2;
		gameboard[10, 10] = 2;
		gameboard[10, 15] = 2;
		gameboard[10, 20] = 2;
		gameboard[10, 25] = 2;
		gameboard[10, 32] = 2;
		gameboard[11, 3] = 2;
		gameboard[11, 8] = 2;
		gameboard[11, 11] = 2;
		gameboard[11, 24] = 2;
		gameboard[11, 27] = 2;
		gameboard[11, 32] = 2;
		gameboard[12, 4] = 2;
		gameboard[12, 7] = 2;
		gameboard[12, 12] = 2;
		gameboard[12, 23] = 2;
		gameboard[12, 28] = 2;
		gameboard[12, 31] = 2;
		gameboard[13, 5] = 2;
		gameboard[13, 6] = 2;
		gameboard[13, 15] = 2;
		gameboard[13, 20] = 2;
		gameboard[13, 29] = 2;
		gameboard[13, 30] = 2;
		gameboard[14, 11] = 2;
		gameboard[14, 14] = 2;
		gameboard[14, 16] = 2;
		gameboard[14, 17] = 2;
		gameboard[14, 18] = 2;
		gameboard[14, 19] = 2;
		gameboard[14, 21] = 2;
		gameboard[14, 24] = 2;
		// The level's four 3 cells are [15, 2], [15, 33], [20, 1] and [20, 34], all on the outer
		// columns.
		gameboard[15, 2] = 3;
		gameboard[15, 9] = 2;
		gameboard[15, 26] = 2;
		gameboard[15, 33] = 3;
		gameboard[16, 6] = 2;
		gameboard[16, 7] = 2;
		gameboard[16, 8] = 2;
		gameboard[16, 14] = 2;
		gameboard[16, 17] = 2;
		gameboard[16, 18] = 2;
		gameboard[16, 21] = 2;
		gameboard[16, 27] = 2;
		gameboard[16, 28] = 2;
		gameboard[16, 29] = 2;
		gameboard[17, 5] = 2;
		gameboard[17, 15] = 2;
		gameboard[17, 20] = 2;
		gameboard[17, 30] = 2;
		gameboard[18, 4] = 2;
		gameboard[18, 9] = 2;
		gameboard[18, 11] = 2;
		gameboard[18, 16] = 2;
		gameboard[18, 17] = 2;
		gameboard[18, 18] = 2;
		gameboard[18, 19] = 2;
		gameboard[18, 24] = 2;
		gameboard[18, 26] = 2;
		gameboard[18, 31] = 2;
		gameboard[19, 4] = 2;
		gameboard[19, 8] = 2;
		gameboard[19, 27] = 2;
		gameboard[19, 31] = 2;
		gameboard[20, 1] = 3;
		gameboard[20, 4] = 2;
		gameboard[20, 7] = 2;
		gameboard[20, 12] = 2;
		gameboard[20, 23] = 2;
		gameboard[20, 28] = 2;
		gameboard[20, 31] = 2;
		gameboard[20, 34] = 3;
		gameboard[21, 5] = 2;
		gameboard[21, 6] = 2;
		gameboard[21, 11] = 2;
		gameboard[21, 17] = 2;
		gameboard[21, 18] = 2;
		gameboard[21, 24] = 2;
		gameboard[21, 29] = 2;
		gameboard[21, 30] = 2;
		gameboard[22, 11] = 2;
		gameboard[22, 15] = 2;
		gameboard[22, 20] = 2;
		gameboard[22, 24] = 2;
		gameboard[23, 11] = 2;
		gameboard[23, 16] = 2;
		gameboard[23, 19] = 2;
		gameboard[23, 24] = 2;
		gameboard[24, 12] = 2;
		gameboard[24, 23] = 2;
		gameboard[25, 13] = 2;
		gameboard[25, 14] = 2;
		gameboard[25, 15] = 2;
		gameboard[25, 20] = 2;
		gameboard[25, 21] = 2;
		gameboard[25, 22] = 2;

		data.gameboard = gameboard;
		this.gamedata.Add(data);
	}

	// ***************** STEP 3 ***************** //
	void Level3_1()
	{
		// Builds level 3-1, appended at index 12 as the first entry of step 3. It has the lowest
		// counts in the list, 12, 10 and 8, which it shares with 4-1.
		GameData data = new GameData();
		data.level = "3-1";
		data.pegs = 14;
		data.easy = 12;
		data.medium = 10;
		data.hard = 8;
		
		int[,] gameboard = new int[arrayHeight,arrayWidth]; 
		
		// Some cells pair at 35 - c, such as [4, 12] and [4, 23], but row 6 is spaced at 14, 16,
		// 18 and 20, so the layout is not a full mirror image. Twenty-five of its 57 cells are 3,
		// far more than in earlier levels.
		gameboard[4, 12] = 3;
		gameboard[4, 23] = 3;
		gameboard[6, 8] = 3;
		gameboard[6, 14] = 2;
		gameboard[6, 16] = 2;
		gameboard[6, 18] = 2;
		gameboard[6, 20] = 2;
		gameboard[6, 27] = 3;
		gameboard[7, 4] = 3;
		gameboard[7, 12] = 2;
		gameboard[7, 22] = 2;
		gameboard[7, 31] = 3;
		gameboard[9, 10] = 2;
		gameboard[9, 17] = 3;
		gameboard[9, 24] = 2;
		gameboard[10, 14] = 3;
		gameboard[10, 20] = 3;
		gameboard[11, 3] = 3;
		gameboard[11, 8] = 2;
		gameboard[11, 26] = 2;
		gameboard[11, 32] = 3;
		gameboard[12, 11] = 3;
		gameboard[12, 16] = 2;
		gameboard[12, 18] = 2;
		gameboard[12, 23] = 3;
		gameboard[13, 7] = 2;
		gameboard[13, 20] = 2;
		gameboard[13, 27] = 2;
		gameboard[14, 14] = 2;
		gameboard[15, 4] = 3;
		gameboard[15, 10] = 3;
		gameboard[15, 17] = 3;
		gameboard[15, 21] = 2;
		gameboard[15, 24] = 3;
		gameboard[15, 27] = 2;
		gameboard[15, 31] = 3;
		gameboard[16, 7] = 2;
		gameboard[16, 13] = 2;
		gameboard[17, 16] = 3;
		gameboard[17, 22] = 3;
		gameboard[17, 26] = 2;
		gameboard[18, 10] = 3;
		gameboard[18, 13] = 2;
		gameboard[18, 19] = 3;
		gameboard[19, 25] = 2;
		gameboard[20, 15] = 2;
		gameboard[20, 23] = 2;
		gameboard[21, 8] = 2;
		gameboard[21, 12] = 3;
		gameboard[21, 17] = 2;
		gameboard[21, 19] = 2;
		gameboard[21, 21] = 2;
		gameboard[21, 27] = 2;
		gameboard[23, 10] = 2;
		gameboard[23, 25] = 2;
		gameboard[24, 7] = 3;
		gameboard[24, 28] = 3;

		data.gameboard = gameboard;
		this.gamedata.Add(data);
	}
	
	/// <summary>
	/// Builds level 4-1, which InitLevelData appends at index 18. Its counts of 12, 10 and 8 match
	/// those of 3-1.
	/// </summary>
	void Level4_1()
	{
		GameData data = new GameData();
		data.level = "4-1";
		data.pegs = 14;
		data.easy = 12;
		data.medium = 10;
		data.hard = 8;
		
		int[,] gameboard = new int[arrayHeight,arrayWidth]; 

		// Mirrored about 35 - c; for example, [6, 12] and [6, 23] are both 3.
		gameboard[6, 9] = 2;
		gameboard[6, 12] = 3;
		gameboard[6, 15] = 2;
		gameboard[6, 20] = 2;
		gameboard[6, 23] = 3;
		gameboard[6, 26] = 2;
		gameboard[7, 14] = 2;
		gameboard[7, 21] = 2;
		gameboard[8, 6] = 2;
		gameboard[8, 11] = 2;
		gameboard[8, 24] = 2;
		gameboard[8, 29] = 2;
		gameboard[9, 5] = 2;
		gameboard[9, 12] = 2;
		gameboard[9, 16] = 3;
		gameboard[9, 19] = 3;
		gameboard[9, 23] = 2;
		gameboard[9, 30] = 2;
		gameboard[10, 8] = 2;
		gameboard[10, 27] = 2;
		gameboard[11, 3] = 2;
		gameboard[11, 6] = 3;
		gameboard[11, 9] = 2;
		gameboard[11, 26] = 2;
		gameboard[11, 29] = 3;
		gameboard[11, 32] = 2;
		gameboard[12, 4] = 2;
		gameboard[12, 31] = 2;
		gameboard[13, 2] = 2;
		gameboard[13, 33] = 2;
		gameboard[14, 6] = 2;
		gameboard[14, 29] = 2;
		gameboard[15, 2] = 3;
		gameboard[15, 33] = 3;
		gameboard[16, 4] = 2;
		gameboard[16, 31] = 2;
		gameboard[18, 1] = 3;
		gameboard[18, 5] = 2;
		gameboard[18, 30] = 2;
		gameboard[18, 34] = 3;
		gameboard[19, 7] = 3;
		gameboard[19, 28] = 3;
		gameboard[20, 3] = 2;
		gameboard[20, 5] = 2;
		gameboard[20, 30] = 2;
		gameboard[20, 32] = 2;
		gameboard[21, 9] = 3;
		gameboard[21, 26] = 3;
		gameboard[23, 2] = 3;
		// Code 4 is PEG_DUNNO. This level's two such cells are here and at [23, 21], a mirror pair
		// flanked by 3 cells at columns 2 and 33.
		gameboard[23, 14] = 4;
		gameboard[23, 21] = 4;
		gameboard[23, 33] = 3;

		data.gameboard = gameboard;
		this.gamedata.Add(data);
	}
	
	/// <summary>
	/// Builds level 5-1, appended at index 24 as the first entry of step 5, with counts 18, 16 and
	/// 14 and pegs 26.
	/// </summary>
	void Level5_1()
	{
		GameData data = new GameData();
		data.level = "5-1";
		data.pegs = 26;
		data.easy = 18;
		data.medium = 16;
		data.hard = 14;
		
		int[,] gameboard = new int[arrayHeight,arrayWidth]; 

		// Mirrored about 35 - c; for example, [5, 11] pairs with [5, 24].
		gameboard[5, 11] = 2;
		gameboard[5, 15] = 2;
		gameboard[5, 20] = 2;
		gameboard[5, 24] = 2;
		gameboard[6, 7] = 2;
		gameboard[6, 10] = 2;
		gameboard[6, 16] = 2;
		gameboard[6, 19] = 2;
		gameboard[6, 25] = 2;
		gameboard[6, 28] = 2;
		gameboard[7, 4] = 3;
		gameboard[7, 12] = 2;
		gameboard[7, 23] = 2;
		gameboard[7, 31] = 3;
		gameboard[8, 2] = 2;
		gameboard[8, 7] = 2;
		gameboard[8, 14] = 2;
		gameboard[8, 21] = 2;
		gameboard[8, 28] = 2;
		gameboard[8, 33] = 2;
		gameboard[9, 5] = 2;
		gameboard[9, 9] = 2;
		gameboard[9, 12] = 2;
		gameboard[9, 16] = 2;
		gameboard[9, 19] = 2;
		gameboard[9, 23] = 2;
		gameboard[9, 26] = 2;
		gameboard[9, 30] = 2;
		gameboard[10, 1] = 2;
		gameboard[10, 4] = 2;
		gameboard[10, 7] = 2;
		gameboard[10, 14] = 2;
		gameboard[10, 21] = 2;
		gameboard[10, 28] = 2;
		gameboard[10, 31] = 2;
		gameboard[10, 34] = 2;
		gameboard[11, 6] = 2;
		gameboard[11, 9] = 2;
		gameboard[11, 16] = 2;
		gameboard[11, 19] = 2;
		gameboard[11, 26] = 2;
		gameboard[11, 29] = 2;
		gameboard[12, 3] = 2;
		gameboard[12, 11] = 2;
		gameboard[12, 24] = 2;
		gameboard[12, 32] = 2;
		gameboard[13, 1] = 2;
		gameboard[13, 7] = 2;
		gameboard[13, 13] = 2;
		gameboard[13, 22] = 2;
		gameboard[13, 28] = 2;
		gameboard[13, 34] = 2;
		gameboard[14, 5] = 2;
		gameboard[14, 10] = 2;
		gameboard[14, 16] = 3;
		gameboard[14, 19] = 3;
		gameboard[14, 25] = 2;
		gameboard[14, 30] = 2;
		gameboard[15, 9] = 2;
		gameboard[15, 12] = 2;
		gameboard[15, 23] = 2;
		gameboard[15, 26] = 2;
		gameboard[16, 16] = 2;
		gameboard[16, 19] = 2;
		gameboard[17, 9] = 2;
		gameboard[17, 11] = 2;
		// The centre pairs of 3 cells sit on rows 14, 17 and 24, at columns 16/19, 14/21 and
		// 15/20, each pair summing to 35.
		gameboard[17, 14] = 3;
		gameboard[17, 21] = 3;
		gameboard[17, 24] = 2;
		gameboard[17, 26] = 2;
		gameboard[18, 12] = 2;
		gameboard[18, 17] = 2;
		gameboard[18, 18] = 2;
		gameboard[18, 23] = 2;
		gameboard[19, 8] = 2;
		gameboard[19, 10] = 3;
		gameboard[19, 15] = 2;
		gameboard[19, 20] = 2;
		gameboard[19, 25] = 3;
		gameboard[19, 27] = 2;
		gameboard[20, 12] = 2;
		gameboard[20, 23] = 2;
		gameboard[21, 9] = 2;
		gameboard[21, 11] = 2;
		gameboard[21, 14] = 2;
		gameboard[21, 21] = 2;
		gameboard[21, 24] = 2;
		gameboard[21, 26] = 2;
		gameboard[22, 16] = 2;
		gameboard[22, 19] = 2;
		gameboard[23, 11] = 2;
		gameboard[23, 13] = 2;
		gameboard[23, 22] = 2;
		gameboard[23, 24] = 2;
		gameboard[24, 10] = 2;
		gameboard[24, 15] = 3;
		gameboard[24, 20] = 3;
		gameboard[24, 25] = 2;
		gameboard[25, 12] = 2;
		gameboard[25, 23] = 2;

		data.gameboard = gameboard;
		this.gamedata.Add(data);
	}
		
	/// <summary>
	/// Builds level 3-2, appended at index 13, with the same 18, 16 and 14 counts as 5-1.
	/// </summary>
	void Level3_2()
	{
		GameData data = new GameData();
		data.level = "3-2";
		data.pegs = 20;
		data.easy = 18;
		data.medium = 16;
		data.hard = 14;
		
		int[,] gameboard = new int[arrayHeight,arrayWidth]; 

		// Mirrored about 35 - c; row 6's cells at 6, 8 and 9 reflect to 29, 27 and 26.
		gameboard[6, 6] = 2;
		gameboard[6, 8] = 2;
		gameboard[6, 9] = 2;
		gameboard[6, 26] = 2;
		gameboard[6, 27] = 2;
		gameboard[6, 29] = 2;
		gameboard[7, 5] = 2;
		gameboard[7, 12] = 2;
		gameboard[7, 17] = 2;
		gameboard[7, 18] = 2;
		gameboard[7, 23] = 2;
		gameboard[7, 30] = 2;
		gameboard[8, 8] = 3;
		gameboard[8, 15] = 2;
		gameboard[8, 20] = 2;
		gameboard[8, 27] = 3;
		gameboard[9, 1] = 3;
		gameboard[9, 6] = 2;
		gameboard[9, 13] = 2;
		gameboard[9, 22] = 2;
		gameboard[9, 29] = 2;
		gameboard[9, 34] = 3;
		gameboard[10, 10] = 3;
		gameboard[10, 25] = 3;
		gameboard[11, 8] = 2;
		gameboard[11, 27] = 2;
		gameboard[12, 5] = 3;
		gameboard[12, 9] = 2;
		gameboard[12, 14] = 2;
		gameboard[12, 21] = 2;
		gameboard[12, 26] = 2;
		gameboard[12, 30] = 3;
		gameboard[13, 2] = 3;
		gameboard[13, 11] = 2;
		gameboard[13, 15] = 2;
		gameboard[13, 20] = 2;
		gameboard[13, 24] = 2;
		gameboard[13, 33] = 3;
		// Columns 11 and 24 carry vertical lines from row 13 to row 17. Columns 15 and 20 hold
		// cells on rows 13 to 15 inside them.
		gameboard[14, 11] = 2;
		gameboard[14, 15] = 2;
		gameboard[14, 20] = 2;
		gameboard[14, 24] = 2;
		gameboard[15, 7] = 3;
		gameboard[15, 11] = 2;
		gameboard[15, 15] = 2;
		gameboard[15, 20] = 2;
		gameboard[15, 24] = 2;
		gameboard[15, 28] = 3;
		gameboard[16, 11] = 2;
		gameboard[16, 16] = 2;
		gameboard[16, 19] = 2;
		gameboard[16, 24] = 2;
		gameboard[17, 11] = 2;
		gameboard[17, 24] = 2;
		gameboard[18, 12] = 2;
		gameboard[18, 23] = 2;
		gameboard[20, 9] = 2;
		gameboard[20, 13] = 2;
		gameboard[20, 22] = 2;
		gameboard[20, 26] = 2;
		gameboard[21, 8] = 2;
		gameboard[21, 11] = 3;
		gameboard[21, 15] = 2;
		gameboard[21, 20] = 2;
		gameboard[21, 24] = 3;
		gameboard[21, 27] = 2;
		gameboard[22, 17] = 2;
		gameboard[22, 18] = 2;
		gameboard[23, 10] = 2;
		gameboard[23, 12] = 2;
		gameboard[23, 23] = 2;
		gameboard[23, 25] = 2;
		// Row 24 ends with two pairs of 3 cells, at columns 5/30 and 7/28.
		gameboard[24, 5] = 3;
		gameboard[24, 7] = 3;
		gameboard[24, 11] = 2;
		gameboard[24, 24] = 2;
		gameboard[24, 28] = 3;
		gameboard[24, 30] = 3;

		data.gameboard = gameboard;
		this.gamedata.Add(data);
	}
	
	/// <summary>
	/// Builds level 4-2, appended at index 19, with pegs 16 equal to its easy count; the counts are
	/// 16, 14 and 12.
	/// </summary>
	void Level4_2()
	{
		GameData data = new GameData();
		data.level = "4-2";
		data.pegs = 16;
		data.easy = 16;
		data.medium = 14;
		data.hard = 12;
		
		int[,] gameboard = new int[arrayHeight,arrayWidth]; 

		// Mirrored about 35 - c; row 4's cells at 10 and 13 pair with 25 and 22.
		gameboard[4, 10] = 2;
		gameboard[4, 13] = 2;
		gameboard[4, 22] = 2;
		gameboard[4, 25] = 2;
		gameboard[5, 16] = 2;
		gameboard[5, 19] = 2;
		gameboard[6, 9] = 2;
		gameboard[6, 12] = 3;
		gameboard[6, 23] = 3;
		gameboard[6, 26] = 2;
		gameboard[7, 14] = 3;
		gameboard[7, 21] = 3;
		gameboard[8, 4] = 2;
		gameboard[8, 6] = 2;
		gameboard[8, 10] = 2;
		gameboard[8, 25] = 2;
		gameboard[8, 29] = 2;
		gameboard[8, 31] = 2;
		gameboard[9, 2] = 2;
		gameboard[9, 12] = 2;
		gameboard[9, 16] = 2;
		gameboard[9, 19] = 2;
		gameboard[9, 23] = 2;
		gameboard[9, 33] = 2;
		gameboard[10, 8] = 2;
		gameboard[10, 27] = 2;
		gameboard[11, 3] = 2;
		gameboard[11, 6] = 3;
		gameboard[11, 9] = 2;
		gameboard[11, 26] = 2;
		gameboard[11, 29] = 3;
		gameboard[11, 32] = 2;
		// A pair of 3 cells on the outer columns 2 and 33. In this level, most of the 3 cells sit
		// along the left and right edges, down to [22, 2] and [22, 33].
		gameboard[13, 2] = 3;
		gameboard[13, 7] = 2;
		gameboard[13, 28] = 2;
		gameboard[13, 33] = 3;
		gameboard[14, 5] = 2;
		gameboard[14, 30] = 2;
		gameboard[16, 3] = 2;
		gameboard[16, 6] = 2;
		gameboard[16, 29] = 2;
		gameboard[16, 32] = 2;
		gameboard[18, 2] = 3;
		gameboard[18, 4] = 2;
		gameboard[18, 31] = 2;
		gameboard[18, 33] = 3;
		gameboard[19, 7] = 3;
		gameboard[19, 28] = 3;
		gameboard[20, 5] = 2;
		gameboard[20, 30] = 2;
		gameboard[21, 9] = 3;
		gameboard[21, 26] = 3;
		gameboard[22, 2] = 3;
		gameboard[22, 33] = 3;
		gameboard[23, 14] = 2;
		gameboard[23, 21] = 2;
		gameboard[24, 16] = 3;
		gameboard[24, 19] = 3;

		data.gameboard = gameboard;
		this.gamedata.Add(data);
	}
	
	/// <summary>
	/// Builds level 5-2, appended at index 25, with counts 22, 20 and 18 and pegs 26.
	/// </summary>
	void Level5_2()
	{
		GameData data = new GameData();
		data.level = "5-2";
		data.pegs = 26;
		data.easy = 22;
		data.medium = 20;
		data.hard = 18;
		
		int[,] gameboard = new int[arrayHeight,arrayWidth]; 

		gameboard[4, 13] = 2;
		gameboard[4, 14] = 2;
		gameboard[4, 21] = 2;
		gameboard[4, 22] = 2;
		gameboard[5, 12] = 2;
		gameboard[5, 15] = 2;
		gameboard[5, 20] = 2;
		gameboard[5, 23] = 2;
		// Row 6 holds runs at columns 6 to 9 and 26 to 29, mirror images since 6 + 29 = 35.
		gameboard[6, 6] = 2;
		gameboard[6, 7] = 2;
		gameboard[6, 8] = 2;
		gameboard[6, 9] = 2;
		gameboard[6, 15] = 2;
		gameboard[6, 20] = 2;
		gameboard[6, 26] = 2;
		gameboard[6, 27] = 2;
		gameboard[6, 28] = 2;
		gameboard[6, 29] = 2;
		gameboard[7, 4] = 2;
		gameboard[7, 5] = 2;
		gameboard[7, 10] = 2;
		gameboard[7, 15] = 2;
		gameboard[7, 20] = 2;
		gameboard[7, 25] = 2;
		gameboard[7, 30] = 2;
		gameboard[7, 31] = 2;
		gameboard[8, 3] = 2;
		gameboard[8, 11] = 2;
		gameboard[8, 16] = 2;
		gameboard[8, 19] = 2;
		gameboard[8, 24] = 2;
		gameboard[8, 32] = 2;
		gameboard[9, 3] = 2;
		gameboard[9, 12] = 2;
		gameboard[9, 13] = 2;
		gameboard[9, 16] = 2;
		gameboard[9, 19] = 2;
		gameboard[9, 22] = 2;
		gameboard[9, 23] = 2;
		gameboard[9, 32] = 2;
		gameboard[10, 4] = 2;
		gameboard[10, 8] = 3;
		gameboard[10, 14] = 2;
		gameboard[10, 17] = 2;
		gameboard[10, 18] = 2;
		gameboard[10, 21] = 2;
		gameboard[10, 27] = 3;
		gameboard[10, 31] = 2;
		// Column 4 holds cells on rows 10 to 13, mirrored by column 31. Rows 8 and 9 use column 3
		// and its twin 32 instead.
		gameboard[11, 4] = 2;
		gameboard[11, 15] = 2;
		gameboard[11, 20] = 2;
		gameboard[11, 31] = 2;
		gameboard[12, 4] = 2;
		// Columns 17 and 18 hold a two-cell pair on every second row from 10 to 18, straddling the
		// mirror axis.
		gameboard[12, 17] = 2;
		gameboard[12, 18] = 2;
		gameboard[12, 31] = 2;
		gameboard[13, 4] = 2;
		gameboard[13, 10] = 3;
		gameboard[13, 25] = 3;
		gameboard[13, 31] = 2;
		gameboard[14, 5] = 2;
		gameboard[14, 17] = 2;
		gameboard[14, 18] = 2;
		gameboard[14, 30] = 2;
		gameboard[15, 6] = 2;
		gameboard[15, 29] = 2;
		gameboard[16, 7] = 2;
		gameboard[16, 8] = 2;
		gameboard[16, 15] = 3;
		gameboard[16, 17] = 2;
		gameboard[16, 18] = 2;
		gameboard[16, 20] = 3;
		gameboard[16, 27] = 2;
		gameboard[16, 28] = 2;
		gameboard[17, 9] = 2;
		gameboard[17, 13] = 3;
		gameboard[17, 22] = 3;
		gameboard[17, 26] = 2;
		gameboard[18, 10] = 2;
		gameboard[18, 17] = 2;
		gameboard[18, 18] = 2;
		gameboard[18, 25] = 2;
		gameboard[19, 9] = 2;
		gameboard[19, 26] = 2;
		gameboard[20, 8] = 2;
		gameboard[20, 16] = 2;
		gameboard[20, 19] = 2;
		gameboard[20, 27] = 2;
		gameboard[21, 8] = 2;
		gameboard[21, 11] = 3;
		gameboard[21, 15] = 2;
		gameboard[21, 20] = 2;
		gameboard[21, 24] = 3;
		gameboard[21, 27] = 2;
		gameboard[22, 8] = 2;
		gameboard[22, 13] = 2;
		gameboard[22, 14] = 2;
		gameboard[22, 21] = 2;
		gameboard[22, 22] = 2;
		gameboard[22, 27] = 2;
		gameboard[23, 9] = 2;
		gameboard[23, 12] = 2;
		gameboard[23, 23] = 2;
		gameboard[23, 26] = 2;
		gameboard[24, 10] = 2;
		gameboard[24, 11] = 2;
		gameboard[24, 24] = 2;
		gameboard[24, 25] = 2;

		data.gameboard = gameboard;
		this.gamedata.Add(data);
	}

	/// <summary>
	/// Builds level 3-3, appended at index 14, with counts 18, 16 and 14 and pegs 26.
	/// </summary>
	void Level3_3()
	{
		GameData data = new GameData();
		data.level = "3-3";
		data.pegs = 26;
		data.easy = 18;
		data.medium = 16;
		data.hard = 14;
		
		int[,] gameboard = new int[arrayHeight,arrayWidth]; 
		
		gameboard[5, 12] = 2;
		gameboard[5, 16] = 3;
		gameboard[5, 19] = 3;
		gameboard[5, 23] = 2;
		gameboard[6, 10] = 3;
		gameboard[6, 25] = 3;
		gameboard[7, 4] = 2;
		gameboard[7, 18] = 2;
		gameboard[7, 19] = 2;
		gameboard[7, 20] = 2;
		gameboard[7, 31] = 2;
		gameboard[8, 11] = 2;
		gameboard[8, 15] = 2;
		gameboard[8, 16] = 2;
		gameboard[8, 17] = 2;
		gameboard[8, 21] = 2;
		gameboard[9, 2] = 2;
		gameboard[9, 4] = 2;
		gameboard[9, 6] = 2;
		gameboard[9, 12] = 2;
		gameboard[9, 14] = 2;
		gameboard[9, 17] = 2;
		gameboard[9, 21] = 2;
		gameboard[9, 29] = 2;
		gameboard[9, 31] = 2;
		gameboard[9, 33] = 2;
		gameboard[10, 9] = 2;
		gameboard[10, 10] = 2;
		gameboard[10, 12] = 2;
		gameboard[10, 14] = 2;
		gameboard[10, 16] = 2;
		gameboard[10, 21] = 2;
		gameboard[10, 25] = 2;
		gameboard[11, 4] = 2;
		gameboard[11, 11] = 2;
		gameboard[11, 13] = 2;
		gameboard[11, 15] = 2;
		gameboard[11, 16] = 2;
		gameboard[11, 19] = 2;
		gameboard[11, 20] = 2;
		gameboard[11, 31] = 2;
		// The middle rows are densely filled; row 16, for instance, holds an unbroken run from
		// column 15 to 20.
		gameboard[12, 12] = 2;
		gameboard[12, 13] = 2;
		gameboard[12, 14] = 2;
		gameboard[12, 16] = 2;
		gameboard[12, 17] = 2;
		gameboard[12, 18] = 2;
		gameboard[12, 21] = 2;
		gameboard[13, 1] = 2;
		gameboard[13, 5] = 3;
		gameboard[13, 11] = 2;
		gameboard[13, 12] = 2;
		gameboard[13, 13] = 2;
		gameboard[13, 14] = 2;
		gameboard[13, 16] = 2;
		gameboard[13, 18] = 2;
		gameboard[13, 20] = 2;
		gameboard[13, 22] = 2;
		gameboard[13, 30] = 3;
		gameboard[13, 34] = 2;
		gameboard[14, 12] = 2;
		gameboard[14, 13] = 2;
		gameboard[14, 14] = 2;
		gameboard[14, 16] = 2;
		gameboard[14, 18] = 2;
		gameboard[14, 20] = 2;
		gameboard[14, 23] = 2;
		gameboard[14, 24] = 2;
		gameboard[14, 25] = 2;
		gameboard[15, 3] = 2;
		gameboard[15, 14] = 2;
		gameboard[15, 16] = 2;
		gameboard[15, 18] = 2;
		gameboard[15, 20] = 2;
		gameboard[15, 21] = 2;
		gameboard[15, 22] = 2;
		gameboard[15, 32] = 2;
		gameboard[16, 8] = 2;
		gameboard[16, 15] = 2;
		gameboard[16, 16] = 2;
		gameboard[16, 17] = 2;
		gameboard[16, 18] = 2;
		gameboard[16, 19] = 2;
		gameboard[16, 20] = 2;
		gameboard[16, 27] = 2;
		gameboard[17, 15] = 2;
		gameboard[17, 18] = 2;
		gameboard[17, 21] = 2;
		gameboard[18, 11] = 3;
		gameboard[18, 16] = 2;
		gameboard[18, 19] = 2;
		gameboard[18, 24] = 3;
		// PEG_DUNNO (4) at [21, 10] and [21, 25], a pair summing to 35, with 3 cells at columns 15
		// and 20 between them.
		gameboard[21, 10] = 4;
		gameboard[21, 15] = 3;
		gameboard[21, 20] = 3;
		gameboard[21, 25] = 4;
		gameboard[23, 7] = 3;
		gameboard[23, 28] = 3;
		gameboard[24, 10] = 3;
		gameboard[24, 25] = 3;

		data.gameboard = gameboard;
		this.gamedata.Add(data);
	}
	
	/// <summary>
	/// Builds level 4-3, appended at index 20, with counts 18, 16 and 14 and pegs 22.
	/// </summary>
	void Level4_3()
	{
		GameData data = new GameData();
		data.level = "4-3";
		data.pegs = 22;
		data.easy = 18;
		data.medium = 16;
		data.hard = 14;
		
		int[,] gameboard = new int[arrayHeight,arrayWidth]; 

		// Mirrored about 35 - c; for example, [4, 11] pairs with [4, 24].
		gameboard[4, 11] = 2;
		gameboard[4, 24] = 2;
		gameboard[5, 6] = 2;
		gameboard[5, 9] = 2;
		gameboard[5, 14] = 2;
		gameboard[5, 21] = 2;
		gameboard[5, 26] = 2;
		gameboard[5, 29] = 2;
		gameboard[6, 11] = 3;
		gameboard[6, 16] = 2;
		gameboard[6, 19] = 2;
		gameboard[6, 24] = 3;
		gameboard[7, 3] = 2;
		gameboard[7, 5] = 2;
		gameboard[7, 8] = 2;
		gameboard[7, 13] = 2;
		gameboard[7, 22] = 2;
		gameboard[7, 27] = 2;
		gameboard[7, 30] = 2;
		gameboard[7, 32] = 2;
		gameboard[8, 10] = 2;
		gameboard[8, 15] = 2;
		gameboard[8, 20] = 2;
		gameboard[8, 25] = 2;
		gameboard[9, 2] = 2;
		gameboard[9, 4] = 2;
		gameboard[9, 7] = 2;
		gameboard[9, 12] = 2;
		gameboard[9, 17] = 2;
		gameboard[9, 18] = 2;
		gameboard[9, 23] = 2;
		gameboard[9, 28] = 2;
		gameboard[9, 31] = 2;
		gameboard[9, 33] = 2;
		gameboard[10, 9] = 2;
		gameboard[10, 14] = 2;
		gameboard[10, 21] = 2;
		gameboard[10, 26] = 2;
		gameboard[11, 1] = 2;
		gameboard[11, 3] = 2;
		gameboard[11, 6] = 2;
		gameboard[11, 11] = 2;
		gameboard[11, 24] = 2;
		gameboard[11, 29] = 2;
		gameboard[11, 32] = 2;
		gameboard[11, 34] = 2;
		gameboard[12, 8] = 2;
		gameboard[12, 27] = 2;
		gameboard[13, 2] = 2;
		gameboard[13, 5] = 2;
		gameboard[13, 30] = 2;
		gameboard[13, 33] = 2;
		gameboard[14, 7] = 2;
		gameboard[14, 28] = 2;
		gameboard[15, 3] = 2;
		gameboard[15, 5] = 2;
		gameboard[15, 30] = 2;
		gameboard[15, 32] = 2;
		// Columns 1 and 34, the outermost columns any level uses, hold 3 cells here on row 16 and
		// again on row 23.
		gameboard[16, 1] = 3;
		gameboard[16, 34] = 3;
		gameboard[17, 3] = 2;
		gameboard[17, 5] = 2;
		gameboard[17, 8] = 3;
		gameboard[17, 27] = 3;
		gameboard[17, 30] = 2;
		gameboard[17, 32] = 2;
		gameboard[19, 1] = 2;
		gameboard[19, 4] = 2;
		gameboard[19, 7] = 2;
		gameboard[19, 28] = 2;
		gameboard[19, 31] = 2;
		gameboard[19, 34] = 2;
		gameboard[21, 3] = 2;
		gameboard[21, 8] = 3;
		gameboard[21, 11] = 2;
		gameboard[21, 24] = 2;
		gameboard[21, 27] = 3;
		gameboard[21, 32] = 2;
		gameboard[23, 1] = 3;
		gameboard[23, 14] = 3;
		gameboard[23, 21] = 3;
		gameboard[23, 34] = 3;
		gameboard[25, 16] = 2;
		gameboard[25, 19] = 2;

		data.gameboard = gameboard;
		this.gamedata.Add(data);
	}
	
	/// <summary>
	/// Builds level 5-3, appended at index 26, with counts 18, 16 and 14 and pegs 28.
	/// </summary>
	void Level5_3()
	{
		GameData data = new GameData();
		data.level = "5-3";
		data.pegs = 28;
		data.easy = 18;
		data.medium = 16;
		data.hard = 14;
		
		int[,] gameboard = new int[arrayHeight,arrayWidth]; 
		
		// This layout mirrors about column 17 itself, pairing c with 34 - c rather than 35 - c.
		// Row 5 is 16, 17 and 18, and [7, 3] and [7, 31] are a pair of 3 cells.
		gameboard[5, 16] = 2;
		gameboard[5, 17] = 2;
		gameboard[5, 18] = 2;
		gameboard[6, 12] = 2;
		gameboard[6, 13] = 2;
		gameboard[6, 15] = 2;
		gameboard[6, 19] = 2;
		gameboard[6, 21] = 2;
		gameboard[6, 22] = 2;
		gameboard[7, 3] = 3;
		gameboard[7, 11] = 2;
		gameboard[7, 14] = 2;
		gameboard[7, 20] = 2;
		gameboard[7, 23] = 2;
		gameboard[7, 31] = 3;
		gameboard[8, 15] = 2;
		gameboard[8, 19] = 2;
		gameboard[9, 4] = 2;
		gameboard[9, 9] = 2;
		gameboard[9, 11] = 2;
		gameboard[9, 17] = 2;
		gameboard[9, 23] = 2;
		gameboard[9, 25] = 2;
		gameboard[9, 30] = 2;
		gameboard[10, 8] = 2;
		gameboard[10, 12] = 2;
		gameboard[10, 14] = 2;
		gameboard[10, 20] = 2;
		gameboard[10, 22] = 2;
		gameboard[10, 26] = 2;
		gameboard[11, 8] = 2;
		gameboard[11, 26] = 2;
		gameboard[12, 2] = 3;
		gameboard[12, 9] = 2;
		gameboard[12, 25] = 2;
		gameboard[12, 32] = 3;
		gameboard[13, 11] = 2;
		gameboard[13, 13] = 2;
		// Code 5 is PEG_SPECIAL, written only here among all thirty levels. It sits on the axis
		// column 17, so it has no mirror twin.
		gameboard[13, 17] = 5;
		gameboard[13, 21] = 2;
		gameboard[13, 23] = 2;
		gameboard[14, 9] = 2;
		gameboard[14, 25] = 2;
		gameboard[15, 8] = 2;
		gameboard[15, 26] = 2;
		gameboard[16, 8] = 2;
		gameboard[16, 12] = 2;
		gameboard[16, 14] = 2;
		gameboard[16, 20] = 2;
		gameboard[16, 22] = 2;
		gameboard[16, 26] = 2;
		gameboard[17, 9] = 2;
		gameboard[17, 11] = 2;
		gameboard[17, 17] = 2;
		gameboard[17, 23] = 2;
		gameboard[17, 25] = 2;
		gameboard[18, 15] = 2;
		gameboard[18, 19] = 2;
		gameboard[19, 11] = 2;
		gameboard[19, 14] = 2;
		gameboard[19, 20] = 2;
		gameboard[19, 23] = 2;
		gameboard[20, 8] = 2;
		gameboard[20, 12] = 2;
		gameboard[20, 13] = 2;
		gameboard[20, 15] = 2;
		gameboard[20, 19] = 2;
		gameboard[20, 21] = 2;
		gameboard[20, 22] = 2;
		gameboard[20, 26] = 2;
		gameboard[21, 5] = 3;
		gameboard[21, 8] = 2;
		gameboard[21, 9] = 2;
		gameboard[21, 16] = 2;
		gameboard[21, 17] = 2;
		gameboard[21, 18] = 2;
		gameboard[21, 25] = 2;
		gameboard[21, 26] = 2;
		gameboard[21, 29] = 3;
		gameboard[22, 8] = 2;
		gameboard[22, 10] = 2;
		gameboard[22, 11] = 2;
		gameboard[22, 12] = 2;
		gameboard[22, 22] = 2;
		gameboard[22, 23] = 2;
		gameboard[22, 24] = 2;
		gameboard[22, 26] = 2;
		gameboard[23, 9] = 2;
		gameboard[23, 13] = 2;
		gameboard[23, 14] = 2;
		gameboard[23, 17] = 2;
		gameboard[23, 20] = 2;
		gameboard[23, 21] = 2;
		gameboard[23, 25] = 2;
		gameboard[24, 10] = 2;
		gameboard[24, 15] = 2;
		gameboard[24, 19] = 2;
		gameboard[24, 24] = 2;
		gameboard[25, 11] = 2;
		gameboard[25, 12] = 2;
		gameboard[25, 13] = 2;
		gameboard[25, 14] = 2;
		gameboard[25, 17] = 2;
		gameboard[25, 20] = 2;
		gameboard[25, 21] = 2;
		gameboard[25, 22] = 2;
		gameboard[25, 23] = 2;

		data.gameboard = gameboard;
		this.gamedata.Add(data);
	}

	/// <summary>
	/// Builds level 3-4, appended at index 15, with counts 18, 16 and 14 and pegs 22.
	/// </summary>
	void Level3_4()
	{
		GameData data = new GameData();
		data.level = "3-4";
		data.pegs = 22;
		data.easy = 18;
		data.medium = 16;
		data.hard = 14;
		
		int[,] gameboard = new int[arrayHeight, arrayWidth]; 
		
		// Mirrored about 35 - c; for example, [4, 14] pairs with [4, 21].
		gameboard[4, 14] = 2;
		gameboard[4, 21] = 2;
		gameboard[5, 10] = 2;
		gameboard[5, 17] = 2;
		gameboard[5, 18] = 2;
		gameboard[5, 25] = 2;
		gameboard[6, 16] = 2;
		gameboard[6, 19] = 2;
		gameboard[7, 5] = 2;
		gameboard[7, 12] = 3;
		gameboard[7, 15] = 2;
		gameboard[7, 20] = 2;
		gameboard[7, 23] = 3;
		gameboard[7, 30] = 2;
		gameboard[8, 8] = 3;
		gameboard[8, 15] = 2;
		gameboard[8, 20] = 2;
		gameboard[8, 27] = 3;
		gameboard[9, 1] = 2;
		gameboard[9, 15] = 2;
		gameboard[9, 17] = 2;
		gameboard[9, 18] = 2;
		gameboard[9, 20] = 2;
		gameboard[9, 34] = 2;
		gameboard[10, 12] = 2;
		gameboard[10, 13] = 2;
		gameboard[10, 15] = 2;
		gameboard[10, 16] = 2;
		gameboard[10, 19] = 2;
		gameboard[10, 20] = 2;
		gameboard[10, 22] = 2;
		gameboard[10, 23] = 2;
		gameboard[11, 4] = 3;
		gameboard[11, 10] = 2;
		gameboard[11, 11] = 2;
		gameboard[11, 14] = 2;
		gameboard[11, 21] = 2;
		gameboard[11, 24] = 2;
		gameboard[11, 25] = 2;
		gameboard[11, 31] = 3;
		gameboard[12, 9] = 2;
		gameboard[12, 15] = 2;
		gameboard[12, 20] = 2;
		gameboard[12, 26] = 2;
		gameboard[13, 1] = 2;
		gameboard[13, 8] = 2;
		gameboard[13, 13] = 2;
		gameboard[13, 17] = 2;
		gameboard[13, 18] = 2;
		gameboard[13, 22] = 2;
		gameboard[13, 27] = 2;
		gameboard[13, 34] = 2;
		gameboard[14, 8] = 2;
		gameboard[14, 11] = 2;
		gameboard[14, 24] = 2;
		gameboard[14, 27] = 2;
		gameboard[15, 9] = 2;
		gameboard[15, 10] = 2;
		gameboard[15, 12] = 2;
		gameboard[15, 16] = 2;
		gameboard[15, 19] = 2;
		gameboard[15, 23] = 2;
		gameboard[15, 25] = 2;
		gameboard[15, 26] = 2;
		gameboard[16, 6] = 2;
		gameboard[16, 13] = 2;
		gameboard[16, 22] = 2;
		gameboard[16, 29] = 2;
		gameboard[17, 10] = 3;
		gameboard[17, 13] = 2;
		gameboard[17, 15] = 2;
		gameboard[17, 17] = 2;
		gameboard[17, 18] = 2;
		gameboard[17, 20] = 2;
		gameboard[17, 22] = 2;
		gameboard[17, 25] = 3;
		gameboard[18, 12] = 2;
		gameboard[18, 14] = 2;
		gameboard[18, 21] = 2;
		gameboard[18, 23] = 2;
		gameboard[19, 12] = 2;
		gameboard[19, 15] = 2;
		gameboard[19, 16] = 2;
		gameboard[19, 19] = 2;
		gameboard[19, 20] = 2;
		gameboard[19, 23] = 2;
		gameboard[20, 13] = 2;
		gameboard[20, 17] = 2;
		gameboard[20, 18] = 2;
		gameboard[20, 22] = 2;
		// The level closes with two pairs of 3 cells, [21, 10] with [21, 25] and [23, 8] with [23,
		// 27].
		gameboard[21, 10] = 3;
		gameboard[21, 25] = 3;
		gameboard[23, 8] = 3;
		gameboard[23, 27] = 3;
		
		data.gameboard = gameboard;
		this.gamedata.Add(data);
	}

	/// <summary>
	/// Builds level 4-4, appended at index 21. Pegs and easy are both 20, with medium 18 and hard
	/// 16.
	/// </summary>
	void Level4_4()
	{
		GameData data = new GameData();
		data.level = "4-4";
		data.pegs = 20;
		data.easy = 20;
		data.medium = 18;
		data.hard = 16;
		
		int[,] gameboard = new int[arrayHeight,arrayWidth]; 

		gameboard[4, 11] = 2;
		gameboard[4, 14] = 2;
		gameboard[4, 21] = 2;
		gameboard[4, 24] = 2;
		gameboard[5, 6] = 2;
		gameboard[5, 9] = 2;
		gameboard[5, 15] = 2;
		gameboard[5, 20] = 2;
		gameboard[5, 26] = 2;
		gameboard[5, 29] = 2;
		gameboard[6, 13] = 2;
		gameboard[6, 22] = 2;
		gameboard[7, 3] = 2;
		gameboard[7, 6] = 2;
		gameboard[7, 8] = 2;
		gameboard[7, 11] = 2;
		gameboard[7, 16] = 2;
		gameboard[7, 19] = 2;
		gameboard[7, 24] = 2;
		gameboard[7, 27] = 2;
		gameboard[7, 29] = 2;
		gameboard[7, 32] = 2;
		gameboard[8, 14] = 2;
		gameboard[8, 21] = 2;
		gameboard[9, 2] = 2;
		gameboard[9, 4] = 2;
		gameboard[9, 7] = 2;
		gameboard[9, 11] = 2;
		gameboard[9, 17] = 2;
		gameboard[9, 18] = 2;
		gameboard[9, 24] = 2;
		gameboard[9, 28] = 2;
		gameboard[9, 31] = 2;
		gameboard[9, 33] = 2;
		gameboard[10, 12] = 2;
		gameboard[10, 14] = 2;
		gameboard[10, 21] = 2;
		gameboard[10, 23] = 2;
		gameboard[11, 1] = 2;
		gameboard[11, 4] = 2;
		gameboard[11, 6] = 2;
		gameboard[11, 9] = 2;
		gameboard[11, 26] = 2;
		gameboard[11, 29] = 2;
		gameboard[11, 31] = 2;
		gameboard[11, 34] = 2;
		// Rows 13 to 19 use only columns 1 to 8 and 27 to 34, leaving the middle of the board
		// empty on those rows.
		gameboard[13, 1] = 2;
		gameboard[13, 5] = 2;
		gameboard[13, 30] = 2;
		gameboard[13, 34] = 2;
		gameboard[15, 2] = 2;
		gameboard[15, 6] = 2;
		gameboard[15, 29] = 2;
		gameboard[15, 33] = 2;
		gameboard[17, 1] = 2;
		gameboard[17, 3] = 2;
		gameboard[17, 5] = 2;
		gameboard[17, 8] = 3;
		gameboard[17, 27] = 3;
		gameboard[17, 30] = 2;
		gameboard[17, 32] = 2;
		gameboard[17, 34] = 2;
		gameboard[19, 1] = 2;
		gameboard[19, 4] = 2;
		gameboard[19, 31] = 2;
		gameboard[19, 34] = 2;
		gameboard[20, 6] = 2;
		gameboard[20, 29] = 2;
		gameboard[21, 3] = 2;
		// A PEG_DUNNO pair at columns 11 and 24, which sum to 35.
		gameboard[21, 11] = 4;
		gameboard[21, 24] = 4;
		gameboard[21, 32] = 2;
		gameboard[22, 8] = 3;
		gameboard[22, 27] = 3;
		gameboard[23, 1] = 3;
		gameboard[23, 34] = 3;
		gameboard[24, 13] = 3;
		gameboard[24, 22] = 3;
		gameboard[25, 16] = 3;
		gameboard[25, 19] = 3;
		
		data.gameboard = gameboard;
		this.gamedata.Add(data);
	}
	
	/// <summary>
	/// Builds level 5-4, appended at index 27, with counts 24, 22 and 20 and pegs 34.
	/// </summary>
	void Level5_4()
	{
		GameData data = new GameData();
		data.level = "5-4";
		data.pegs = 34;
		data.easy = 24;
		data.medium = 22;
		data.hard = 20;
		
		int[,] gameboard = new int[arrayHeight,arrayWidth]; 

		// Every cell in this layout is 2, making it the only level here with no 3 cells.
		gameboard[4, 13] = 2;
		gameboard[4, 17] = 2;
		gameboard[4, 18] = 2;
		gameboard[4, 22] = 2;
		gameboard[5, 16] = 2;
		gameboard[5, 19] = 2;
		gameboard[6, 10] = 2;
		gameboard[6, 15] = 2;
		gameboard[6, 20] = 2;
		gameboard[6, 25] = 2;
		gameboard[7, 6] = 2;
		gameboard[7, 9] = 2;
		gameboard[7, 11] = 2;
		gameboard[7, 15] = 2;
		gameboard[7, 20] = 2;
		gameboard[7, 24] = 2;
		gameboard[7, 26] = 2;
		gameboard[7, 29] = 2;
		gameboard[8, 5] = 2;
		gameboard[8, 7] = 2;
		gameboard[8, 10] = 2;
		gameboard[8, 14] = 2;
		gameboard[8, 21] = 2;
		gameboard[8, 25] = 2;
		gameboard[8, 28] = 2;
		gameboard[8, 30] = 2;
		gameboard[9, 1] = 2;
		gameboard[9, 6] = 2;
		gameboard[9, 14] = 2;
		gameboard[9, 17] = 2;
		gameboard[9, 18] = 2;
		gameboard[9, 21] = 2;
		gameboard[9, 29] = 2;
		gameboard[9, 34] = 2;
		gameboard[10, 14] = 2;
		gameboard[10, 16] = 2;
		gameboard[10, 19] = 2;
		gameboard[10, 21] = 2;
		gameboard[11, 9] = 2;
		gameboard[11, 14] = 2;
		gameboard[11, 16] = 2;
		gameboard[11, 19] = 2;
		gameboard[11, 21] = 2;
		gameboard[11, 26] = 2;
		gameboard[12, 3] = 2;
		gameboard[12, 14] = 2;
		gameboard[12, 17] = 2;
		gameboard[12, 18] = 2;
		gameboard[12, 21] = 2;
		gameboard[12, 32] = 2;
		gameboard[13, 6] = 2;
		gameboard[13, 14] = 2;
		gameboard[13, 21] = 2;
		gameboard[13, 29] = 2;
		gameboard[14, 5] = 2;
		gameboard[14, 7] = 2;
		gameboard[14, 15] = 2;
		gameboard[14, 20] = 2;
		gameboard[14, 28] = 2;
		gameboard[14, 30] = 2;
		gameboard[15, 6] = 2;
		gameboard[15, 11] = 2;
		gameboard[15, 15] = 2;
		gameboard[15, 20] = 2;
		gameboard[15, 24] = 2;
		gameboard[15, 29] = 2;
		gameboard[16, 15] = 2;
		gameboard[16, 20] = 2;
		gameboard[17, 14] = 2;
		gameboard[17, 21] = 2;
		gameboard[18, 8] = 2;
		gameboard[18, 13] = 2;
		gameboard[18, 22] = 2;
		gameboard[18, 27] = 2;
		gameboard[19, 12] = 2;
		gameboard[19, 16] = 2;
		gameboard[19, 19] = 2;
		gameboard[19, 23] = 2;
		gameboard[20, 6] = 2;
		gameboard[20, 7] = 2;
		gameboard[20, 11] = 2;
		gameboard[20, 15] = 2;
		gameboard[20, 17] = 2;
		gameboard[20, 18] = 2;
		gameboard[20, 20] = 2;
		gameboard[20, 24] = 2;
		gameboard[20, 28] = 2;
		gameboard[20, 29] = 2;
		// Row 21 holds fourteen cells spread from column 5 to 30, more than any other row in this
		// level.
		gameboard[21, 5] = 2;
		gameboard[21, 8] = 2;
		gameboard[21, 11] = 2;
		gameboard[21, 12] = 2;
		gameboard[21, 13] = 2;
		gameboard[21, 14] = 2;
		gameboard[21, 16] = 2;
		gameboard[21, 19] = 2;
		gameboard[21, 21] = 2;
		gameboard[21, 22] = 2;
		gameboard[21, 23] = 2;
		gameboard[21, 24] = 2;
		gameboard[21, 27] = 2;
		gameboard[21, 30] = 2;
		gameboard[22, 6] = 2;
		gameboard[22, 9] = 2;
		gameboard[22, 13] = 2;
		gameboard[22, 22] = 2;
		gameboard[22, 26] = 2;
		gameboard[22, 29] = 2;
		gameboard[23, 9] = 2;
		gameboard[23, 12] = 2;
		gameboard[23, 15] = 2;
		gameboard[23, 17] = 2;
		gameboard[23, 18] = 2;
		gameboard[23, 20] = 2;
		gameboard[23, 23] = 2;
		gameboard[23, 26] = 2;
		gameboard[24, 10] = 2;
		gameboard[24, 11] = 2;
		gameboard[24, 13] = 2;
		gameboard[24, 14] = 2;
		gameboard[24, 16] = 2;
		gameboard[24, 19] = 2;
		gameboard[24, 21] = 2;
		gameboard[24, 22] = 2;
		gameboard[24, 24] = 2;
		gameboard[24, 25] = 2;
		gameboard[25, 12] = 2;
		gameboard[25, 15] = 2;
		gameboard[25, 17] = 2;
		gameboard[25, 18] = 2;
		gameboard[25, 20] = 2;
		gameboard[25, 23] = 2;
		
		data.gameboard = gameboard;
		this.gamedata.Add(data);
	}

	/// <summary>
	/// Builds level 3-5, appended at index 16, with pegs 38 and counts 24, 22 and 20.
	/// </summary>
	void Level3_5()
	{
		GameData data = new GameData();
		data.level = "3-5";
		data.pegs = 38;
		data.easy = 24;
		data.medium = 22;
		data.hard = 20;
		
		int[,] gameboard = new int[arrayHeight, arrayWidth]; 
		
		// Not a mirror image: row 5 sets 3 cells at 11 and 25, which sum to 36, around a single
		// peg at column 18.
		gameboard[5, 11] = 3;
		gameboard[5, 18] = 2;
		gameboard[5, 25] = 3;
		gameboard[6, 6] = 2;
		gameboard[6, 14] = 2;
		gameboard[6, 17] = 2;
		gameboard[6, 19] = 2;
		gameboard[6, 29] = 2;
		gameboard[7, 7] = 2;
		gameboard[7, 13] = 2;
		gameboard[7, 14] = 2;
		gameboard[7, 18] = 2;
		gameboard[7, 23] = 2;
		gameboard[7, 28] = 2;
		gameboard[8, 2] = 2;
		gameboard[8, 3] = 2;
		gameboard[8, 6] = 2;
		gameboard[8, 12] = 2;
		gameboard[8, 13] = 2;
		gameboard[8, 22] = 2;
		gameboard[8, 24] = 2;
		gameboard[8, 29] = 2;
		gameboard[8, 32] = 2;
		gameboard[8, 33] = 2;
		gameboard[9, 1] = 2;
		gameboard[9, 4] = 2;
		gameboard[9, 5] = 2;
		gameboard[9, 9] = 3;
		gameboard[9, 12] = 2;
		gameboard[9, 13] = 2;
		gameboard[9, 15] = 2;
		gameboard[9, 20] = 2;
		gameboard[9, 23] = 2;
		gameboard[9, 27] = 3;
		gameboard[9, 30] = 2;
		gameboard[9, 31] = 2;
		gameboard[9, 34] = 2;
		gameboard[10, 1] = 2;
		gameboard[10, 12] = 2;
		gameboard[10, 15] = 2;
		gameboard[10, 19] = 2;
		gameboard[10, 20] = 2;
		gameboard[10, 34] = 2;
		gameboard[11, 1] = 2;
		gameboard[11, 7] = 3;
		gameboard[11, 12] = 2;
		gameboard[11, 13] = 2;
		gameboard[11, 14] = 2;
		gameboard[11, 15] = 2;
		gameboard[11, 29] = 3;
		gameboard[11, 34] = 2;
		gameboard[12, 2] = 2;
		gameboard[12, 3] = 2;
		gameboard[12, 13] = 2;
		gameboard[12, 14] = 2;
		gameboard[12, 16] = 2;
		gameboard[12, 17] = 2;
		gameboard[12, 18] = 2;
		gameboard[12, 19] = 2;
		gameboard[12, 24] = 2;
		gameboard[12, 25] = 2;
		gameboard[12, 32] = 2;
		gameboard[12, 33] = 2;
		gameboard[13, 4] = 2;
		gameboard[13, 15] = 2;
		gameboard[13, 20] = 2;
		gameboard[13, 21] = 2;
		gameboard[13, 23] = 2;
		gameboard[13, 24] = 2;
		gameboard[13, 25] = 2;
		gameboard[13, 26] = 2;
		gameboard[13, 31] = 2;
		gameboard[14, 5] = 2;
		gameboard[14, 15] = 2;
		gameboard[14, 17] = 2;
		gameboard[14, 22] = 2;
		gameboard[14, 23] = 2;
		gameboard[14, 24] = 2;
		gameboard[14, 25] = 2;
		gameboard[14, 26] = 2;
		gameboard[14, 30] = 2;
		gameboard[15, 2] = 3;
		gameboard[15, 6] = 2;
		gameboard[15, 15] = 2;
		gameboard[15, 20] = 2;
		gameboard[15, 22] = 2;
		gameboard[15, 24] = 2;
		gameboard[15, 25] = 2;
		gameboard[15, 26] = 2;
		gameboard[15, 29] = 2;
		gameboard[15, 33] = 3;
		gameboard[16, 5] = 2;
		gameboard[16, 13] = 2;
		gameboard[16, 14] = 2;
		gameboard[16, 15] = 2;
		gameboard[16, 22] = 2;
		gameboard[16, 25] = 2;
		gameboard[16, 30] = 2;
		// Row 17 runs nine cells from column 15 to 23, between 3 cells at columns 8 and 28.
		gameboard[17, 8] = 3;
		gameboard[17, 12] = 2;
		gameboard[17, 13] = 2;
		gameboard[17, 15] = 2;
		gameboard[17, 16] = 2;
		gameboard[17, 17] = 2;
		gameboard[17, 18] = 2;
		gameboard[17, 19] = 2;
		gameboard[17, 20] = 2;
		gameboard[17, 21] = 2;
		gameboard[17, 22] = 2;
		gameboard[17, 23] = 2;
		gameboard[17, 28] = 3;
		gameboard[18, 12] = 2;
		gameboard[18, 14] = 2;
		gameboard[18, 15] = 2;
		gameboard[18, 20] = 2;
		gameboard[18, 21] = 2;
		gameboard[18, 23] = 2;
		gameboard[19, 12] = 2;
		gameboard[19, 15] = 2;
		gameboard[19, 16] = 2;
		gameboard[19, 19] = 2;
		gameboard[19, 20] = 2;
		gameboard[19, 23] = 2;
		gameboard[20, 8] = 2;
		gameboard[20, 12] = 2;
		gameboard[20, 23] = 2;
		gameboard[20, 27] = 2;
		gameboard[21, 7] = 2;
		gameboard[21, 9] = 2;
		gameboard[21, 15] = 2;
		gameboard[21, 17] = 2;
		gameboard[21, 18] = 2;
		gameboard[21, 20] = 2;
		gameboard[21, 26] = 2;
		gameboard[21, 28] = 2;
		gameboard[22, 9] = 2;
		gameboard[22, 13] = 2;
		gameboard[22, 22] = 2;
		gameboard[22, 26] = 2;
		gameboard[23, 6] = 2;
		gameboard[23, 8] = 2;
		gameboard[23, 11] = 2;
		gameboard[23, 24] = 2;
		gameboard[23, 27] = 2;
		gameboard[23, 29] = 2;
		gameboard[24, 7] = 2;
		gameboard[24, 28] = 2;
		
		data.gameboard = gameboard;
		this.gamedata.Add(data);
	}

	/// <summary>
	/// Builds level 4-5, appended at index 22, with counts 20, 18 and 16 and pegs 22.
	/// </summary>
	void Level4_5()
	{
		GameData data = new GameData();
		data.level = "4-5";
		data.pegs = 22;
		data.easy = 20;
		data.medium = 18;
		data.hard = 16;
		
		int[,] gameboard = new int[arrayHeight, arrayWidth]; 

		gameboard[4, 12] = 2;
		gameboard[4, 14] = 2;
		gameboard[4, 21] = 2;
		gameboard[4, 23] = 2;
		gameboard[5, 6] = 2;
		gameboard[5, 9] = 2;
		gameboard[5, 15] = 2;
		gameboard[5, 20] = 2;
		gameboard[5, 26] = 2;
		gameboard[5, 29] = 2;
		gameboard[6, 12] = 2;
		gameboard[6, 16] = 2;
		gameboard[6, 19] = 2;
		gameboard[6, 23] = 2;
		gameboard[7, 3] = 3;
		gameboard[7, 6] = 2;
		gameboard[7, 8] = 2;
		gameboard[7, 14] = 2;
		gameboard[7, 21] = 2;
		gameboard[7, 27] = 2;
		gameboard[7, 29] = 2;
		gameboard[7, 32] = 3;
		gameboard[8, 10] = 2;
		gameboard[8, 16] = 2;
		gameboard[8, 19] = 2;
		gameboard[8, 25] = 2;
		gameboard[9, 2] = 3;
		gameboard[9, 4] = 2;
		gameboard[9, 8] = 2;
		gameboard[9, 11] = 2;
		gameboard[9, 15] = 2;
		gameboard[9, 20] = 2;
		gameboard[9, 24] = 2;
		gameboard[9, 27] = 2;
		gameboard[9, 31] = 2;
		gameboard[9, 33] = 3;
		gameboard[10, 12] = 2;
		gameboard[10, 14] = 2;
		gameboard[10, 21] = 2;
		gameboard[10, 23] = 2;
		gameboard[11, 4] = 2;
		gameboard[11, 6] = 2;
		gameboard[11, 9] = 2;
		gameboard[11, 26] = 2;
		gameboard[11, 29] = 2;
		gameboard[11, 31] = 2;
		gameboard[12, 2] = 2;
		gameboard[12, 33] = 2;
		// Rows 12 to 21 hold cells only in columns 1 to 9 and 26 to 34, two side bands mirrored
		// about 35 - c.
		gameboard[13, 1] = 2;
		gameboard[13, 5] = 2;
		gameboard[13, 30] = 2;
		gameboard[13, 34] = 2;
		gameboard[14, 2] = 2;
		gameboard[14, 6] = 2;
		gameboard[14, 29] = 2;
		gameboard[14, 33] = 2;
		gameboard[15, 3] = 2;
		gameboard[15, 32] = 2;
		gameboard[16, 2] = 2;
		gameboard[16, 4] = 2;
		gameboard[16, 31] = 2;
		gameboard[16, 33] = 2;
		gameboard[17, 1] = 2;
		gameboard[17, 5] = 2;
		gameboard[17, 30] = 2;
		gameboard[17, 34] = 2;
		gameboard[18, 4] = 2;
		gameboard[18, 31] = 2;
		gameboard[19, 1] = 2;
		gameboard[19, 7] = 2;
		gameboard[19, 28] = 2;
		gameboard[19, 34] = 2;
		gameboard[20, 2] = 2;
		gameboard[20, 6] = 2;
		gameboard[20, 9] = 2;
		gameboard[20, 26] = 2;
		gameboard[20, 29] = 2;
		gameboard[20, 33] = 2;
		gameboard[21, 3] = 2;
		gameboard[21, 5] = 2;
		gameboard[21, 30] = 2;
		gameboard[21, 32] = 2;
		gameboard[22, 4] = 2;
		gameboard[22, 8] = 3;
		gameboard[22, 27] = 3;
		gameboard[22, 31] = 2;
		gameboard[23, 1] = 3;
		gameboard[23, 34] = 3;
		gameboard[24, 13] = 2;
		gameboard[24, 22] = 2;
		// A final pair of 3 cells at [25, 16] and [25, 19], centred on the axis.
		gameboard[25, 16] = 3;
		gameboard[25, 19] = 3;
		
		data.gameboard = gameboard;
		this.gamedata.Add(data);
	}

	/// <summary>
	/// Builds level 5-5, appended at index 28, with counts 20, 18 and 16 and pegs 34.
	/// </summary>
	void Level5_5()
	{
		GameData data = new GameData();
		data.level = "5-5";
		data.pegs = 34;
		data.easy = 20;
		data.medium = 18;
		data.hard = 16;
		
		int[,] gameboard = new int[arrayHeight, arrayWidth]; 

		gameboard[4, 12] = 2;
		gameboard[4, 23] = 2;
		gameboard[5, 9] = 3;
		gameboard[5, 15] = 2;
		gameboard[5, 20] = 2;
		gameboard[5, 26] = 3;
		gameboard[6, 15] = 2;
		gameboard[6, 20] = 2;
		gameboard[7, 6] = 2;
		gameboard[7, 10] = 2;
		gameboard[7, 14] = 2;
		gameboard[7, 21] = 2;
		gameboard[7, 25] = 2;
		gameboard[7, 29] = 2;
		gameboard[8, 2] = 3;
		gameboard[8, 10] = 2;
		gameboard[8, 14] = 2;
		gameboard[8, 16] = 2;
		// Row 8 runs from column 16 to 19 across the axis, flanked by 3 cells at columns 2 and 33.
		gameboard[8, 17] = 2;
		gameboard[8, 18] = 2;
		gameboard[8, 19] = 2;
		gameboard[8, 21] = 2;
		gameboard[8, 25] = 2;
		gameboard[8, 33] = 3;
		gameboard[9, 9] = 2;
		gameboard[9, 13] = 2;
		gameboard[9, 15] = 2;
		gameboard[9, 20] = 2;
		gameboard[9, 22] = 2;
		gameboard[9, 26] = 2;
		gameboard[10, 9] = 2;
		gameboard[10, 12] = 2;
		gameboard[10, 15] = 2;
		gameboard[10, 17] = 2;
		gameboard[10, 18] = 2;
		gameboard[10, 20] = 2;
		gameboard[10, 23] = 2;
		gameboard[10, 26] = 2;
		gameboard[11, 1] = 2;
		gameboard[11, 8] = 2;
		gameboard[11, 12] = 2;
		gameboard[11, 15] = 2;
		gameboard[11, 20] = 2;
		gameboard[11, 23] = 2;
		gameboard[11, 27] = 2;
		gameboard[11, 34] = 2;
		gameboard[12, 4] = 3;
		gameboard[12, 9] = 2;
		gameboard[12, 13] = 2;
		gameboard[12, 15] = 2;
		gameboard[12, 17] = 2;
		gameboard[12, 18] = 2;
		gameboard[12, 20] = 2;
		gameboard[12, 22] = 2;
		gameboard[12, 26] = 2;
		gameboard[12, 31] = 3;
		gameboard[13, 10] = 2;
		gameboard[13, 11] = 2;
		gameboard[13, 14] = 2;
		gameboard[13, 15] = 2;
		gameboard[13, 20] = 2;
		gameboard[13, 21] = 2;
		gameboard[13, 24] = 2;
		gameboard[13, 25] = 2;
		gameboard[14, 7] = 2;
		gameboard[14, 12] = 2;
		gameboard[14, 15] = 2;
		gameboard[14, 20] = 2;
		gameboard[14, 23] = 2;
		gameboard[14, 28] = 2;
		gameboard[15, 13] = 2;
		gameboard[15, 14] = 2;
		gameboard[15, 15] = 2;
		gameboard[15, 20] = 2;
		gameboard[15, 21] = 2;
		gameboard[15, 22] = 2;
		gameboard[16, 10] = 3;
		gameboard[16, 14] = 2;
		gameboard[16, 16] = 2;
		gameboard[16, 19] = 2;
		gameboard[16, 21] = 2;
		gameboard[16, 25] = 3;
		gameboard[17, 13] = 2;
		gameboard[17, 15] = 2;
		gameboard[17, 16] = 2;
		gameboard[17, 19] = 2;
		gameboard[17, 20] = 2;
		gameboard[17, 22] = 2;
		gameboard[18, 11] = 2;
		gameboard[18, 12] = 2;
		gameboard[18, 14] = 2;
		gameboard[18, 15] = 2;
		gameboard[18, 16] = 2;
		gameboard[18, 19] = 2;
		gameboard[18, 20] = 2;
		gameboard[18, 21] = 2;
		gameboard[18, 23] = 2;
		gameboard[18, 24] = 2;
		gameboard[19, 10] = 2;
		gameboard[19, 14] = 2;
		gameboard[19, 16] = 2;
		gameboard[19, 19] = 2;
		gameboard[19, 21] = 2;
		gameboard[19, 25] = 2;
		gameboard[20, 9] = 2;
		gameboard[20, 13] = 2;
		gameboard[20, 16] = 2;
		gameboard[20, 17] = 2;
		gameboard[20, 18] = 2;
		gameboard[20, 19] = 2;
		gameboard[20, 22] = 2;
		gameboard[20, 26] = 2;
		gameboard[21, 6] = 3;
		gameboard[21, 9] = 2;
		gameboard[21, 13] = 2;
		gameboard[21, 16] = 2;
		gameboard[21, 19] = 2;
		gameboard[21, 22] = 2;
		gameboard[21, 26] = 2;
		gameboard[21, 29] = 3;
		gameboard[22, 9] = 2;
		gameboard[22, 12] = 2;
		gameboard[22, 23] = 2;
		gameboard[22, 26] = 2;
		gameboard[23, 9] = 2;
		gameboard[23, 12] = 2;
		gameboard[23, 23] = 2;
		gameboard[23, 26] = 2;
		gameboard[24, 13] = 2;
		gameboard[24, 22] = 2;
		// The last row pairs 3 cells at columns 11 and 24 with pegs at 14 and 21.
		gameboard[25, 11] = 3;
		gameboard[25, 14] = 2;
		gameboard[25, 21] = 2;
		gameboard[25, 24] = 3;
		
		data.gameboard = gameboard;
		this.gamedata.Add(data);
	}

	/// <summary>
	/// Builds level 3-6, appended at index 17 as the last entry of step 3, with counts 20, 18 and
	/// 16 and pegs 30.
	/// </summary>
	void Level3_6()
	{
		GameData data = new GameData();
		data.level = "3-6";
		data.pegs = 30;
		data.easy = 20;
		data.medium = 18;
		data.hard = 16;
		
		int[,] gameboard = new int[arrayHeight, arrayWidth]; 
		
		// Mirrored about 35 - c; row 4 pairs columns 11/24, 14/21 and 17/18.
		gameboard[4, 11] = 2;
		gameboard[4, 14] = 2;
		gameboard[4, 17] = 2;
		gameboard[4, 18] = 2;
		gameboard[4, 21] = 2;
		gameboard[4, 24] = 2;
		gameboard[5, 7] = 2;
		gameboard[5, 9] = 2;
		gameboard[5, 16] = 2;
		gameboard[5, 19] = 2;
		gameboard[5, 26] = 2;
		gameboard[5, 28] = 2;
		gameboard[6, 6] = 2;
		gameboard[6, 12] = 2;
		gameboard[6, 16] = 2;
		gameboard[6, 19] = 2;
		gameboard[6, 23] = 2;
		gameboard[6, 29] = 2;
		gameboard[7, 3] = 2;
		gameboard[7, 5] = 2;
		gameboard[7, 9] = 2;
		gameboard[7, 15] = 2;
		gameboard[7, 20] = 2;
		gameboard[7, 26] = 2;
		gameboard[7, 30] = 2;
		gameboard[7, 32] = 2;
		gameboard[8, 2] = 2;
		gameboard[8, 8] = 2;
		gameboard[8, 11] = 2;
		gameboard[8, 12] = 2;
		gameboard[8, 13] = 2;
		gameboard[8, 14] = 2;
		gameboard[8, 21] = 2;
		gameboard[8, 22] = 2;
		gameboard[8, 23] = 2;
		gameboard[8, 24] = 2;
		gameboard[8, 27] = 2;
		gameboard[8, 33] = 2;
		gameboard[9, 1] = 2;
		gameboard[9, 7] = 2;
		gameboard[9, 11] = 2;
		gameboard[9, 24] = 2;
		gameboard[9, 28] = 2;
		gameboard[9, 34] = 2;
		gameboard[10, 4] = 2;
		gameboard[10, 8] = 2;
		gameboard[10, 12] = 2;
		gameboard[10, 16] = 3;
		gameboard[10, 19] = 3;
		gameboard[10, 23] = 2;
		gameboard[10, 27] = 2;
		gameboard[10, 31] = 2;
		gameboard[11, 1] = 2;
		gameboard[11, 5] = 2;
		gameboard[11, 9] = 2;
		gameboard[11, 13] = 2;
		gameboard[11, 22] = 2;
		gameboard[11, 26] = 2;
		gameboard[11, 30] = 2;
		gameboard[11, 34] = 2;
		gameboard[12, 2] = 2;
		gameboard[12, 6] = 2;
		gameboard[12, 10] = 2;
		gameboard[12, 14] = 2;
		gameboard[12, 16] = 2;
		gameboard[12, 19] = 2;
		gameboard[12, 21] = 2;
		gameboard[12, 25] = 2;
		gameboard[12, 29] = 2;
		gameboard[12, 33] = 2;
		gameboard[13, 3] = 2;
		gameboard[13, 11] = 2;
		gameboard[13, 14] = 2;
		gameboard[13, 17] = 2;
		gameboard[13, 18] = 2;
		gameboard[13, 21] = 2;
		gameboard[13, 24] = 2;
		gameboard[13, 32] = 2;
		gameboard[14, 2] = 2;
		gameboard[14, 6] = 2;
		gameboard[14, 10] = 2;
		gameboard[14, 13] = 2;
		gameboard[14, 22] = 2;
		gameboard[14, 25] = 2;
		gameboard[14, 29] = 2;
		gameboard[14, 33] = 2;
		gameboard[15, 9] = 2;
		gameboard[15, 13] = 2;
		gameboard[15, 17] = 2;
		gameboard[15, 18] = 2;
		gameboard[15, 22] = 2;
		gameboard[15, 26] = 2;
		gameboard[16, 8] = 2;
		gameboard[16, 12] = 2;
		gameboard[16, 15] = 2;
		gameboard[16, 16] = 2;
		gameboard[16, 19] = 2;
		gameboard[16, 20] = 2;
		gameboard[16, 23] = 2;
		gameboard[16, 27] = 2;
		gameboard[17, 12] = 2;
		gameboard[17, 13] = 2;
		gameboard[17, 14] = 2;
		gameboard[17, 21] = 2;
		gameboard[17, 22] = 2;
		gameboard[17, 23] = 2;
		gameboard[18, 9] = 2;
		gameboard[18, 26] = 2;
		gameboard[19, 12] = 2;
		gameboard[19, 16] = 2;
		gameboard[19, 19] = 2;
		gameboard[19, 23] = 2;
		gameboard[20, 8] = 2;
		gameboard[20, 10] = 2;
		gameboard[20, 13] = 2;
		gameboard[20, 15] = 2;
		gameboard[20, 20] = 2;
		gameboard[20, 22] = 2;
		gameboard[20, 25] = 2;
		gameboard[20, 27] = 2;
		gameboard[22, 6] = 2;
		// Besides [10, 16] and [10, 19], this pair, [22, 9] and [22, 26], holds the only 3 cells
		// in the level.
		gameboard[22, 9] = 3;
		gameboard[22, 12] = 2;
		gameboard[22, 23] = 2;
		gameboard[22, 26] = 3;
		gameboard[22, 29] = 2;
		
		data.gameboard = gameboard;
		this.gamedata.Add(data);
	}
	
	/// <summary>
	/// Builds level 4-6, appended at index 23, with odd counts of 19, 17 and 15 and pegs 32.
	/// </summary>
	void Level4_6()
	{
		GameData data = new GameData();
		data.level = "4-6";
		data.pegs = 32;
		data.easy = 19;
		data.medium = 17;
		data.hard = 15;
		
		int[,] gameboard = new int[arrayHeight, arrayWidth]; 
		
		// Row 4 has pegs at 10, 14, 21 and 25, which pair as 10/25 and 14/21.
		gameboard[4, 10] = 2;
		gameboard[4, 14] = 2;
		gameboard[4, 21] = 2;
		gameboard[4, 25] = 2;
		gameboard[5, 7] = 2;
		gameboard[5, 9] = 2;
		gameboard[5, 13] = 2;
		gameboard[5, 15] = 2;
		gameboard[5, 20] = 2;
		gameboard[5, 22] = 2;
		gameboard[5, 26] = 2;
		gameboard[5, 28] = 2;
		gameboard[6, 8] = 2;
		gameboard[6, 12] = 2;
		gameboard[6, 16] = 2;
		gameboard[6, 19] = 2;
		gameboard[6, 23] = 2;
		gameboard[6, 27] = 2;
		gameboard[7, 5] = 2;
		gameboard[7, 7] = 2;
		gameboard[7, 11] = 2;
		gameboard[7, 14] = 2;
		gameboard[7, 17] = 2;
		gameboard[7, 18] = 2;
		gameboard[7, 21] = 2;
		gameboard[7, 24] = 2;
		gameboard[7, 28] = 2;
		gameboard[7, 30] = 2;
		gameboard[8, 4] = 2;
		gameboard[8, 6] = 2;
		gameboard[8, 8] = 2;
		gameboard[8, 12] = 2;
		gameboard[8, 16] = 2;
		gameboard[8, 19] = 2;
		gameboard[8, 23] = 2;
		gameboard[8, 27] = 2;
		gameboard[8, 29] = 2;
		gameboard[8, 31] = 2;
		gameboard[9, 1] = 2;
		gameboard[9, 3] = 2;
		gameboard[9, 7] = 2;
		gameboard[9, 9] = 2;
		gameboard[9, 13] = 2;
		gameboard[9, 15] = 2;
		gameboard[9, 20] = 2;
		gameboard[9, 22] = 2;
		gameboard[9, 26] = 2;
		gameboard[9, 28] = 2;
		gameboard[9, 32] = 2;
		gameboard[9, 34] = 2;
		gameboard[10, 2] = 2;
		gameboard[10, 8] = 2;
		gameboard[10, 10] = 2;
		gameboard[10, 14] = 2;
		gameboard[10, 21] = 2;
		gameboard[10, 25] = 2;
		gameboard[10, 27] = 2;
		gameboard[10, 33] = 2;
		gameboard[11, 1] = 2;
		gameboard[11, 5] = 3;
		gameboard[11, 9] = 2;
		gameboard[11, 11] = 2;
		gameboard[11, 24] = 2;
		gameboard[11, 26] = 2;
		gameboard[11, 30] = 3;
		gameboard[11, 34] = 2;
		gameboard[12, 2] = 2;
		gameboard[12, 8] = 2;
		gameboard[12, 27] = 2;
		gameboard[12, 33] = 2;
		gameboard[13, 3] = 2;
		gameboard[13, 7] = 2;
		gameboard[13, 28] = 2;
		gameboard[13, 32] = 2;
		gameboard[14, 4] = 2;
		gameboard[14, 6] = 2;
		gameboard[14, 29] = 2;
		gameboard[14, 31] = 2;
		gameboard[15, 2] = 3;
		gameboard[15, 5] = 2;
		gameboard[15, 30] = 2;
		gameboard[15, 33] = 3;
		gameboard[16, 4] = 2;
		gameboard[16, 6] = 2;
		gameboard[16, 29] = 2;
		gameboard[16, 31] = 2;
		gameboard[17, 1] = 2;
		gameboard[17, 3] = 2;
		gameboard[17, 7] = 2;
		gameboard[17, 28] = 2;
		gameboard[17, 32] = 2;
		gameboard[17, 34] = 2;
		gameboard[18, 2] = 2;
		gameboard[18, 5] = 3;
		gameboard[18, 8] = 2;
		gameboard[18, 27] = 2;
		gameboard[18, 30] = 3;
		gameboard[18, 33] = 2;
		gameboard[19, 3] = 2;
		gameboard[19, 7] = 2;
		gameboard[19, 28] = 2;
		gameboard[19, 32] = 2;
		gameboard[20, 1] = 2;
		gameboard[20, 4] = 2;
		gameboard[20, 6] = 2;
		gameboard[20, 10] = 2;
		// The 3 cells at [20, 12] and [20, 23] sum to 35, like every other pair in this layout.
		gameboard[20, 12] = 3;
		gameboard[20, 14] = 2;
		gameboard[20, 21] = 2;
		gameboard[20, 23] = 3;
		gameboard[20, 25] = 2;
		gameboard[20, 29] = 2;
		gameboard[20, 31] = 2;
		gameboard[20, 34] = 2;
		gameboard[21, 5] = 2;
		gameboard[21, 8] = 2;
		gameboard[21, 27] = 2;
		gameboard[21, 30] = 2;
		gameboard[22, 3] = 2;
		gameboard[22, 13] = 2;
		gameboard[22, 22] = 2;
		gameboard[22, 32] = 2;
		gameboard[23, 1] = 2;
		gameboard[23, 15] = 3;
		gameboard[23, 20] = 3;
		gameboard[23, 34] = 2;
		gameboard[25, 16] = 2;
		gameboard[25, 19] = 2;

		data.gameboard = gameboard;
		this.gamedata.Add(data);
	}
	
	/// <summary>
	/// Builds level 5-6, the last entry appended at index 29, with counts 22, 20 and 18 and pegs
	/// 34.
	/// </summary>
	void Level5_6()
	{
		GameData data = new GameData();
		data.level = "5-6";
		data.pegs = 34;
		data.easy = 22;
		data.medium = 20;
		data.hard = 18;
		
		int[,] gameboard = new int[arrayHeight, arrayWidth]; 

		gameboard[4, 10] = 2;
		gameboard[4, 25] = 2;
		gameboard[5, 9] = 2;
		gameboard[5, 11] = 2;
		gameboard[5, 15] = 2;
		gameboard[5, 20] = 2;
		gameboard[5, 24] = 2;
		gameboard[5, 26] = 2;
		gameboard[6, 6] = 3;
		gameboard[6, 10] = 2;
		gameboard[6, 14] = 2;
		gameboard[6, 16] = 2;
		gameboard[6, 19] = 2;
		gameboard[6, 21] = 2;
		gameboard[6, 25] = 2;
		gameboard[6, 29] = 3;
		gameboard[7, 4] = 2;
		gameboard[7, 11] = 2;
		gameboard[7, 15] = 2;
		gameboard[7, 20] = 2;
		gameboard[7, 24] = 2;
		gameboard[7, 31] = 2;
		gameboard[8, 2] = 2;
		gameboard[8, 7] = 2;
		gameboard[8, 28] = 2;
		gameboard[8, 33] = 2;
		gameboard[9, 1] = 2;
		gameboard[9, 5] = 2;
		gameboard[9, 9] = 2;
		gameboard[9, 13] = 2;
		gameboard[9, 15] = 2;
		gameboard[9, 20] = 2;
		gameboard[9, 22] = 2;
		gameboard[9, 26] = 2;
		gameboard[9, 30] = 2;
		gameboard[9, 34] = 2;
		gameboard[10, 2] = 2;
		gameboard[10, 4] = 2;
		gameboard[10, 6] = 2;
		gameboard[10, 8] = 2;
		gameboard[10, 10] = 2;
		gameboard[10, 14] = 2;
		gameboard[10, 16] = 2;
		gameboard[10, 19] = 2;
		gameboard[10, 21] = 2;
		gameboard[10, 25] = 2;
		gameboard[10, 27] = 2;
		gameboard[10, 29] = 2;
		gameboard[10, 31] = 2;
		gameboard[10, 33] = 2;
		gameboard[11, 7] = 2;
		gameboard[11, 11] = 2;
		gameboard[11, 15] = 2;
		gameboard[11, 20] = 2;
		gameboard[11, 24] = 2;
		gameboard[11, 28] = 2;
		gameboard[12, 3] = 2;
		gameboard[12, 8] = 2;
		gameboard[12, 10] = 2;
		gameboard[12, 12] = 2;
		gameboard[12, 17] = 2;
		gameboard[12, 18] = 2;
		gameboard[12, 23] = 2;
		gameboard[12, 25] = 2;
		gameboard[12, 27] = 2;
		gameboard[12, 32] = 2;
		gameboard[13, 1] = 2;
		gameboard[13, 5] = 3;
		gameboard[13, 7] = 2;
		gameboard[13, 9] = 2;
		gameboard[13, 13] = 2;
		// Row 13 holds four 3 cells, as the pairs 5/30 and 15/20.
		gameboard[13, 15] = 3;
		gameboard[13, 20] = 3;
		gameboard[13, 22] = 2;
		gameboard[13, 26] = 2;
		gameboard[13, 28] = 2;
		gameboard[13, 30] = 3;
		gameboard[13, 34] = 2;
		gameboard[14, 10] = 2;
		gameboard[14, 25] = 2;
		gameboard[15, 6] = 2;
		gameboard[15, 9] = 2;
		gameboard[15, 12] = 2;
		gameboard[15, 16] = 2;
		gameboard[15, 19] = 2;
		gameboard[15, 23] = 2;
		gameboard[15, 26] = 2;
		gameboard[15, 29] = 2;
		gameboard[17, 9] = 2;
		gameboard[17, 11] = 2;
		gameboard[17, 13] = 2;
		gameboard[17, 15] = 3;
		gameboard[17, 20] = 3;
		gameboard[17, 22] = 2;
		gameboard[17, 24] = 2;
		gameboard[17, 26] = 2;
		gameboard[18, 12] = 2;
		gameboard[18, 17] = 2;
		gameboard[18, 18] = 2;
		gameboard[18, 23] = 2;
		gameboard[19, 8] = 2;
		gameboard[19, 11] = 2;
		gameboard[19, 15] = 2;
		gameboard[19, 20] = 2;
		gameboard[19, 24] = 2;
		gameboard[19, 27] = 2;
		gameboard[20, 12] = 2;
		gameboard[20, 23] = 2;
		gameboard[21, 7] = 3;
		gameboard[21, 9] = 2;
		gameboard[21, 13] = 2;
		gameboard[21, 17] = 2;
		gameboard[21, 18] = 2;
		gameboard[21, 22] = 2;
		gameboard[21, 26] = 2;
		gameboard[21, 28] = 3;
		gameboard[22, 10] = 2;
		gameboard[22, 14] = 2;
		gameboard[22, 16] = 2;
		gameboard[22, 19] = 2;
		gameboard[22, 21] = 2;
		gameboard[22, 25] = 2;
		gameboard[23, 11] = 2;
		gameboard[23, 13] = 2;
		gameboard[23, 22] = 2;
		gameboard[23, 24] = 2;
		gameboard[24, 10] = 2;
		gameboard[24, 12] = 2;
		gameboard[24, 15] = 3;
		gameboard[24, 20] = 3;
		gameboard[24, 23] = 2;
		gameboard[24, 25] = 2;
		gameboard[25, 11] = 2;
		gameboard[25, 24] = 2;

		data.gameboard = gameboard;
		// After this append, InitLevelData returns with all thirty levels in place.
		this.gamedata.Add(data);
	}
}
