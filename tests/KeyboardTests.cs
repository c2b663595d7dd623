using UnityEngine;
using Xunit;

public class KeyboardTests : GameTest
{
	static UIInputAJ FocusField(KeyboardType type = KeyboardType.Qwerty)
	{
		Program.Boot();
		Assert.True(EngineLoop.RunUntil(() => WindowManager.GetWindow("UI_Window_Account_Login") is FENSANOR.NGUI.UIWindow w && w.IsOpen, 3000), "keyboard not built");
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

	static GameObject Key(string s) { return GameObject.Find("Keyboard Key (" + s + ")"); }

	static void Tap(params string[] keys) { foreach (string s in keys) { EngineLoop.RunUntil(() => false, 15); UICamera.Tap(Key(s)); } }

	[Fact]
	public void TypeWithTheOnScreenKeyboard()
	{
		UIInputAJ input = FocusField();
		string submitted = null;
		EventDelegate.Add(input.onSubmit, () => submitted = input.text);
		Tap("shift", "h", "i", " ", "6", "del", "5", "return");
		Assert.Equal("Hi 5", submitted);
		Assert.False(KeyboardManager.instance.shiftState);
	}

	[Fact]
	public void DoubleShiftLocksCapsBackspaceOnEmptyKeepsNothingAndEmailLayoutHasItsKeys()
	{
		UIInputAJ input = FocusField(KeyboardType.Email);
		Tap("del", "a", "@");
		Assert.Equal("a@", input.text);
		Tap("del", "del", "del");
		Assert.Equal("", input.text);
		Tap("shift");
		UICamera.Tap(Key("shift"));
		Tap("o", "k", ".com");
		Assert.Equal("OK.com", input.text);
		Assert.Equal("A", Key("a").GetComponent<UI_Keyboard_Key>().label.text);
	}
}
