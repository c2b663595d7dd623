/*
 * Tests the game's own on-screen keyboard. One test switches content to a copy with the custom
 * keyboard turned on and logs in by tapping keys. The others focus a bare UIInputAJ field and
 * check typing, shift, caps lock, backspace and the email layout. Keys are found by their
 * GameObject name and tapped with a pause before each.
 */
using Environment = System.Environment;
using Guid = System.Guid;
using Uri = System.Uri;
using System.IO;
using UnityEngine;
using Xunit;

public class KeyboardTests : GameTest, System.IDisposable
{
	/// <summary>
	/// Holds the CONTENT_BASE_URL that was in force before KeyboardContent ran; Dispose puts it
	/// back when it is set.
	/// </summary>
	string _content;

	public new void Dispose() { base.Dispose(); if (_content != null) Environment.SetEnvironmentVariable("CONTENT_BASE_URL", _content); }

	/// <summary>Content as a market with the game's own keyboard has it: a copy of Data/ with Global 25827 CustomKeyboard on for "en".</summary>
	void KeyboardContent()
	{
		_content = Environment.GetEnvironmentVariable("CONTENT_BASE_URL");
		// Each run copies Data into a new folder under the temp directory, so the patched chart
		// never touches the repository.
		string data = Path.Combine(RepoRoot, "Data"), dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		foreach (string f in Directory.GetFiles(data, "*", SearchOption.AllDirectories))
		{
			string to = Path.Combine(dir, Path.GetRelativePath(data, f));
			Directory.CreateDirectory(Path.GetDirectoryName(to));
			File.Copy(f, to);
		}
		string global = Path.Combine(dir, "Dev", "charts", "Global.csv");
		// Turns CustomKeyboard on for en; if the row doesn't read exactly this way, Replace finds
		// nothing and the file is written back unchanged.
		File.WriteAllText(global, File.ReadAllText(global).Replace("25827,CustomKeyboard,,,,0", "25827,CustomKeyboard,,,en,1"));
		// The copied folder is handed to the game as a file URI with a trailing slash.
		Environment.SetEnvironmentVariable("CONTENT_BASE_URL", new Uri(dir + "/").AbsoluteUri);
	}

	[Fact]
	public void TheLoginsNameAndPasswordAreTypedOnTheKeyboardsKeys()
	{
		KeyboardContent();
		GameServerStandIn.GameServer gs = StartStandIns(out WebApiStandIn.WebApiServer api);
		StartToMain();
		GameTest.Tap("UI_Window_Account_Login/groupFirstPlay/btnLogIn");
		const string form = "UI_Window_Account_Login/groupNotLoading/groupLoggedOut/InputGroup/";
		// With the custom keyboard on, the form has only the AJ inputs and the plain user name
		// input is absent.
		Assert.Null(InputScript.Find(form + "UserNameInput"));
		GameTest.Tap(form + "UserNameInputAJ");
		Tap("a", "l", "i", "c", "e");
		GameTest.Tap(form + "PasswordInputAJ");
		// return submits the login form.
		Tap("s", "e", "c", "r", "e", "t", "return");
		Until(() => Avatar_Local.instance != null && LevelBase.instance != null && LevelBase.instance.loaded, "not in the world");
		Assert.Equal("alice", UserInfo.Me.UserName);
		gs.Stop(); api.Stop();
	}

	/// <summary>
	/// Boots the game and waits for the login window, by which point the keyboard is built. Then it
	/// focuses a new UIInputAJ of the given type by tapping it, and returns it once KeyboardManager
	/// reports the keyboard open.
	/// </summary>
	static UIInputAJ FocusField(KeyboardType type = KeyboardType.Qwerty)
	{
		Program.Boot();
		Assert.True(EngineLoop.RunUntil(() => WindowManager.GetWindow("UI_Window_Account_Login") is FENSANOR.NGUI.UIWindow w && w.IsOpen, 3000), "keyboard not built");
		// RunUntil with a condition that is never true simply runs 30 frames.
		EngineLoop.RunUntil(() => false, 30);
		GameObject go = new GameObject("Field");
		UIInputAJ input = go.AddComponent<UIInputAJ>();
		input.label = new GameObject("Label").AddComponent<UILabel>();
		input.label.transform.parent = go.transform;
		input.keyboardType = type;
		UICamera.Tap(go);
		Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<KeyboardManager>().KeyboardOpen, 120), "keyboard did not open");
		return input;
	}

	/// <summary>
	/// Keys are named Keyboard Key (x), for example Keyboard Key (shift).
	/// </summary>
	static GameObject Key(string s) { return GameObject.Find("Keyboard Key (" + s + ")"); }

	/// <summary>
	/// Hides GameTest.Tap for key names, which is why the login test calls GameTest.Tap for UI
	/// paths; each key tap is preceded by 15 frames.
	/// </summary>
	static void Tap(params string[] keys) { foreach (string s in keys) { EngineLoop.RunUntil(() => false, 15); UICamera.Tap(Key(s)); } }

	[Fact]
	public void TypeWithTheOnScreenKeyboard()
	{
		UIInputAJ input = FocusField();
		string submitted = null;
		EventDelegate.Add(input.onSubmit, () => submitted = input.text);
		// shift capitalizes only the next letter, and del removes the 6, so H, i, space, 6, del, 5
		// and return submit "Hi 5".
		Tap("shift", "h", "i", " ", "6", "del", "5", "return");
		Assert.Equal("Hi 5", submitted);
		Assert.False(KeyboardManager.instance.shiftState);
	}

	[Fact]
	public void DoubleShiftLocksCapsBackspaceOnEmptyKeepsNothingAndEmailLayoutHasItsKeys()
	{
		UIInputAJ input = FocusField(KeyboardType.Email);
		// del on an empty field leaves it empty, so the text is just a@.
		Tap("del", "a", "@");
		Assert.Equal("a@", input.text);
		Tap("del", "del", "del");
		Assert.Equal("", input.text);
		Tap("shift");
		// This shift is tapped without the 15-frame pause, so the two taps come together and lock
		// caps.
		UICamera.Tap(Key("shift"));
		// .com is a single key that inserts .com as it is, giving OK.com; key a still shows A
		// afterwards, so the lock stays on.
		Tap("o", "k", ".com");
		Assert.Equal("OK.com", input.text);
		Assert.Equal("A", Key("a").GetComponent<UI_Keyboard_Key>().label.text);
	}
}
