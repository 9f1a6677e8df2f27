/*
 * Draws the top navigation bar with Unity's immediate-mode GUI in the Game, About, Instructions
 * and Settings scenes, plus a draggable chat window while online. Offline it offers Game/New Game,
 * Settings, Instructions and About buttons and marks the current scene; online it offers Chat and
 * Logout. Chat lines and stop notices are posted to the server as forms, and StopGame also logs
 * out and resets the online flags. SaveState writes the settings to PlayerPrefs and raises
 * importantChange when a game-rule value differs from the stored one.
 */
using UnityEngine;
using System;
using System.Collections;

[System.Serializable]
public class GUINavegation : MonoBehaviour {

	public GUISkin skinleft;
	public GUISkin skincenter;
	public GUISkin skinright;
	public GUISkin skinalone;

	/// <summary>
	/// Set to 60 while the bar is drawn and to 8 otherwise.
	/// </summary>
	public float showNavHeight = 8;
	public GameObject radStation;
	
	/// <summary>
	/// Only hides the bar in the Game scene; the other three scenes always show it.
	/// </summary>
	[NonSerialized] public static bool	showNavigation;
	/// <summary>
	/// Raised by SaveState when a stored game rule changes; cleared when New Game is pressed with
	/// no rule changed since Start.
	/// </summary>
	[NonSerialized] public static bool	importantChange;
	string		gamebuttontitle;
	/// <summary>
	/// StopGame starts coroutines, so a request set through the public static flag is carried out
	/// here on this instance at the next frame.
	/// </summary>
	void Update() {
		if (disconnect)	{ disconnect = false;	StopGame(); }
	}
	/// <summary>
	/// Settings captured in Start; pressing New Game compares the live settings against these to
	/// decide whether a full new game is needed.
	/// </summary>
	int			prevSetType;
	int			prevNumOfPlayers;
	int			prevRackCount;
	bool		prevOrientation;
	bool		prevKeepStealing;
	bool		prevPlayer1;
	bool		prevPlayer2;
	bool		prevPlayer3;
	bool		prevPlayer4;

	int 		maxwidth;
	int 		maxheight;
	bool		isMobile;
	[NonSerialized] public static bool unlocked;
	[NonSerialized] public static AppStore appStore;

	void Start () {
		showNavigation = true;

		// The snapshot is taken once per Start, so later changes in the Settings scene show up as
		// differences.
		prevSetType = GUISettings.iSetType;
		prevNumOfPlayers = GUISettings.iPlayerCount;
		prevRackCount = GUISettings.iRackCount;
		prevOrientation = GUISettings.isOrderClockwise;
		prevKeepStealing = GUISettings.keepStealing;
		prevPlayer1 = GUISettings.players[0];
		prevPlayer2 = GUISettings.players[1];
		prevPlayer3 = GUISettings.players[2];
		prevPlayer4 = GUISettings.players[3];
		radStation = GameObject.Find("RadioStation");
		if (radStation)
			radStation.SendMessage("MssgReceiver", "Load Scene");		

		if (Application.platform == RuntimePlatform.Android ||
		    Application.platform == RuntimePlatform.IPhonePlayer)
			isMobile = true;

		// Narrow or mobile screens use a virtual width of widthLimit; for example, a limit of 800
		// on a 400×300 screen gives maxwidth 800 and maxheight 800*300/400 = 600, using integer
		// division.
		maxwidth = Screen.width;
		maxheight = Screen.height;
		if (Screen.width < GUISettings.widthLimit || isMobile) {
			maxwidth = GUISettings.widthLimit;
			maxheight = GUISettings.widthLimit * Screen.height / Screen.width;
		}
		// Centres the 200×300 chat window in the virtual area.
		chatwindowRect = new Rect( maxwidth/2 - 100, maxheight/2 - 150, 200, 300);
	}

