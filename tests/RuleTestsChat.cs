/*
 * Tests both overloads of ChatManager.AdjustText. The word-list overload is turned into one
 * readable string by Adjust. The UIInput overload rewrites the input field and a coloured label.
 * The checks cover spacing, corrections, word checks and the length limit, which applies to chat
 * but not JAG. They also cover super-naughty and blank input.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static ChatAdjustResult;

public class RuleTestsChat : GameTest
{
	/// <summary>The adjusted words, Invalid ones in &lt;&gt;, SuperNaughty as "#".</summary>
	static string Adjust(string inText, bool inFinished = true, CommunicationMethod inMethod = CommunicationMethod.Chat)
	{
		return string.Join(" ", ChatManager.instance.AdjustText(inText, inText.Length, inFinished, inMethod)
			.Select(w => w.result == Valid ? w.text : w.result == Invalid ? "<" + w.text + ">" : "#"));
	}

	[Fact]
	public void WordsAreSpacedCorrectedCheckedAndCutToTheChartLength()
	{
		StartToMain();
		// Extra spaces collapse and Teh becomes The. With inFinished false, the last word yuo is
		// marked invalid instead of corrected.
		Assert.Equal("Hello The JAMMER! <yuo>", Adjust("  Hello   Teh JAMMER! yuo", false));
		// Finished text corrects yuo to you and keeps the comma.
		Assert.Equal("you, Cool", Adjust("yuo, Cool"));
		Assert.Equal("<qqqqq> <hi!x>", Adjust("qqqqq hi!x"));
		string twelve = string.Join(" ", Enumerable.Repeat("hello", 12));
		// Chat cuts twelve words down to seven, while JAG keeps all twelve.
		Assert.Equal(string.Join(" ", Enumerable.Repeat("hello", 7)), Adjust(twelve));
		Assert.Equal(twelve, Adjust(twelve, true, CommunicationMethod.JAG));
	}

	[Fact]
	public void SuperNaughtyWordsClearTheInputAndEmptyTextStaysEmpty()
	{
		StartToMain();
		Assert.Equal("hi <zorbleflap>", Adjust("hi zorbleflap", false));
		// The same word after hi is only invalid, but as the first word the whole text comes back
		// as a single "#".
		Assert.Equal("#", Adjust("zorbleflap hi", false));
		UIInput input = new GameObject("input").AddComponent<UIInput>();
		UILabel coloured = new GameObject("label").AddComponent<UILabel>();
		input.value = "hi zorbleflap there";
		Assert.Equal(SuperNaughty, ChatManager.instance.AdjustText(input, coloured, true, CommunicationMethod.Chat));
		// Super-naughty input empties both the field and the coloured label.
		Assert.Equal(("", ""), (input.value, coloured.text));
		input.value = "hi ZorbleFlap";
		Assert.Equal(Invalid, ChatManager.instance.AdjustText(input, coloured, true, CommunicationMethod.Chat));
		// The valid word is coloured 5E3617, the invalid one FF0000, and the invalid word comes
		// back capitalised.
		Assert.Equal("[5E3617]hi[-] [FF0000]Zorbleflap[-]", coloured.text);
		input.value = "   ";
		Assert.Equal(Valid, ChatManager.instance.AdjustText(input, coloured, true, CommunicationMethod.Chat));
		// Blank input counts as valid and leaves the field empty.
		Assert.Equal("", input.value);
	}
}
