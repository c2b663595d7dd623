/*
 * Loads two tables of text lines, chat and jag, from list chart data on first use, and returns one
 * line for a category and index pair. Each list entry is a localization key, and its string is
 * split on '|' into that category's lines. Lookups take the pair as ints or as a "category,index"
 * string, and text that isn't such a pair comes back unchanged.
 */
using System;
using System.Collections.Generic;

public static class BubbleChat
{
	/// <summary>
	/// Rows are categories and columns are the lines in each one; Init fills both tables lazily.
	/// </summary>
	private static string[][] _chat = null;
	private static string[][] _jag;
	
	public static int JagCategoryCount
	{
		get
		{
			if(_jag == null)
			{
				Init();
			}

			return(_jag.Length);
		}
	}
	
	/// <summary>
	/// Both tables are rebuilt on each call. A missing list is logged and leaves its table as it
	/// was.
	/// </summary>
	private static void Init()
	{
		List< string > chatList = ListChartData.GetListWithDefID( "2927" );
		if( chatList != null )
		{
			_chat = new string[chatList.Count][];
			for( int i = 0; i < chatList.Count; ++i )
			{
				_chat[i] = LocalizationChartData.GetString( chatList[i] ).Split('|');
			}
		}
		else
		{
			Dbg.LogError( "Could not find bubble CHAT list" );
		}
		
		List< string > jagList = ListChartData.GetListWithDefID( "2928" );
		if( jagList != null )
		{
			_jag = new string[jagList.Count][];
			for( int i = 0; i < jagList.Count; ++i )
			{
				_jag[i] = LocalizationChartData.GetString( jagList[i] ).Split('|');
			}
		}
		else
		{
			Dbg.LogError( "Could not find bubble JAG list" );
		}
	}
	
	public static string GetChatStringFromString( string inString )
	{
		return GetStringFromString( inString, Mode.Chat );
	}

	public static string GetChatStringFromCode( int inCategory, int inIndex )
	{
		return GetStringFromCode( inCategory, inIndex, Mode.Chat );
	}
	
	public static string GetJagStringFromString( string inString )
	{
		return GetStringFromString( inString, Mode.Jag );
	}
	public static string GetJagStringFromCode( int inCategory, int inIndex )
	{
		return GetStringFromCode( inCategory, inIndex, Mode.Jag );
	}

	/// <summary>
	/// "3,5" parses to category 3, index 5; "hello" or "a,5" fails and is returned as is. Only the
	/// first two comma pieces are read.
	/// </summary>
	private static string GetStringFromString( string inString, Mode inMode )
	{
		if( inString.Contains(",") )
		{
			string[] parts = inString.Split(',');
			int category;
			int index;
			if( int.TryParse( parts[0], out category ) && int.TryParse( parts[1], out index) )
			{
				return GetStringFromCode( category, index, inMode );
			}
		}
		return inString;
	}

	private static string GetStringFromCode( int inCategory, int inIndex, Mode inMode )
	{
		if(_chat == null || _jag == null)
		{
			Init();
		}

		string[][] stringList = null;

		switch(inMode)
		{
			case Mode.Chat:
				stringList = _chat;
				break;
			case Mode.Jag:
				stringList = _jag;
				break;
		}


		// Out-of-range values fall back to 0 with a logged error instead of throwing. With four
		// categories, category 7 becomes 0, and the index is then checked against that row.
		if( inCategory < 0 || inCategory >= stringList.Length )
		{
			Dbg.LogError( "Bubble Chat: Category " + inCategory + " out of bounds. Setting to 0. This can happen if you have an old JAG with text that isn't in the game anymore." );
			inCategory = 0;
		}

		if( inIndex < 0 || inIndex >= stringList[inCategory].Length )
		{
			Dbg.LogError( "Bubble Chat: Category " + inCategory + " out of bounds at index " + inIndex + ". Setting to 0. This can happen if you have an old JAG with text that isn't in the game anymore." );
			inIndex = 0;
		}
		string str = stringList[inCategory][inIndex];
		return str;
	}


	public enum Mode
	{
		Chat,
		Jag
	}
}