	[NonSerialized] public static string	gamestate = "";
	[NonSerialized] public static string	chatLog = "";
	[NonSerialized] public static bool		showchat;
	public GUIStyle			chatStyle;
	private Rect			chatwindowRect;
	private string			myText = "";
	void OnGUI () {

		// Nothing is drawn for the TresDm store until unlocked is set.
		if (appStore == AppStore.TresDm && !unlocked) return;

		maxwidth = Screen.width;
		maxheight = Screen.height;
		if (Screen.width < GUISettings.widthLimit || isMobile) {
			// Scales both axes by Screen.width/widthLimit (the rotation is the identity), so a
			// layout widthLimit wide exactly fills the screen width.
			GUI.matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.AngleAxis (0, new Vector3 (0, 1, 0)), new Vector3 (1.0f * Screen.width / GUISettings.widthLimit, 1.0f * Screen.width / GUISettings.widthLimit, 1));
			maxwidth = GUISettings.widthLimit;
			maxheight = GUISettings.widthLimit * Screen.height / Screen.width;
		}

		if ((Application.loadedLevelName == "Game" && showNavigation) ||
		    Application.loadedLevelName == "About" ||
		    Application.loadedLevelName == "Instructions" ||
		    Application.loadedLevelName == "Settings")
		{
			showNavHeight = 60;
			if (GUISettings.onlinemode && GUIQuabetix.loggedin) {
				GUI.skin = skinleft;
				// Buttons are 120 wide and centred on maxwidth/2; the left, centre and right skins
				// make them join into one bar.
				if (GUI.Button (new Rect (maxwidth/2 - 120, 0, 120, 60), LanguageManager.GetText("Chat"))) showchat = !showchat;
				GUI.skin = skinright;
				if (GUI.Button (new Rect (maxwidth/2 + 0, 0, 120, 60), LanguageManager.GetText("Logout"))) { StopGame();	Application.LoadLevel("Settings"); }
			} else if (!GUISettings.disabled) {
				if (Application.loadedLevelName == "Game") gamebuttontitle = LanguageManager.GetText("New Game"); else gamebuttontitle = LanguageManager.GetText("Game");
				GUI.skin = skinleft;
				if (GUI.Button (new Rect (maxwidth/2 - 240, 0, 120, 60), gamebuttontitle)) {
					// The localized title tells whether this scene is Game; if any rule or player
					// slot differs from the snapshot, the saved chain is dropped and a full new
					// game is requested.
					if ((gamebuttontitle == LanguageManager.GetText("New Game")) &&
					    (prevSetType != GUISettings.iSetType ||
						prevNumOfPlayers != GUISettings.iPlayerCount ||
						prevRackCount != GUISettings.iRackCount ||
						prevOrientation != GUISettings.isOrderClockwise ||
						prevKeepStealing != GUISettings.keepStealing ||
						prevPlayer1 != GUISettings.players[0] ||
						prevPlayer2 != GUISettings.players[1] ||
						prevPlayer3 != GUISettings.players[2] ||
						prevPlayer4 != GUISettings.players[3])) {
						GUISettings.gameChain = "";
						GUISettings.startNewGame = true;
						GUISettings.fullNewGame = true;
					} else importantChange = false;
					// Saving before leaving a menu scene can raise importantChange again for the
					// Game scene to see.
					if (Application.loadedLevelName != "Game") SaveState(false);
					Application.LoadLevel("Game");
				}
				GUI.skin = skincenter;
				if (GUI.Button (new Rect (maxwidth/2 - 120, 0, 120, 60), LanguageManager.GetText("Settings"))) Application.LoadLevel("Settings");
				GUI.skin = skincenter;
				if (GUI.Button (new Rect (maxwidth/2, 0, 120, 60), LanguageManager.GetText("Instructions"))) Application.LoadLevel("Instructions");
				GUI.skin = skinright;
				if (GUI.Button (new Rect (maxwidth/2 + 120, 0, 120, 60), LanguageManager.GetText("About"))) Application.LoadLevel("About");
				GUI.skin = skincenter;
				// A one-item SelectionGrid with index 0 selected is drawn over the current scene's
				// button so it looks pressed; its return value is ignored.
				if (Application.loadedLevelName == "Settings") GUI.SelectionGrid(new Rect(maxwidth/2 - 120, 0, 120, 60), 0, new string[]{LanguageManager.GetText("Settings")}, 1);
				if (Application.loadedLevelName == "Instructions") GUI.SelectionGrid(new Rect(maxwidth/2, 0, 120, 60), 0, new string[]{LanguageManager.GetText("Instructions")}, 1);
				GUI.skin = skinright;
				if (Application.loadedLevelName == "About") GUI.SelectionGrid(new Rect(maxwidth/2 + 120, 0, 120, 60), 0, new string[]{LanguageManager.GetText("About")}, 1);
			}
		} else showNavHeight = 8;
					
