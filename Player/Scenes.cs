/*
 * Registers scene builders with EngineLoop and builds each scene from code. Every builder creates
 * its root inactive, adds components, fills chart and settings fields through shared helpers,
 * wires the UI or inspector values, and only then activates the root, so components start with
 * their fields already set. BuildMain finds the managers to create by reflection over Core's
 * public fields. It stores each new component back into its field before Inspector looks the
 * managers up.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

// The scenes that the code loads by name, built in code: the objects and components each scene would hold,
// with the inspector values that the code cannot run without.
public static class Scenes
{
	public const string Splash = "Splash";
	public const string Main = "Main";

	public static void Register()
	{
		EngineLoop.RegisterScene(Splash, BuildSplash);
		EngineLoop.RegisterScene(Main, BuildMain);
		// The Buffer scene is a single object holding a LevelBuffer component.
		EngineLoop.RegisterScene("Buffer", () => new GameObject("LevelBuffer").AddComponent<LevelBuffer>());
	}

	static void BuildSplash()
	{
		GameObject root = new GameObject("SplashCore");
		// The object stays inactive while components are added, since Unity delays Awake and
		// OnEnable of components on an inactive object until it is activated at the end.
		root.SetActive(false);
		root.AddComponent<SplashCore>();
		GlobalSettingsManager settings = root.AddComponent<GlobalSettingsManager>();
		Settings(settings);
		root.AddComponent<SplashProgressManager>();
		FillCharts(root.AddComponent<SplashChartDataManager>());
		root.AddComponent<SplashManager>();

		GameObject ui = UIRootObject("UI Root (Splash)");
		UI_Splash splash = Child(ui, "UI_Splash").AddComponent<UI_Splash>();
		splash.groupError = Child(splash.gameObject, "groupError");
		splash.labelErrorMessage = Label(splash.groupError, "labelErrorMessage");
		GameObject button = Child(splash.groupError, "btnRetry");
		// The retry button calls BtnClicked_Retry, and the BoxCollider gives the UI camera's
		// raycasts something to hit.
		button.AddComponent<UIButton>().onClick.Add(new EventDelegate(splash.BtnClicked_Retry));
		button.AddComponent<BoxCollider>();
		splash.labelButton = Label(button, "labelButton");
		// The error group starts hidden, so the splash first shows only the progress bar.
		splash.groupError.SetActive(false);
		splash.groupProgressBar = Child(splash.gameObject, "groupProgressBar");
		splash.progressBar = splash.groupProgressBar.AddComponent<UIProgressBar>();
		splash.labelPercentage = Label(splash.groupProgressBar, "labelPercentage");
		splash.labelProgressText = Label(splash.groupProgressBar, "labelProgressText");
		root.SetActive(true);
	}

	static void BuildMain()
	{
		GameObject root = new GameObject("Core");
		root.SetActive(false);
		Core core = root.AddComponent<Core>();
		// Each ManagerBase-typed public instance field that is not marked NonSerialized becomes a
		// new component of that field's type.
		foreach (FieldInfo field in typeof(Core).GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (!typeof(ManagerBase).IsAssignableFrom(field.FieldType) || field.IsNotSerialized) continue;
			GameObject holder = root;
			if (field.FieldType == typeof(NetworkManager))
			{
				// The network manager takes the message handlers that sit on its own object.
				holder = Child(root, "NetworkManager");
				// Every concrete XtHandlerBase subclass in that assembly is added, sorted by name
				// so the component order stays the same each time, and all of them go on before
				// the manager itself.
				foreach (Type handler in typeof(XtHandlerBase).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(XtHandlerBase)) && !t.IsAbstract).OrderBy(t => t.Name))
					holder.AddComponent(handler);
			}
			// All other managers go on the root itself, which is why Inspector can find them with
			// core.GetComponent.
			Component manager = holder.AddComponent(field.FieldType);
			FillCharts(manager);
			if (manager is GlobalSettingsManager settings) Settings(settings);
			// Assigns the new component to the field, so Core's field and the component on the
			// object are the same instance.
			field.SetValue(core, manager);
		}
		Inspector(core);
		root.SetActive(true);
		// ViewLoader.Scene returns a delegate, which is invoked at once, after the root is active.
		ViewLoader.Scene("Scenes/Main")();
	}

	/// <summary>The managers' inspector values that the code cannot run without.</summary>
	static void Inspector(Core core)
	{
		// Core must declare a TouchManager field and a KeyboardManager field so that BuildMain
		// puts both on the root. Otherwise GetComponent returns null and the next assignment
		// fails.
		TouchManager touch = core.GetComponent<TouchManager>();
		touch.touchableLayers = new TouchableLayerList();
		foreach (string layer in new[] { "World", "Interactive", "DenItems", "DenStackables", "EBookComponent" })
			touch.touchableLayers.Add(new TouchableLayer { name = layer });
		touch.touchableLayerModes = new TouchableLayerModeList();
		// Each mode lists the layers it makes touchable, in the order given, and Default is the
		// mode named by defaultTouchableLayerMode.
		touch.touchableLayerModes.Add(Mode("Default", "Interactive", "World", "EBookComponent"));
		touch.touchableLayerModes.Add(Mode("DenEdit", "DenStackables", "DenItems", "Interactive", "World"));
		touch.touchableLayerModes.Add(Mode("EBook", "EBookComponent"));
		touch.defaultTouchableLayerMode = "Default";
		KeyboardManager keyboard = core.GetComponent<KeyboardManager>();
		keyboard.rootPrefab = Resources.Load<GameObject>("UI/Keyboard/UI_Keyboard_Root");
		// The key prefab must carry a UI_Keyboard_Key component, because the field holds that
		// component and not the GameObject.
		keyboard.keyPrefab = Resources.Load<GameObject>("UI/Keyboard/UI_Keyboard_Key").GetComponent<UI_Keyboard_Key>();
		keyboard.builtLayoutPrefab = Resources.Load<GameObject>("UI/Keyboard/UI_Keyboard_Built_Layout");
		keyboard.languageLayoutObjects = new System.Collections.Generic.List<UI_Keyboard_Layout> { Resources.Load<UI_Keyboard_Layout>("UI/Keyboard/UI_Keyboard_Layout_English") };
		// DenItemManager is added here directly instead of through a Core field, with fixed
		// default flooring and wallpaper IDs.
		DenItemManager den = core.gameObject.AddComponent<DenItemManager>();
		den.defaultFlooring = "32010";
		den.defaultWallpaper = "32011";
		// The placement object is a local child of Core, holds a MeshRenderer and starts inactive.
		den.PlacementObject = new GameObject("DenPlacement");
		den.PlacementObject.transform.SetParent(core.transform, false);
		den.PlacementObject.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
		den.PlacementObject.SetActive(false);
	}

	/// <summary>
	/// Builds a mode from its name and layer names in argument order; for example, Mode("EBook",
	/// "EBookComponent") has one layer.
	/// </summary>
	static TouchableLayerMode Mode(string name, params string[] layers)
	{
		TouchableLayerMode mode = new TouchableLayerMode { name = name, layers = new TouchableLayerModeLayerList() };
		foreach (string layer in layers) mode.layers.Add(new TouchableLayerModeLayerItem { name = layer });
		return mode;
	}

	/// <summary>The inspector values of the global settings: the build, the version the charts require, the levels.</summary>
	static void Settings(GlobalSettingsManager settings)
	{
		// These are fixed values, and the login and start levels share one level ID.
		settings.version = "1.0";
		settings.currentBuild = "Dev";
		settings.loginLevelID = "1470";
		settings.startLevelID = "1470";
		settings.startAvatarID = "2034";
	}

	/// <summary>Chart fields hold chart assets in the scene: each gets its chart object.</summary>
	static void FillCharts(Component manager)
	{
		// DeclaredOnly limits the loop to fields declared on the manager's own class, leaving out
		// inherited ones.
		foreach (FieldInfo field in manager.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
		{
			// Skips fields that already hold a value and fields whose type has no public field
			// named initMode, which is how a chart type is recognised here.
			if (field.GetValue(manager) != null || field.FieldType.GetField("initMode") == null) continue;
			// ScriptableObject types must be made with CreateInstance. Any other chart type is
			// built with Activator, which needs a public parameterless constructor.
			field.SetValue(manager, typeof(ScriptableObject).IsAssignableFrom(field.FieldType)
				? ScriptableObject.CreateInstance(field.FieldType) : Activator.CreateInstance(field.FieldType));
		}
	}

	static GameObject UIRootObject(string name)
	{
		GameObject ui = new GameObject(name);
		ui.AddComponent<UIRoot>();
		ui.AddComponent<UIPanel>();
		Child(ui, "Camera").AddComponent<Camera>().gameObject.AddComponent<UICamera>();
		return ui;
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		// With worldPositionStays false, the new object's local position, rotation and scale keep
		// their defaults under the parent.
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	static UILabel Label(GameObject parent, string name) { return Child(parent, name).AddComponent<UILabel>(); }
}
