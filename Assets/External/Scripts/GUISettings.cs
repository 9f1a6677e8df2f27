/*
 * Builds a three-page settings screen with Unity's immediate-mode GUI and keeps each choice in a
 * static field, so the value outlives this component and can be read without a reference to it.
 * Update and the horizontal scroll wheel in OnGUI move settingsGroup between pages 0 and 2. Any
 * change of page starts AnimateGroup, which eases groupOffset so that one wide GUI group slides
 * sideways to show that page. OnGUI redraws everything each frame: the style choices, the play
 * mode with local seats or online login, invitations and the friends list, difficulty, the
 * options, the page arrows and the language flags. Online actions go through GUIQuabetix's static
 * state and coroutines, and a changed language is loaded through LanguageManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable()]
public class GUISettings : MonoBehaviour
{
	/// <summary>
	/// Skins are swapped in before each control. skinTop, skinMiddle and skinBottom style the
	/// stacked single-cell grids that act as radio buttons. The arrow skins style the page arrows,
	/// and the frame and online skins style the friends panel.
	/// </summary>
	public GUISkin skinLeft, skinCenter, skinRight, skinAlone, skinTop, skinMiddle, skinBottom, skinRest, skinArrowLeft, skinArrowRight, skinFrame, skinOnlineStatus, skinOnlineList;
	public bool manageSettings = false;
	public SET_TYPE setType;
	public PLAYER_RACK_COUNT rackCount;
	public PLAYERS_TURN_ORDER turnOrder;
	public TOTAL_PLAYERS playerCount;
	public TILE_MATERIAL tileAppearance;
	/// <summary>
	/// Cycled through 0 to 4 by the Tiles and Table buttons in OnGUI.
	/// </summary>
	[NonSerialized()] public static int tileType;
	[NonSerialized()] public static int tableType;
	/// <summary>
	/// Largest pip count of the set. OnGUI keeps it at 6 or 9 as 6 + 3 * selSetType, and Start
	/// reverses that formula to pick the grid cell.
	/// </summary>
	[NonSerialized()] public static int iSetType = 6;
	/// <summary>
	/// Tile count of a double-n set, (n + 1)(n + 2) / 2, which is 28 for 6 and 55 for 9.
	/// </summary>
	[NonSerialized()] public static int iSetSize = 28;
	/// <summary>
	/// Starting hand size, kept in 3..7 by the slider in OnGUI. rackCounts[iRackCount - 3] gives
	/// its label.
	/// </summary>
	[NonSerialized()] public static int iRackCount = 5;
	[NonSerialized()] public static bool isOrderClockwise = true;
	[NonSerialized()] public static bool showOtherPlayersTiles = true;
	/// <summary>
	/// OnGUI sets this to 2 + 2 * selPlayerCounts and then forces 2 for online mode, so the values
	/// are 2, 4 and 2 again.
	/// </summary>
	[NonSerialized()] public static int iPlayerCount = 2;
	[NonSerialized()] public static bool suppressBotLog = true;
	public float distanceBetweenTiles = 1.0f;
	[NonSerialized()] public static float distBetweenTiles = 1.0f;
	public bool enableBotPlayers = true;
	[NonSerialized()] public static bool keepStealing;
	/// <summary>
	/// Both volumes are set by sliders that range from 0 to 1.
	/// </summary>
	[NonSerialized()] public static float volumeFX = 1.0f;
	[NonSerialized()] public static float volumeBG = 0.5f;
	
	// String constants
	// These constants should be used to ensure a unique name so that a tile object can be
	// referenced in game by the tile object script.
	[NonSerialized()] public static String strTileName = "TileObj";
	// This constants should be used to ensure a correct reference
	// for the first, initial and last indicators.
	[NonSerialized()] public static String strFirstIndName = "First_Indicator";
	[NonSerialized()] public static String strInitialTileIndName = "Initial_Tile_Indicator";
	[NonSerialized()] public static String strLastTileIndName = "Last_Tile_Indicator";
	
	// Vector constants
	[NonSerialized()] public static Vector3 tileSize = new Vector3 (0, 0, 0);
	
	
	[NonSerialized()] public static Material tileMaterial;
    public bool lockCamera = false;
    public bool enableSnapEffect;
    public bool alwaysEnableStack = false;
    public bool suppressBotPlayerLog = true;
    public bool viewCasesLog = false;
	
	// Players array.
	[NonSerialized()] public static bool[] players = {true, false, false, false};
	
	// Start a new game control variable.	
	[NonSerialized()] public static bool startNewGame = false;
	
	// Start a new game from zero.
	[NonSerialized()] public static bool fullNewGame = false;
	[NonSerialized()] public static bool showCasesLog = false;
	[NonSerialized()] public static bool netbook = false;
    [NonSerialized()] public static bool lite = false;

    /// <summary>
    /// Virtual screen width. Screens narrower than this, and every mobile screen, are laid out as
    /// if this wide and then scaled down to fit.
    /// </summary>
    [NonSerialized()]
    public static int widthLimit = 1280;

    public RenderTexture rendTexture;

    [NonSerialized()] public static int selDifficulty;
    [NonSerialized()] public static int selSetType;

    /// <summary>
    /// Labels for hand sizes 3 to 7, indexed by iRackCount - 3 and passed to LanguageManager as
    /// text keys.
    /// </summary>
    string[] rackCounts = { "Three", "Four", "Five", "Six", "Seven" };
    [NonSerialized()] public static int selPlayerCounts;

    /// <summary>
    /// Vertical shift added to every control inside the sliding group. Start sets it to 100.
    /// </summary>
    int offy;

    /// <summary>
    /// Needs at least twelve entries, one for each language flag drawn at the end of OnGUI.
    /// </summary>
    public GUISkin[] skinFlags;

    [NonSerialized()] public static bool showInstructions = false;
    [NonSerialized()] public static int defaultLanguage;
    [NonSerialized()] public static string langsVersions;
    /// <summary>
    /// Language seen in the previous frame. A difference from defaultLanguage triggers a reload.
    /// </summary>
    int prevLang;
    [NonSerialized()] public static bool computer2 = false;
    [NonSerialized()] public static bool computer3 = false;
    [NonSerialized()]
    public static bool computer4 = false;
    [NonSerialized()]
    public static bool passAndPlay = false;
    /// <summary>
    /// Size of the drawing area in GUI units, either the real screen or the scaled virtual size.
    /// </summary>
    int maxwidth, maxheight;
    [NonSerialized()] public static bool newVersion = false;
    /// <summary>
    /// Width of the single group that holds all three pages. The pages sit about 1000 units apart
    /// inside it.
    /// </summary>
    int groupwidth = 3000;
    /// <summary>
    /// Horizontal shift of that group, (settingsGroup - 1) * -1000. This gives +1000 for page 0, 0
    /// for page 1 and -1000 for page 2.
    /// </summary>
    int groupOffset;
    /// <summary>
    /// Current page: 0 is style, 1 is play mode and 2 is options. Keys and scroll clamp it to 0..2,
    /// and each page arrow is drawn only where its step stays inside that range.
    /// </summary>
    int settingsGroup = 1;
    /// <summary>
    /// Page recorded in the previous Update. A mismatch starts the slide animation.
    /// </summary>
    int prevGroup;
    bool isMobile;

    [NonSerialized()]
    public static string player1 = string.Empty, player2 = string.Empty;

    [NonSerialized()]
    public static bool fasterRender = false;

    [NonSerialized()]
    public static bool isMyTurn = true;

    [NonSerialized()]
    public static string gameChain;

    [NonSerialized()]
    public static int myturn = 1;

    /// <summary>
    /// Becomes true only when horizontal scroll drops back near zero, so one swipe moves at most
    /// one page.
    /// </summary>
    bool scrollreleased = false;

    string textLabel;

    /// <summary>
    /// While true, the arrow keys and page arrows cannot change the page and the login prompt and
    /// button are greyed out. Scroll-wheel paging and the language flags still work.
    /// </summary>
    [NonSerialized()]
    public static bool disabled = false;

    [NonSerialized()]
    public static bool onlinemode = false;

    /// <summary>
    /// Time of the last click or selection change in the friends list, used to detect a double
    /// click.
    /// </summary>
    float lastClick = 0;

    [NonSerialized()]
    public static bool camLocked = false;
	
	public void Start()
	{
        // Maps stored values back to grid indices: iSetType 6 gives 0 and 9 gives 1; iPlayerCount
        // 2 gives 0 and 4 gives 1.
        selSetType = (iSetType - 6) / 3;
        selPlayerCounts = (iPlayerCount - 2) / 2;

        offy = 100;

        settingsGroup = 1;
        // Page 1 gives an offset of 0, so the play mode page starts centred. prevGroup is still 0,
        // so the first Update starts AnimateGroup, which eases toward that same 0.
        groupOffset = (settingsGroup - 1) * -1000;

        // Mobile players always get the scaled layout in OnGUI, whatever their width.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) isMobile = true;

        // Matching the stored language keeps OnGUI from reloading it on the first frame.
        prevLang = defaultLanguage;
    }
	
	
	public void Update()
	{
        // Each arrow key steps one page. Keys are ignored while disabled is set.
        if (!disabled)
        {
            if (Input.GetKeyDown("left"))
            {
                settingsGroup--;
                if (settingsGroup < 0) settingsGroup = 0;
            }

            if (Input.GetKeyDown("right"))
            {
                settingsGroup++;
                if (settingsGroup > 2) settingsGroup = 2;
            }
        }

        // This check runs after the keys and after any page change made by scroll or arrow buttons
        // in OnGUI, so each change from any source starts one animation here.
        if (prevGroup != settingsGroup) StartCoroutine(AnimateGroup());
        prevGroup = settingsGroup;
	}

    public IEnumerator AnimateGroup()
    {
        // Each frame eases from the current offset toward the target. t = 3.75 * elapsed reaches
        // only 0.75 at the 0.2 s end, so the snap after the loop finishes the move. Quick presses
        // can overlap several runs, but each reads settingsGroup every frame, so they all end on
        // the same target.
        float tTime = Time.time;

        while (Time.time < tTime + 0.2f)
        {
            groupOffset = (int)Mathf.SmoothStep(groupOffset, (settingsGroup - 1) * -1000, 15f / 4 * (Time.time - tTime));
            yield return null;
        }
        groupOffset = (settingsGroup - 1) * -1000;
    }

    public void OnGUI()
    {
        Event e = Event.current;

        // Horizontal scroll beyond ±4 steps one page. scrollreleased then blocks further steps
        // until delta.x returns inside (-1, 1).
        if (e.type == EventType.ScrollWheel)
        {
            if (e.delta.x < -4 && scrollreleased)
            {
                settingsGroup--;
                if (settingsGroup < 0) settingsGroup = 0;
                scrollreleased = false;
            }

            if (e.delta.x > 4 && scrollreleased)
            {
                settingsGroup++;
                if (settingsGroup > 2) settingsGroup = 2;
                scrollreleased = false;
            }

            if (e.delta.x < 1 && e.delta.x > -1) scrollreleased = true;
        }

        maxwidth = Screen.width;
        maxheight = Screen.height;
        // Example: a 640×480 screen gets a scale of 0.5, maxwidth 1280 and maxheight 1280 * 480 /
        // 640 = 960, so every layout number stays that of a 1280-wide screen. The integer division
        // truncates maxheight.
        if (Screen.width < widthLimit || isMobile)
        {
            GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(0, new Vector3(0, 1, 0)), new Vector3(1f * Screen.width / widthLimit, 1f * Screen.width / widthLimit, 1.0f));
            maxwidth = widthLimit;
            maxheight = widthLimit * Screen.height / Screen.width;
        }

        // START LEFT GROUP
        GUI.BeginGroup(new Rect((maxwidth * 0.5f) - (groupwidth * 0.5f) + groupOffset, 0, groupwidth, maxheight));
        // The group is 3000 wide and centred, so x = groupwidth * 0.5 + k lands k units right of
        // screen centre, plus groupOffset. This preview and the buttons beside it (k from about
        // -1360 to -640) come into view on page 0, where the offset is +1000.
        GUI.DrawTexture(new Rect(groupwidth * 0.5f - 1200, (maxheight * 0.5f) - 280 + offy, 350, 350), rendTexture, ScaleMode.StretchToFill, false, 0);
        GUI.skin = skinRest;

        // Each click advances the value through 0, 1, 2, 3, 4 and back to 0.
        if (GUI.Button(new Rect(groupwidth * 0.5f - 1360, (maxheight * 0.5f) - 240 + offy, 120, 60), LanguageManager.GetText("Tiles")))
        {
            tileType++;
            if (tileType > 4) tileType = 0;
        }
        if (GUI.Button(new Rect(groupwidth * 0.5f - 1360, (maxheight * 0.5f) - 160 + offy, 120, 60), LanguageManager.GetText("Table")))
        {
            tableType++;
            if (tableType > 4) tableType = 0;
        }

        GUI.skin = skinTop;
        // Single-cell grids stacked as radio buttons. Cell k is passed selSetType - k and returns
        // 0 only when clicked, so adding k back gives k after a click and leaves the value
        // unchanged otherwise. Example: with selSetType 0 the second grid gets -1; it returns -1
        // if untouched, so 0 stays, or 0 on a click, so the result becomes 1.
        selSetType = GUI.SelectionGrid(new Rect(groupwidth * 0.5f - 780, (maxheight * 0.5f) - 240 + offy, 140, 60), selSetType, new string[] { LanguageManager.GetText("Sixes") }, 1);
        GUI.skin = skinBottom;
        selSetType = 1 + GUI.SelectionGrid(new Rect(groupwidth * 0.5f - 780, (maxheight * 0.5f) - 180 + offy, 140, 60), selSetType - 1, new string[] { LanguageManager.GetText("Nines") }, 1);
        
        // Index 0 gives 6 and index 1 gives 9, which makes the set size 28 or 55.
        iSetType = 6 + 3 * selSetType;

        iSetSize = (iSetType + 1) * (iSetType + 2) / 2;

        GUI.skin = skinRest;
        GUI.Label(new Rect(groupwidth * 0.5f - 350, (maxheight * 0.5f) - 280 + offy, 160, 60), LanguageManager.GetText("SettingsMode"));

        // While logged in, the two local cells are disabled, so only the online cell stays active.
        if (GUIQuabetix.loggedin) GUI.enabled = false;
        GUI.skin = skinTop;
        selPlayerCounts = GUI.SelectionGrid(new Rect(groupwidth * 0.5f - 360, (maxheight * 0.5f) - 240 + offy, 160, 60), selPlayerCounts, new string[] { (LanguageManager.GetText("Two") + " " + LanguageManager.GetText("SettingsPlayers")) }, 1);
        GUI.skin = skinMiddle;
        selPlayerCounts = 1 + GUI.SelectionGrid(new Rect(groupwidth * 0.5f - 360, (maxheight * 0.5f) - 180 + offy, 160, 60), selPlayerCounts - 1, new string[] { (LanguageManager.GetText("Four") + " " + LanguageManager.GetText("SettingsPlayers")) }, 1);
        if (GUIQuabetix.loggedin) GUI.enabled = true;

        GUI.skin = skinBottom;
        // Cells 0, 1 and 2 mean two players, four players and online.
        selPlayerCounts = 2 + GUI.SelectionGrid(new Rect(groupwidth * 0.5f - 360, (maxheight * 0.5f) - 120 + offy, 160, 60), selPlayerCounts - 2, new string[] { LanguageManager.GetText("SettingsOnline") }, 1);

        iPlayerCount = 2 + 2 * selPlayerCounts;
        // Online mode is always a two-player game.
        if (selPlayerCounts == 2) iPlayerCount = 2;

        GUI.skin = skinRest;
        // Local modes show four seats. Seat 0 can only be set to human, and seats 1 to 3 toggle
        // between "Player" (true) and "Computer" (false).
        if (selPlayerCounts < 2)
        {
            GUI.Label(new Rect(groupwidth * 0.5f - 130, (maxheight * 0.5f) - 280 + offy, 160, 60), (passAndPlay ? LanguageManager.GetText("Pass and Play") : LanguageManager.GetText("Single Player")));
            
            if (GUI.Button(new Rect(groupwidth * 0.5f - 130, (maxheight * 0.5f) - 240 + offy, 120, 60), LanguageManager.GetText("Player"))) players[0] = true;
            if (GUI.Button(new Rect(groupwidth * 0.5f + 10, (maxheight * 0.5f) - 240 + offy, 120, 60), (players[1] ? LanguageManager.GetText("Player") : LanguageManager.GetText("Computer")))) players[1] = !players[1];

            // With two players, seats 2 and 3 are still drawn but greyed out.
            if (selPlayerCounts == 0) GUI.enabled = false;
            
            
            if (GUI.Button(new Rect(groupwidth * 0.5f - 130, (maxheight * 0.5f) - 160 + offy, 120, 60), (players[2] ? LanguageManager.GetText("Player") : LanguageManager.GetText("Computer")))) players[2] = !players[2];
            if (GUI.Button(new Rect(groupwidth * 0.5f + 10, (maxheight * 0.5f) - 160 + offy, 120, 60), (players[3] ? LanguageManager.GetText("Player") : LanguageManager.GetText("Computer")))) players[3] = !players[3];
            
            GUI.enabled = true;

            // With two players this is pass-and-play when seat 1 is human. With four players it is
            // pass-and-play when any of seats 1 to 3 is human.
            passAndPlay = selPlayerCounts == 0 ? players[1] : players[1] || players[2] || players[3];
        }
        else
        {
            GUI.skin = skinRest;
            // Alignment is changed on the shared skin, so it is reset to upper left right after
            // the error label.
            GUI.skin.label.alignment = TextAnchor.UpperCenter;

            GUI.Label(new Rect(groupwidth * 0.5f - 400, (maxheight * 0.5f) + 100 + offy, 800, 200), GUIQuabetix.errorstring);

            GUI.skin.label.alignment = TextAnchor.UpperLeft;
            if (!GUIQuabetix.loggedin)
            {
                if (disabled) GUI.enabled = false;
                GUI.Label(new Rect(groupwidth * 0.5f - 100, (maxheight * 0.5f) - 280 + offy, 250, 60), LanguageManager.GetText("SettingsUsernamePassword"));

                // The username and password fields need GUINavegation.unlocked, and the register
                // button is shown only when it is set. The login button is gated by disabled
                // instead.
                if (!GUINavegation.unlocked) GUI.enabled = false;
                GUIQuabetix.username = GUI.TextField(new Rect(groupwidth * 0.5f - 100, (maxheight * 0.5f) - 240 + offy, 200, 60), GUIQuabetix.username);
                GUIQuabetix.password = GUI.PasswordField(new Rect(groupwidth * 0.5f - 100, (maxheight * 0.5f) - 160 + offy, 200, 60), GUIQuabetix.password, '*');
                if (!GUINavegation.unlocked) GUI.enabled = true;
                
                if (disabled) GUI.enabled = false;
                // Until allTests is set, the button runs TestAndLogin; afterwards it runs Login.
                if (!GUIQuabetix.allTests)
                {
                    if (GUI.Button(new Rect(groupwidth * 0.5f - 100, (maxheight * 0.5f) - 80 + offy, 200, 60), LanguageManager.GetText("SettingsCheckLogin"))) StartCoroutine(GUIQuabetix.instance.TestAndLogin());
                }
                else
                {
                    if (GUI.Button(new Rect(groupwidth * 0.5f - 100, (maxheight * 0.5f) - 80 + offy, 200, 60), LanguageManager.GetText("SettingsLogin"))) StartCoroutine(GUIQuabetix.instance.Login());
                }
                if (disabled) GUI.enabled = true;

                if (GUINavegation.unlocked) if (GUI.Button(new Rect(groupwidth * 0.5f - 100, (maxheight * 0.5f) + 0 + offy, 200, 60), LanguageManager.GetText("SettingsRegister"))) Application.OpenURL("http://www.game-portal.example/Forums/Register.html");
            }
            else
            {
                // invitedby and invited both empty means no invitation is pending in either
                // direction, so the friends list is shown.
                if (GUIQuabetix.invitedby == string.Empty && GUIQuabetix.invited == string.Empty)
                {
                    GUI.Label(new Rect(groupwidth * 0.5f - 150, (maxheight * 0.5f) - 280 + offy, 200, 40), LanguageManager.GetText("SettingsOnlinePlayers"));
                    GUI.skin = skinFrame;
                    GUI.Label(new Rect(groupwidth * 0.5f - 150, (maxheight * 0.5f) - 240 + offy, 300, 230), string.Empty);

                    GUI.skin = skinRest;
                    // The content height is 40 units per friend, matching each row of the grids
                    // drawn inside it.
                    GUIQuabetix.scrollViewVector = GUI.BeginScrollView(new Rect(groupwidth * 0.5f - 140, (maxheight * 0.5f) - 222 + offy, 271, 194), GUIQuabetix.scrollViewVector, new Rect(0, 0, 255, GUIQuabetix.friendslist.Length * 40));
                    GUI.skin = skinOnlineStatus;
                    // A blank button sits over the selected row. Clicking it less than 0.4 s after
                    // the last click or selection change invites that friend. Example: selecting a
                    // row at t = 5.0 and clicking it again at 5.3 invites.
                    if (GUI.Button(new Rect(10, GUIQuabetix.selectfriend * 40, 240, 40), string.Empty))
                    {
                        if (!(Time.time - lastClick >= 0.4f)) GUIQuabetix.instance.Invite();
                        lastClick = Time.time;
                    }
                    GUI.skin = skinOnlineList;

                    GUIQuabetix.selectfriend = GUI.SelectionGrid(new Rect(0, 0, 255, GUIQuabetix.friendslist.Length * 40), GUIQuabetix.selectfriend, GUIQuabetix.friendslist, 1);
                    GUI.skin = skinOnlineStatus;
                    // The status column overlays the right side of each row. Passing -1 selects no
                    // cell and the return value is dropped, so the column is for display only.
                    GUI.SelectionGrid(new Rect(155, 0, 100, GUIQuabetix.friendslist.Length * 40), -1, GUIQuabetix.statuslist, 1);
                    // Any change of selection restarts the double-click window.
                    if (GUIQuabetix.selectfriend != GUIQuabetix.prevSelectfriend) lastClick = Time.time;
                    GUIQuabetix.prevSelectfriend = GUIQuabetix.selectfriend;
                    GUI.EndScrollView();

                    GUI.skin = skinRest;
                    if (GUI.Button(new Rect(groupwidth * 0.5f - 150, (maxheight * 0.5f) + 20 + offy, 145, 60), LanguageManager.GetText("SettingsInvite"))) GUIQuabetix.instance.Invite();
                    if (GUI.Button(new Rect(groupwidth * 0.5f + 5, (maxheight * 0.5f) + 20 + offy, 145, 60), LanguageManager.GetText("SettingsLogout"))) StartCoroutine(GUIQuabetix.instance.Logout());
                }
                else
                {
                    GUI.skin = skinFrame;
                    GUI.Box(new Rect(groupwidth * 0.5f - 150, (maxheight * 0.5f) - 240 + offy, 300, 240), string.Empty);

                    GUI.skin = skinRest;
                    GUI.Label(new Rect((groupwidth * 0.5f) - 130, (maxheight * 0.5f) - 220 + offy, 240, 200), GUIQuabetix.msgstring);

                    // An empty invited means the invitation came from invitedby, so Yes and No are
                    // offered. Otherwise this side invited someone and can only cancel.
                    if (GUIQuabetix.invited == string.Empty)
                    {
                        if (GUI.Button(new Rect(groupwidth * 0.5f - 100, (maxheight * 0.5f) - 80 + offy, 95, 60), LanguageManager.GetText("Yes")))
                        {
                            // Accepting sets invited to this side's username, so from the next
                            // frame the panel shows the waiting branch. It then starts
                            // Gotoplay(2).
                            StartCoroutine(GUIQuabetix.instance.SendMsg(GUIQuabetix.protocol + " Invitation accepted from " + GUIQuabetix.username + " to " + GUIQuabetix.invitedby));
                            GUIQuabetix.opponent = GUIQuabetix.invitedby;
                            GUIQuabetix.msgstring = "Connecting. Please wait...";
                            GUIQuabetix.invited = GUIQuabetix.username;
                            StartCoroutine(GUIQuabetix.instance.Gotoplay(2));
                        }
                        if (GUI.Button(new Rect(groupwidth * 0.5f + 5, (maxheight * 0.5f) - 80 + offy, 95, 60), LanguageManager.GetText("No")))
                        {
                            // invited is already empty, so clearing invitedby returns the panel to
                            // the friends list next frame.
                            StartCoroutine(GUIQuabetix.instance.SendMsg(GUIQuabetix.protocol + " Invitation denied from " + GUIQuabetix.username + " to " + GUIQuabetix.invitedby));
                            GUIQuabetix.msgstring = string.Empty;
                            GUIQuabetix.invitedby = string.Empty;
                        }
                    }
                    else
                    {
                        if (GUI.Button(new Rect(groupwidth * 0.5f - 60, (maxheight * 0.5f) - 80 + offy, 120, 60), LanguageManager.GetText("Cancel")))
                        {
                            // Clearing both names returns the panel to the friends list next
                            // frame.
                            StartCoroutine(GUIQuabetix.instance.SendMsg(GUIQuabetix.protocol + " Invitation cancelled from " + GUIQuabetix.username + " to " + GUIQuabetix.invited));
                            GUIQuabetix.msgstring = string.Empty;
                            GUIQuabetix.invited = string.Empty;
                            GUIQuabetix.invitedby = string.Empty;
                        }
                    }
                }
            }
        }

        // skipUsers is true when there is a computer seat: seat 1 in either local mode, or seat 2
        // or 3 with four players. Online mode always leaves it false, so difficulty is greyed out
        // there.
        bool skipUsers = false;
        if (selPlayerCounts < 2 && !players[1]) skipUsers = true;
        if (selPlayerCounts == 1) if (!players[2] || !players[3]) skipUsers = true;

        if (!skipUsers) GUI.enabled = false;


        GUI.skin = skinRest;
        GUI.Label(new Rect(groupwidth * 0.5f + 200, (maxheight * 0.5f) - 280 + offy, 160, 40), LanguageManager.GetText("Game Difficulty"));

        GUI.skin = skinTop;
        // Same stacked-cell radio pattern as the set type, with 0, 1 and 2 for the three levels.
        selDifficulty = GUI.SelectionGrid(new Rect(groupwidth * 0.5f + 200, (maxheight * 0.5f) - 240 + offy, 160, 60), selDifficulty, new string[] { LanguageManager.GetText("Beginner") }, 1);
        GUI.skin = skinMiddle;
        selDifficulty = 1 + GUI.SelectionGrid(new Rect(groupwidth * 0.5f + 200, (maxheight * 0.5f) - 180 + offy, 160, 60), selDifficulty - 1, new string[] { LanguageManager.GetText("Intermediate") }, 1);
        GUI.skin = skinBottom;
        selDifficulty = 2 + GUI.SelectionGrid(new Rect(groupwidth * 0.5f + 200, (maxheight * 0.5f) - 120 + offy, 160, 60), selDifficulty - 2, new string[] { LanguageManager.GetText("Advanced") }, 1);


        if (!skipUsers) GUI.enabled = true;
        // END LEFT GROUP

        // START RIGHT GROUP
        GUI.skin = skinRest;
        // The right-page controls sit at k from about 700 to 1280 and come into view on page 2,
        // where the offset is -1000.
        showInstructions = GUI.Toggle(new Rect(groupwidth * 0.5f + 700, (maxheight * 0.5f) - 240 + offy, 300, 60), showInstructions, LanguageManager.GetText("Show Guide"));
        isOrderClockwise = GUI.Toggle(new Rect(groupwidth * 0.5f + 700, (maxheight * 0.5f) - 160 + offy, 300, 60), isOrderClockwise, LanguageManager.GetText("Clockwise Turns"));
        keepStealing = GUI.Toggle(new Rect(groupwidth * 0.5f + 700, (maxheight * 0.5f) - 80 + offy, 300, 60), keepStealing, LanguageManager.GetText("Keep Drawing"));
        fasterRender = GUI.Toggle(new Rect(groupwidth * 0.5f + 700, (maxheight * 0.5f) + offy, 300, 60), fasterRender, LanguageManager.GetText("Faster Render"));

        // The label is drawn before the slider, so during a drag it shows the value from before
        // this frame.
        GUI.Label(new Rect(groupwidth * 0.5f + 1100, (maxheight * 0.5f) - 240 + offy, 280, 50), LanguageManager.GetText("Initial Hand:") + " " + LanguageManager.GetText(rackCounts[iRackCount - 3]) + " " + LanguageManager.GetText("Tiles"));
        // Flooring means 7 is reached only at the slider's right end. The result stays in 3..7,
        // which keeps the rackCounts index in 0..4.
        iRackCount = Mathf.FloorToInt(GUI.HorizontalSlider(new Rect(groupwidth * 0.5f + 1100, (maxheight * 0.5f) - 190 + offy, 180, 40), iRackCount, 3, 7));

        GUI.Label(new Rect(groupwidth * 0.5f + 1100, (maxheight * 0.5f) - 140 + offy, 200, 40), LanguageManager.GetText("Sounds Volume"));
        volumeFX = GUI.HorizontalSlider(new Rect(groupwidth * 0.5f + 1100, (maxheight * 0.5f) - 90 + offy, 180, 40), volumeFX, 0, 1);

        GUI.Label(new Rect(groupwidth * 0.5f + 1100, (maxheight * 0.5f) - 40 + offy, 200, 40), LanguageManager.GetText("Music Volume"));
        volumeBG = GUI.HorizontalSlider(new Rect(groupwidth * 0.5f + 1100, (maxheight * 0.5f) + 10 + offy, 180, 40), volumeBG, 0, 1);
        // END RIGHT GROUP
        GUI.EndGroup();

        // While disabled is set, the page arrows drawn below are greyed out. Enabled is restored
        // before the flags are drawn.
        if (disabled) GUI.enabled = false;

        // START MENUS CONTROLS
        if (settingsGroup == 0)
        {
            // On the first page the left arrow is always disabled, and the right arrow follows
            // disabled.
            GUI.skin = skinArrowLeft;
            GUI.enabled = false;
            if (GUI.Button(new Rect(maxwidth / 2 - 180, 100, 60, 60), string.Empty))
            {
            }
            GUI.enabled = !disabled;
            GUI.Label(new Rect(maxwidth / 2 - 300, 100, 600, 60), LanguageManager.GetText("SettingsStyle"));
            GUI.skin = skinArrowRight;
            if (GUI.Button(new Rect(maxwidth / 2 + 120, 100, 60, 60), string.Empty))
            {
                settingsGroup++;
            }
        }

        // The page blocks are checked in order, so a right click on page 0 also draws page 1's
        // arrows in the same frame. On this middle page both arrows step one page.
        if (settingsGroup == 1)
        {
            textLabel = LanguageManager.GetText("SettingsPlayMode");
            GUI.skin = skinArrowLeft;
            if (GUI.Button(new Rect(maxwidth / 2 - 180, 100, 60, 60), string.Empty))
            {
                settingsGroup--;
            }
            GUI.Label(new Rect(maxwidth / 2 - 300, 100, 600, 60), LanguageManager.GetText("SettingsPlayMode"));
            GUI.skin = skinArrowRight;
            if (GUI.Button(new Rect(maxwidth / 2 + 120, 100, 60, 60), string.Empty))
            {
                settingsGroup++;
            }
        }

        // On the last page the right arrow is always disabled.
        if (settingsGroup == 2)
        {
            GUI.skin = skinArrowLeft;
            if (GUI.Button(new Rect(maxwidth / 2 - 180, 100, 60, 60), string.Empty))
            {
                settingsGroup--;
            }
            GUI.Label(new Rect(maxwidth / 2 - 300, 100, 600, 60), LanguageManager.GetText("SettingsOptions"));
            GUI.skin = skinArrowRight;
            GUI.enabled = false;
            if (GUI.Button(new Rect(maxwidth / 2 + 120, 100, 60, 60), string.Empty))
            {
            }
            GUI.enabled = true;
        }
        // END MENUS CONTROLS
        if (disabled) GUI.enabled = true;

        // Shown only in the local modes. The platform check picks one archive; on Linux it is
        // handed to Shell.shell with xdg-open.
        if (selPlayerCounts < 2 && newVersion)
        {
            GUI.skin = skinRest;
            if (GUI.Button(new Rect((maxwidth * 0.5f) - 130, (maxheight) - 140, 260, 60), LanguageManager.GetText("Download New Version")))
            {
                if (Application.platform == RuntimePlatform.OSXPlayer) Application.OpenURL("http://www.game-portal.example/Domino/downloads/MacOSX/Domino.zip");
                if (Application.platform == RuntimePlatform.WindowsPlayer) Application.OpenURL("http://www.game-portal.example/Domino/downloads/Windows/Domino.zip");
                if (Application.platform == RuntimePlatform.LinuxPlayer) Shell.shell("xdg-open", "http://www.game-portal.example/Domino/downloads/Linux/Domino.zip");
            }
        }

        
        // Twelve flag cells use the same radio pattern, so defaultLanguage ends up in 0..11. Cell
        // k sits 60 units to the right of cell k - 1.
        GUI.skin = skinFlags[0];
        defaultLanguage = GUI.SelectionGrid(new Rect(maxwidth * 0.5f - 360 + 000, maxheight - 60, 60, 60), defaultLanguage, new string[] { string.Empty }, 1);
        GUI.skin = skinFlags[1];
        defaultLanguage = 1 + GUI.SelectionGrid(new Rect(maxwidth * 0.5f - 360 + 060, maxheight - 60, 60, 60), defaultLanguage - 1, new string[] { string.Empty }, 1);
        GUI.skin = skinFlags[2];
        defaultLanguage = 2 + GUI.SelectionGrid(new Rect(maxwidth * 0.5f - 360 + 120, maxheight - 60, 60, 60), defaultLanguage - 2, new string[] { string.Empty }, 1);
        GUI.skin = skinFlags[3];
        defaultLanguage = 3 + GUI.SelectionGrid(new Rect(maxwidth * 0.5f - 360 + 180, maxheight - 60, 60, 60), defaultLanguage - 3, new string[] { string.Empty }, 1);
        GUI.skin = skinFlags[4];
        defaultLanguage = 4 + GUI.SelectionGrid(new Rect(maxwidth * 0.5f - 360 + 240, maxheight - 60, 60, 60), defaultLanguage - 4, new string[] { string.Empty }, 1);
        GUI.skin = skinFlags[5];
        defaultLanguage = 5 + GUI.SelectionGrid(new Rect(maxwidth * 0.5f - 360 + 300, maxheight - 60, 60, 60), defaultLanguage - 5, new string[] { string.Empty }, 1);
        GUI.skin = skinFlags[6];
        defaultLanguage = 6 + GUI.SelectionGrid(new Rect(maxwidth * 0.5f - 360 + 360, maxheight - 60, 60, 60), defaultLanguage - 6, new string[] { string.Empty }, 1);
        GUI.skin = skinFlags[7];
        defaultLanguage = 7 + GUI.SelectionGrid(new Rect(maxwidth * 0.5f - 360 + 420, maxheight - 60, 60, 60), defaultLanguage - 7, new string[] { string.Empty }, 1);
        GUI.skin = skinFlags[8];
        defaultLanguage = 8 + GUI.SelectionGrid(new Rect(maxwidth * 0.5f - 360 + 480, maxheight - 60, 60, 60), defaultLanguage - 8, new string[] { string.Empty }, 1);
        GUI.skin = skinFlags[9];
        defaultLanguage = 9 + GUI.SelectionGrid(new Rect(maxwidth * 0.5f - 360 + 540, maxheight - 60, 60, 60), defaultLanguage - 9, new string[] { string.Empty }, 1);
        GUI.skin = skinFlags[10];
        defaultLanguage = 10 + GUI.SelectionGrid(new Rect(maxwidth * 0.5f - 360 + 600, maxheight - 60, 60, 60), defaultLanguage - 10, new string[] { string.Empty }, 1);
        GUI.skin = skinFlags[11];
        defaultLanguage = 11 + GUI.SelectionGrid(new Rect(maxwidth * 0.5f - 360 + 660, maxheight - 60, 60, 60), defaultLanguage - 11, new string[] { string.Empty }, 1);
        // Only a change from the previous frame starts LoadLanguage, so each pick loads the
        // language once.
        if (defaultLanguage != prevLang) StartCoroutine(LanguageManager.LoadLanguage(defaultLanguage));
        prevLang = defaultLanguage;	
}
}