		if (showchat && GUISettings.onlinemode && GUIQuabetix.loggedin) {
			// Resets to the default skin so the window does not inherit the last button skin.
			GUI.skin = null;
			chatwindowRect = GUI.Window(0, chatwindowRect, ChatWindow, LanguageManager.GetText("Chat"));
		}
	}

	void ChatWindow(int windowID) {
		// The unlabeled 10×10 button in the corner closes the window.
		if (GUI.Button(new Rect(5, 5, 10, 10), "")) showchat = false;
		// The log label leaves 90 pixels at the bottom for the input row.
		GUI.Label(new Rect(5, 20, chatwindowRect.width - 10, chatwindowRect.height - 90), chatLog, chatStyle);
		GUI.skin = skinalone;
		myText = GUI.TextField(new Rect(5, chatwindowRect.height - 65, chatwindowRect.width - 90, 60), myText);
		// Empty text is never sent.
		if (GUI.Button(new Rect(chatwindowRect.width - 85, chatwindowRect.height - 65, 80, 60), LanguageManager.GetText("Send")) && (myText != "")) SendChatMsg();
		GUI.skin = null;
		GUI.DragWindow();

		// On mouse release, the window is re-centred if its centre lies outside the screen grown
		// by half the window size on each side; with maxwidth 800 and width 200, the centre x must
		// stay within -100..900.
		if (Input.GetMouseButtonUp (0))
			if (!new Rect (0 - chatwindowRect.width * 0.5f, 0 - chatwindowRect.height * 0.5f, maxwidth + chatwindowRect.width, maxheight + chatwindowRect.height)
			    .Contains (new Vector2 (chatwindowRect.x + chatwindowRect.width * 0.5f, chatwindowRect.y + chatwindowRect.height * 0.5f)))
				chatwindowRect = new Rect (maxwidth * 0.5f - 100, maxheight * 0.5f - 150, 200, 300);
	}

	void SendChatMsg() {
		StartCoroutine(SendMsg("Send Message from " + GUIQuabetix.username + " to " + GUIQuabetix.opponent + " :" + myText));
		
		// The name is padded with spaces and cut to 8 characters, so "Al" becomes "Al      " and
		// longer names are truncated.
		chatLog += "\n" + (GUIQuabetix.username + "        ").Substring(0, 8) + ": " + myText;
		myText = "";
	}


	/// <summary>
	/// Posts one line to aroom.php; a failure is only printed and the local log keeps the line.
	/// </summary>
	public IEnumerator SendMsg(string msg) {
		
		WWWForm form = new WWWForm();
		form.AddField("ajx_user", GUIQuabetix.userid);
		form.AddField("ajx_name", GUIQuabetix.status + GUIQuabetix.username);
		form.AddField("ajx_last", GUIQuabetix.lastID);
		form.AddField("ajx_zone", 0);
		form.AddField("rnd", 36843314);
		form.AddField("ajx_line", msg);
		form.AddField("ajx_lbiu", "000");
		form.AddField("ajx_lclr", 0);
		
		WWW hs_send = new WWW(GUIQuabetix.servername + "aroom.php", form);
		yield return hs_send;
		if(!string.IsNullOrEmpty(hs_send.error))
			print("Error: " + hs_send.error);
	}

	public void StopGame() {
		// The stop notice and the logout run as coroutines, while the flags below are reset at
		// once without waiting for the server.
		StartCoroutine(SendMsg("Stop Game from " + GUIQuabetix.username + " to " + GUIQuabetix.opponent));
		GUIQuabetix.invited = "";
		GUIQuabetix.invitedby = "";
		StartCoroutine(Logout());
		showchat = false;
		GUISettings.selPlayerCounts = 0;
		GUISettings.onlinemode = false;
		GUIQuabetix.loggedin = false;
		GUISettings.disabled = false;
	}

	public IEnumerator Logout() {
		
		// Logout is a plain GET naming the user id in the query string.
		WWW hs_out = new WWW(GUIQuabetix.servername + "logout.php?name=" + GUIQuabetix.userid);
		yield return hs_out;
		if(!string.IsNullOrEmpty(hs_out.error))
			print("Error: " + hs_out.error);
	}

	/// <summary>
	/// Each game-rule value is compared with the stored one before it is overwritten. Booleans are
	/// stored as 0 or 1. GetInt returns 0 for a missing key, so saving a nonzero value for the
	/// first time counts as a change.
	/// </summary>
	public static void SaveState(bool quitting) {
		PlayerPrefs.SetInt("TileType", GUISettings.tileType);
		PlayerPrefs.SetInt("TableType", GUISettings.tableType);
		if (PlayerPrefs.GetInt("SetType") != GUISettings.iSetType) importantChange = true;
		PlayerPrefs.SetInt("SetType", GUISettings.iSetType);
		if (PlayerPrefs.GetInt("RackCount") != GUISettings.iRackCount) importantChange = true;
		PlayerPrefs.SetInt("RackCount", GUISettings.iRackCount);
		if (PlayerPrefs.GetInt("CWRotation") != ((!GUISettings.isOrderClockwise) ? 0 : 1)) importantChange = true;
		PlayerPrefs.SetInt("CWRotation", (!GUISettings.isOrderClockwise) ? 0 : 1);
		if (PlayerPrefs.GetInt("PlayerCount") != GUISettings.iPlayerCount) importantChange = true;
		PlayerPrefs.SetInt("PlayerCount", GUISettings.iPlayerCount);
		if (PlayerPrefs.GetInt("KeepStealing") != ((!GUISettings.keepStealing) ? 0 : 1)) importantChange = true;
		PlayerPrefs.SetInt("KeepStealing", (!GUISettings.keepStealing) ? 0 : 1);
		// Instructions, volumes, rendering and language values are saved without raising
		// importantChange.
		PlayerPrefs.SetInt("ShowInstructions", (!GUISettings.showInstructions) ? 0 : 1);
		for (int i = 0; i < GUISettings.players.Length; i++) {
			if (PlayerPrefs.GetInt("PlayerOrCPU" + i) != ((!GUISettings.players[i]) ? 0 : 1)) importantChange = true;
			PlayerPrefs.SetInt("PlayerOrCPU" + i, (!GUISettings.players[i]) ? 0 : 1);
		}
		PlayerPrefs.SetFloat("VolumeFX", GUISettings.volumeFX);
		PlayerPrefs.SetFloat("VolumeBG", GUISettings.volumeBG);
		PlayerPrefs.SetInt("FasterRender", (!GUISettings.fasterRender) ? 0 : 1);
		PlayerPrefs.SetInt("Language", GUISettings.defaultLanguage);
		PlayerPrefs.SetString ("LangVersions", GUISettings.langsVersions);
		// The serialized game chain is kept so a game can be restored.
		PlayerPrefs.SetString("CurrentState", GUISettings.gameChain);
		PlayerPrefs.Save();
		if (quitting) Application.Quit();
	}

	public static bool disconnect;

	/// <summary>
	/// The quit is cancelled first so the radio station is told and the state is saved;
	/// SaveState(true) then calls Application.Quit itself.
	/// </summary>
	void OnApplicationQuit() {
		Application.CancelQuit();
		if (radStation)
			radStation.SendMessage("MssgReceiver", "Quit Game");
		SaveState(true);
	}

}
