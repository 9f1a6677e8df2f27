/*
 * Builds each level's objects in code. Register maps the five level names to builder methods, and
 * each builder creates GameObjects, adds the game's components and fills their fields before those
 * components run. Every builder except Splash ends with the same navigation bar from Navigation.
 * Splash also creates the analytics, online-room and billing objects, which then outlive later
 * level loads. Designs and Part are small helpers for sets of materials and for bare mesh parts.
 */
using System.Collections.Generic;
using UnityEngine;

// The game's five levels, as the Unity editor would hold them: which objects carry which scripts,
// with their inspector values
public static class Levels
{
	public static void Register(AppStore appStore)
	{
		// The lambda captures the store, so only Splash receives it, and it receives it each time
		// that level is built.
		Engine.levels["Splash"] = () => Splash(appStore);
		Engine.levels["Game"] = Game;
		Engine.levels["Settings"] = Settings;
		Engine.levels["Instructions"] = Instructions;
		Engine.levels["About"] = About;
	}

	static void Splash(AppStore appStore)
	{
		GameObject intro = new GameObject("Intro");
		intro.AddComponent<AudioSource>().clip = new AudioClip { name = "IntroSound", length = 4 };
		PlayIntroSound splash = intro.AddComponent<PlayIntroSound>();
		splash.appStore = appStore;
		splash.skinrest = new GUISkin("skinrest");
		splash.CustomText = new GUIStyle { name = "CustomText" };

		// these live on through every level
		GameObject radio = new GameObject("RadioStation");
		radio.AddComponent<Analytiks>();
		// Without DontDestroyOnLoad these three objects would be destroyed when the next level
		// replaces the scene.
		Object.DontDestroyOnLoad(radio);
		GameObject room = new GameObject("GameRoom");
		room.AddComponent<GUIQuabetix>();
		Object.DontDestroyOnLoad(room);
		GameObject billing = new GameObject("Billing");
		billing.AddComponent<UnibillHelper>();
		Object.DontDestroyOnLoad(billing);
	}

	static void Game()
	{
		GameObject board = new GameObject("Board");
		// Each list holds five materials, and all tiles share the same three lists.
		Material[] baseDesigns = Designs("TileBase"), num1Designs = Designs("TileNumbers1"), num2Designs = Designs("TileNumbers2");
		// A single three-slot array is shared by every tile, not one array per tile.
		Material[] tileMaterials = new Material[3];
		for (int i = 0; i < GUISettings.iSetSize; i++) {
			GameObject tile = new GameObject(GUISettings.strTileName + i);
			tile.transform.parent = board.transform;
			// Lays the tiles out in rows of ten, with x running from -9 to 9 in steps of 2 and z
			// moving by 4 per row. Tile 23, for example, gets x = 3*2-9 = -3 and z = 2*4-8 = 0.
			tile.transform.position = new Vector3(i % 10 * 2 - 9, 0, i / 10 * 4 - 8);
			tile.AddComponent<MeshRenderer>();
			ChangeTileStyle style = tile.AddComponent<ChangeTileStyle>();
			style.baseDesigns = baseDesigns;
			style.num1Designs = num1Designs;
			style.num2Designs = num2Designs;
			style.myMatArray = tileMaterials;
		}

		GameObject table = new GameObject("Table");
		ChangeTableStyle tableStyle = table.AddComponent<ChangeTableStyle>();
		tableStyle.Mesa = Part("Mesa");
		tableStyle.Logo = Part("Logo");
		tableStyle.tableDesigns = Designs("Table");
		tableStyle.logoDesigns = Designs("Logo");

		GameObject cam = new GameObject("Main Camera");
		cam.AddComponent<Camera>();
		// The camera sits 40 up and 23 back, tilted 60 degrees down, and orbits the board it is
		// given as its target.
		cam.transform.position = new Vector3(0, 40, -23);
		cam.transform.eulerAngles = new Vector3(60, 0, 0);
		cam.AddComponent<CameraControl>().target = board.transform;

		GameObject trial = new GameObject("TrialControl");
		trial.AddComponent<AudioSource>().clip = new AudioClip { name = "CoinSound", length = 1 };
		trial.AddComponent<TrialControl>().board = board.transform;
		Navigation();
	}

	static void Settings()
	{
		GameObject settings = new GameObject("Settings");
		GUISettings gui = settings.AddComponent<GUISettings>();
		gui.skinLeft = new GUISkin("skinLeft");
		gui.skinCenter = new GUISkin("skinCenter");
		gui.skinRight = new GUISkin("skinRight");
		gui.skinAlone = new GUISkin("skinAlone");
		gui.skinTop = new GUISkin("skinTop");
		gui.skinMiddle = new GUISkin("skinMiddle");
		gui.skinBottom = new GUISkin("skinBottom");
		gui.skinRest = new GUISkin("skinRest");
		gui.skinArrowLeft = new GUISkin("skinArrowLeft");
		gui.skinArrowRight = new GUISkin("skinArrowRight");
		gui.skinFrame = new GUISkin("skinFrame");
		gui.skinOnlineStatus = new GUISkin("skinOnlineStatus");
		gui.skinOnlineList = new GUISkin("skinOnlineList");
		gui.skinFlags = new GUISkin[LanguageManager.langNames.Length];
		// One flag skin per language, in langNames order, so flag i belongs to language index i.
		for (int i = 0; i < gui.skinFlags.Length; i++) gui.skinFlags[i] = new GUISkin("flag" + LanguageManager.langNames[i]);
		gui.rendTexture = new RenderTexture { name = "TilePreview" };
		Navigation();
	}

	static void Instructions()
	{
		GUIInstructions gui = new GameObject("Instructions").AddComponent<GUIInstructions>();
		gui.CustomTextBox = new GUIStyle { name = "CustomTextBox" };
		gui.skinrest = new GUISkin("skinrest");
		Navigation();
	}

	static void About()
	{
		// "O2" gives the second O a distinct object name, LetterO2, so each letter can be found by
		// name.
		string[] letters = { "D", "O", "M", "I", "N", "O2" };
		for (int i = 0; i < letters.Length; i++) {
			GameObject letter = new GameObject("Letter" + letters[i]);
			// The six letters stand 2 apart at x = -5, -3, -1, 1, 3 and 5, at height 3.
			letter.transform.position = new Vector3(i * 2 - 5, 3, 0);
			// A new material is made for each letter, so changing one letter's color leaves the
			// others unchanged.
			letter.AddComponent<MeshRenderer>().material = new Material("Letter") { color = new Color(0.8f, 0.1f, 0.1f) };
			letter.AddComponent<LetterAnimation>();
		}
		Navigation();
	}

	static void Navigation()
	{
		GUINavegation nav = new GameObject("Navigation").AddComponent<GUINavegation>();
		nav.skinleft = new GUISkin("skinleft");
		nav.skincenter = new GUISkin("skincenter");
		nav.skinright = new GUISkin("skinright");
		nav.skinalone = new GUISkin("skinalone");
		nav.chatStyle = new GUIStyle { name = "chatStyle" };
	}

	static Material[] Designs(string name)
	{
		List<Material> designs = new List<Material>();
		// Always five designs, named name0 to name4.
		for (int i = 0; i < 5; i++) designs.Add(new Material(name + i));
		return designs.ToArray();
	}

	static Transform Part(string name)
	{
		GameObject part = new GameObject(name);
		part.AddComponent<MeshRenderer>();
		return part.transform;
	}
}
