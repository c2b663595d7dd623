/*
 * Tests chart loading with CSVReader, which turns quoted, multi-line, empty and bad rows into
 * defs. It also covers colour, list and vector cells, and chart downloads from a temporary folder
 * set as CONTENT_BASE_URL. Downloaded lookups ignore case, and a missing or encoded file leaves
 * its chart empty. Other tests check that the texts named by fixed id lists exist in the
 * localization chart. The download test restores the environment variable and
 * ColorChartData.instance in finally, because later tests share both.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTestsCharts : GameTest
{
	[Fact]
	public void CsvCellsQuotesEmptyCellsAndBadRowsFollowTheReaderRules()
	{
		// The rows hold a quoted comma, a blank line, a newline inside quotes, doubled quotes, a
		// two-cell row and backquotes.
		string csv = "String,DefID,Int,DefName,Float,Bool\r\n" +
			"\"a, b\",X1,7,One,2.5,yes\r\n\r\n" +
			"\"two\nlines\",x2,,Two,,\r\n" +
			"\"a \"\"b\"\"\",x3,3.9,,,TRUE\r\n" +
			"`q`,x4\r\n" +
			"`q`,x5,1,Five,1,\"0\"";
		List<GlobalDef> defs = CSVReader<GlobalDef>.LoadCSV("Test", csv, false);
		// Ids are lower-cased, so X1 becomes x1. The blank line makes no def, and x4's row, with
		// only two cells, is dropped.
		Assert.Equal(new[] { "x1", "x2", "x3", "x5" }, defs.Select(d => d.defID));
		Assert.Equal(("a, b", 7, "One", 2.5f, true), (defs[0].stringValue, defs[0].intValue, defs[0].defName, defs[0].floatValue, defs[0].boolValue));
		// Empty Int, Float and Bool cells give 0, 0 and false.
		Assert.Equal(("two\nlines", 0, 0f, false), (defs[1].stringValue, defs[1].intValue, defs[1].floatValue, defs[1].boolValue));
		// 3.9 in the Int column gives 3, so the fraction is cut off, not rounded. The doubled
		// quotes vanish entirely, leaving "a b".
		Assert.Equal(("a b", 3, "", true), (defs[2].stringValue, defs[2].intValue, defs[2].defName, defs[2].boolValue));
		// Backquotes read as double quotes, a quoted "0" is false, and every def records the sheet
		// name passed to LoadCSV.
		Assert.Equal(("\"q\"", false, "Test"), (defs[3].stringValue, defs[3].boolValue, defs[3].sheetKey));
	}

	[Fact]
	public void ColourAndListCellsParse()
	{
		// Covers three colour cells: a hex #RRGGBBAA value, an "r,g,b" byte triple, and an empty
		// cell.
		ColorDef c = CSVReader<ColorDef>.LoadCSV("Color", "DefID,DefName,PrimaryRGB,BodySecondaryRGB,EyeSecondaryRGB\n1,C,#FF000080,\"0,255,0\",\n", false)[0];
		// The alpha byte 0x80 becomes 128/255.
		Assert.Equal(new Color(1f, 0f, 0f, 128f / 255f), c.primaryColor);
		Assert.Equal(new Color(0f, 1f, 0f, 1f), c.bodySecondaryColor);
		// An empty colour cell gives white.
		Assert.Equal(Color.white, c.eyeSecondaryColor);
		// In Refs the first entry names the chart and the rest are ids. Empty entries are dropped
		// from Refs, and from Strings split on |.
		ListDef l = CSVReader<ListDef>.LoadCSV("List", "DefID,DefName,Refs,Strings\n1,L,\"Avatar, 2034,,2035\",a|b||c\n", false)[0];
		Assert.Equal("Avatar", l.refsChart);
		Assert.Equal(new[] { "2034", "2035", "a", "b", "c" }, l.refs.Concat(l.strings));
		AvatarAccessoryDef a = CSVReader<AvatarAccessoryDef>.LoadCSV("AvatarAccessory", "DefID,DefName,ColorList,UIPosition\n1,A,\"AB|2,3\",\"1,2\"\n", false)[0];
		// ColorList splits groups on | and ids on commas, lower-casing AB to ab.
		Assert.Equal(new List<List<string>> { new List<string> { "ab", "2" }, new List<string> { "3" } }, a.colorDefIDs);
		// "1,2" becomes a Vector3 with z set to 0.
		Assert.Equal(new Vector3(1, 2, 0), a.uiPosition);
	}

	static void Download<D, C>(ChartDataObject<D, C> inChart) where D : BaseDef, new() where C : ChartDataObject<D, C>
	{
		// Starts the runtime download and polls until isDownloading clears, failing if that takes
		// longer than 100.
		inChart.StartDownloadCSVChartRunTime();
		Assert.True(EngineLoop.RunUntil(() => !inChart.isDownloading, 100));
	}

	[Fact]
	public void ChartsDownloadFromTheContentURLLookUpIgnoringCaseAndFailWhenMissingOrEncoded()
	{
		StartToMain();
		// A fresh folder under temp for each run; the charts go under the current build's name,
		// where the download looks for them.
		string root = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		string charts = Path.Combine(root, GlobalSettingsManager.instance.currentBuild, "charts");
		Directory.CreateDirectory(charts);
		// AB12 and ab12 clash once case is ignored, and the lookup below returns Sky Blue, so the
		// first row wins. Each value is a 6-digit hex colour.
		File.WriteAllText(Path.Combine(charts, "Color.csv"), "DefID,DefName,PrimaryRGB\nAB12,Sky Blue,2F6FD0\nab12,Dup,000000\n7,Red,C8302B\n");
		// List.csv begins with a %%-wrapped prefix before its header, which makes its download
		// fail.
		File.WriteAllText(Path.Combine(charts, "List.csv"), "%%Aq5RC4DALeV6%%DefID,DefName\n1,Hidden\n");
		string oldURL = Environment.GetEnvironmentVariable("CONTENT_BASE_URL");
		ColorChartData oldColors = ColorChartData.instance;
		try
		{
			// The root becomes a file URI with a trailing slash, so chart paths are added under
			// it.
			Environment.SetEnvironmentVariable("CONTENT_BASE_URL", new Uri(root + "/").AbsoluteUri);
			ColorChartData colors = new ColorChartData();
			Download(colors);
			// SetInstance makes the static lookups below read this chart.
			colors.SetInstance();
			Assert.True(colors.isSuccess);
			ColorDef sky = ColorChartData.GetDefWithDefID("ab12");
			// The red byte 0x2F becomes 0x2F / 255, about 0.184.
			Assert.Equal(("Sky Blue", 0x2F / 255f), (sky.defName, sky.primaryColor.r));
			Assert.Same(sky, ColorChartData.GetDefWithDefName("SKY blue"));
			Assert.Null(ColorChartData.GetDefWithDefID("nope"));
			// Unknown ids are skipped, and the rest come back in request order: 7 gives Red, then
			// AB12 gives Sky Blue.
			Assert.Equal(new[] { "Red", "Sky Blue" }, ColorChartData.GetDefsWithDefIDs(new List<string> { "7", "nope", "AB12" }).Select(d => d.defName));

			// No Chat.csv was written, so this download fails.
			ChatChartData missing = new ChatChartData();
			Download(missing);
			ListChartData encoded = new ListChartData();
			Download(encoded);
			Assert.Equal((false, false), (missing.isSuccess, encoded.isSuccess));
			// Both failed charts end with no defs.
			Assert.Empty(missing.defList.Concat<BaseDef>(encoded.defList));
			// Plain text without the prefix gives an empty result from DeProcess.
			Assert.Equal(string.Empty, CDNParser.DeProcess("DefID,DefName\n1,Hidden\n"));
		}
		finally
		{
			Environment.SetEnvironmentVariable("CONTENT_BASE_URL", oldURL);
			ColorChartData.instance = oldColors;
		}
	}

	[Fact]
	public void ThePopupsAndGameLabelsFindTheirTexts()
	{
		// Loads the charts first; GetString returns "-1" for an id with no text, which each check
		// rules out.
		StartToMain();
		// secret area refused, album full, adding yourself, a report with no reason; two-player games' turn, waiting,
		// result and bowling labels, the after-game buddy question; the chat warning, buddy removal, jag sent
		foreach (string id in new[] { "19921", "19922", "17947", "17948", "2579", "17931", "19806", "17573", "26994", "17647", "2554",
			"19924", "18995", "28005", "28006", "28079", "2532", "17421", "17430", "2529", "19638", "2526" })
			Assert.NotEqual("-1", LocalizationChartData.GetString(id));
	}

	[Fact]
	public void EachPartyJoinsALevelNamedAsTheParty()
	{
		StartToMain();
		// the HUD names a party's room by its level's name (sent with the join); Beach Bash once shared Jamaa Jam's level 40400
		foreach (string id in ListChartData.GetDefWithDefID("21664").refs)
		{
			PartyDef party = PartyChartData.GetDefWithDefID(id);
			// A party's localized name must equal its level's name id.
			Assert.Equal(party.localizedName, LevelChartData.GetDefWithDefID(party.levelRef).localizedNameID);
		}
	}

	[Fact]
	public void EveryIdOfTheMissingTextsListThatTheCodeReadsAsATextFindsItsText()
	{
		StartToMain();
		// the ids of shared/texts-missing.txt whose callers read a Localization text (not Global, Image or Currency ids)
		string ids =
			"2527 2528 2530 2570 2572 2581 2582 2588 2672 17385 17394 17395 17396 17431 17521 17537 17539 17540 17541 " +
			"17544 17545 17546 17547 17548 17549 17550 17553 17554 17555 17557 17558 17559 17567 17568 17580 17599 17626 " +
			"17627 17635 17636 17641 17642 17645 17653 17654 18125 18170 18672 18690 18773 18774 18976 18977 18978 19634 " +
			"19903 19904 19905 19955 20001 20012 20307 20335 20340 20349 20426 20445 20570 20575 20625 20640 20652 20921 " +
			"20922 21012 21019 21027 21028 21032 21033 21038 21040 21041 21043 21044 21045 21050 21051 21054 21124 21125 " +
			"21145 21156 21548 21549 21550 21558 21560 21561 21820 21821 21826 21860 21978 21997 22009 22023 22024 22026 " +
			"22027 22028 22090 22151 25835 25836 26385 26525 26526 26657 26658 27082 27427 27428 27429 27430 27431 27432 " +
			"28093";
		foreach (string id in ids.Split(' '))
			Assert.NotEqual("-1", LocalizationChartData.GetString(id));
	}
}
