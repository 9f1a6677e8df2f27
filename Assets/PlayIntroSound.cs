/*
 * Runs the intro scene: it plays the intro audio, loads saved settings into the static
 * GUISettings, picks a language, checks a saved email and key code against a server, and on
 * desktop fetches the published version. Awake passes the store choice to GUIAbout first, and
 * Start then resets the version fields and launches InitializeGame, which sets allchecks only at
 * its very end. Update leaves for the next scene once the audio has stopped, allchecks is set and
 * the language has loaded, or after 15 scaled seconds regardless. OnGUI shows the status message
 * and a download button.
 */
using System.Collections;
using UnityEngine;
using System.Security.Cryptography;
using System.Text;

[System.Serializable]
public class PlayIntroSound : MonoBehaviour {

	public GUIStyle CustomText;
	private string messageString = string.Empty;  
	private string theresult;  
	[System.NonSerialized]
	public static string theemail = string.Empty;
	[System.NonSerialized]
	public static string thecode = string.Empty;
	
	[System.NonSerialized]
	public static string gameversion = "13.0.3.0";
	[System.NonSerialized]
	public static string publishedversion;
	
	[System.NonSerialized]
	public static string gameNameKEY = "Domino";
	[System.NonSerialized]
	public static string gameNameURL = "Domino";
	[System.NonSerialized]
	public static string gameNameZIP = "Domino";
	[System.NonSerialized]
	public static string mayorversion;
	[System.NonSerialized]
	public static string publmayorversion;
	public GUISkin skinrest;
	
	[System.NonSerialized]
	public static bool allchecks;
	
	public AppStore appStore;
	[System.NonSerialized]
	public static bool mobile = false;
	
	public virtual void Awake(){
		// The comparison uses enum order: any value above zero and below Web turns unibill on, so
		// zero, Web and anything after Web turn it off.
		if (appStore > 0 && appStore < AppStore.Web)
			GUIAbout.unibill = true;
		else GUIAbout.unibill = false;
		GUIAbout.appStore = appStore;
	}
	
	public virtual void Start () {
		if (Application.platform == RuntimePlatform.Android ||Application.platform == RuntimePlatform.IPhonePlayer)
			mobile = true;
		gameversion = "13.0.3.0";
		mayorversion = "40";
		allchecks = false;
		StartCoroutine (InitializeGame ());
	}

	public virtual IEnumerator InitializeGame (){
		if (!GetComponent<AudioSource> ().isPlaying) {
			GetComponent<AudioSource> ().Play ();
		}

		// Published versions start equal to the local ones, so only the desktop fetch below can
		// make them differ.
		publishedversion= gameversion;
		publmayorversion = mayorversion;
		GUIAbout.coincharged = false;
		theemail = string.Empty;
		thecode = string.Empty;
		GUISettings.tileType = PlayerPrefs.GetInt ("TileType", 0);
		GUISettings.tableType = PlayerPrefs.GetInt ("TableType", 0);
		// This reads SetType with no default (0 when unset) and compares it with the value still
		// in memory before overwriting, so importantChange is raised when they differ.
		if (PlayerPrefs.GetInt ("SetType") != GUISettings.iSetType)
			GUINavegation.importantChange = true;
		GUISettings.iSetType = PlayerPrefs.GetInt ("SetType", 6);
		// Set size is the triangular number (n+1)(n+2)/2 for iSetType n; the default 6 gives 7*8/2
		// = 28.
		GUISettings.iSetSize = (GUISettings.iSetType + 1) * (GUISettings.iSetType + 2) / 2;

		GUISettings.iRackCount = PlayerPrefs.GetInt ("RackCount", 7);
		GUISettings.isOrderClockwise = (PlayerPrefs.GetInt ("CWRotation", 0) == 1);
		GUISettings.iPlayerCount = PlayerPrefs.GetInt ("PlayerCount", 2);
		GUISettings.keepStealing = PlayerPrefs.GetInt ("KeepStealing", 0) == 1;
		GUISettings.showInstructions = PlayerPrefs.GetInt ("ShowInstructions", 1) == 1;

		for (int i = 0; i < GUISettings.players.Length; i++) {
			// Seat 0 defaults to human (1) and the others to CPU (0). A stored 1 for any later
			// seat turns on passAndPlay, which is never cleared here.
			if(i==0) GUISettings.players [i] = (PlayerPrefs.GetInt ("PlayerOrCPU"+i, 1) == 1);
			else GUISettings.players [i] = (PlayerPrefs.GetInt ("PlayerOrCPU"+i, 0) == 1);
			if (PlayerPrefs.GetInt ("PlayerOrCPU"+i) == 1 && i>0)
				GUISettings.passAndPlay = true;
		}
		
		GUISettings.volumeFX = PlayerPrefs.GetFloat ("VolumeFX", 1.0f);
		GUISettings.volumeBG = PlayerPrefs.GetFloat ("VolumeBG", 0.5f);
		GUISettings.fasterRender = PlayerPrefs.GetInt("FasterRender", 0) == 1;
		GUISettings.gameChain = PlayerPrefs.GetString("CurrentState");

		Analytiks.runs = PlayerPrefs.GetInt ("Runs", 0);
		// The launch count is incremented and written back at once.
		Analytiks.runs++;
		PlayerPrefs.SetInt ("Runs", Analytiks.runs);
		Analytiks.totalsessions = PlayerPrefs.GetInt ("TotalSessions", 0);
		
		int systemLanguageIndex =0;
		// Web builds default to index 5 and the others to 0. A system language whose name is in
		// langNames overrides that default, with the last match winning, and a saved Language
		// preference overrides both.
		if(appStore== AppStore.Web) systemLanguageIndex = 5;
		string systemLanguage =Application.systemLanguage.ToString();
		for (int i=0; i<LanguageManager.langNames.Length; i++) {
			if (LanguageManager.langNames[i] == systemLanguage) systemLanguageIndex = i;
		}
		GUISettings.defaultLanguage= PlayerPrefs.GetInt("Language",systemLanguageIndex);
		// Language loading runs as its own coroutine, and Update waits on LanguageManager.allDone
		// rather than on this method.
		StartCoroutine (LanguageManager.LoadLanguage (GUISettings.defaultLanguage));

		string defaultVersions= "Arabic,1\nChinese,1\nEnglish,1\nFrench,1\nGerman,1\nHindi,1\nItalian,1\nJapanese,1\nKorean,1\nPortuguese,1\nRussian,1\nSpanish,1";
		GUISettings.langsVersions = PlayerPrefs.GetString ("LangVersions",defaultVersions);
		// A stored list shorter than 50 characters is replaced by the defaults.
		if (GUISettings.langsVersions.Length < 50) GUISettings.langsVersions = defaultVersions;
		if (GUISettings.langsVersions == null) GUISettings.langsVersions = defaultVersions;
				
		theemail = PlayerPrefs.GetString("Email", string.Empty);
		thecode = PlayerPrefs.GetString("KeyCode", string.Empty);
		// Keeps the intro on screen for at least one scaled second before any network check.
		yield return new WaitForSeconds (1*Time.timeScale); //Minimum time showing the Intro Logo

		// An email of 6 characters or fewer skips every check and leaves the game locked.
		if (theemail.Length > 6) {
			// The code is tried against three generated passwords in turn: subscription, then
			// PayPerPlay, then gameNameKEY. The first match decides which server address and reply
			// format are used.
			string intepass = GUIAbout.generatePassword (theemail, "Subscription");
			WWW wwwing = null;
			string [] tresultsing;
			string fechatime=null;
			string estadodalic = null;
			string[] availables = null;
			WWWForm form = null;
			string[] thecomputers = null;
			// On mobile the list holds one null entry, so only the device identifier can match the
			// reply.
			if (mobile) thecomputers = new string[1];
			else thecomputers = MacFinder.GetMacAddress ();
			if (intepass == thecode) {
				form = new WWWForm();
				form.AddField("id","null");
				form.AddField("Key",thecode);
				wwwing = new WWW(GUIAbout.thesaddress, form);
				yield return wwwing;
				if (!string.IsNullOrEmpty(wwwing.error))theresult = "Error";
				else {
					theresult = wwwing.text;
					if (theresult != null && theresult != string.Empty) {
						theresult = theresult.Replace("<br",string.Empty);
						// After "<br" is removed, the reply is split on '>': field 1 goes to
						// theresult, field 2 to fechatime and field 3 to estadodalic.
						tresultsing = theresult.Split(">"[0]);
						theresult = tresultsing[1];
						fechatime = tresultsing[2];
						estadodalic = tresultsing[3];
					}
				}

				// A single retry, after a 2-second scaled wait, happens only when theresult is
				// still null after the first request.
				if (theresult==null){
					wwwing = new WWW(GUIAbout.thesaddress, form);
					yield return new WaitForSeconds (2*Time.timeScale);
					yield return wwwing;
					if (!string.IsNullOrEmpty(wwwing.error))theresult = "Error";
					else {
						theresult = wwwing.text;
						if (theresult != null && theresult != string.Empty) {
							theresult = theresult.Replace("<br",string.Empty);
							tresultsing = theresult.Split(">"[0]);
							theresult = tresultsing[1];
							fechatime = tresultsing[2];
							estadodalic = tresultsing[3];
						}
					}
				}
				// These are separate ifs rather than an else chain, so more than one can set
				// messageString. Unlocking needs the reply to name one of this machine's
				// uppercased MAC entries or its device identifier, plus the state VALID.
				if (theresult == string.Empty)
					messageString = LanguageManager.GetText("IntroNotRegistered");
				if (theresult == "Error")
					messageString = LanguageManager.GetText("IntroValidate");
				if (Containss(thecomputers, theresult.ToUpper()) || theresult == SystemInfo.deviceUniqueIdentifier)
					if (estadodalic == "EXPIRED")
						messageString = LanguageManager.GetText("IntroExpired");
				if (Containss(thecomputers, theresult.ToUpper()) || theresult == SystemInfo.deviceUniqueIdentifier)
					if (estadodalic == "VALID"){
						GUIAbout.unlocked = true;
						GUIAbout.expiration = fechatime;
					}
				// A reply naming some other machine (anything but Error, empty or Unassigned)
				// shows the IntroComputer message.
				if (theresult != null && theresult != "Error" && !Containss(thecomputers, theresult.ToUpper()) && theresult!= SystemInfo.deviceUniqueIdentifier && theresult != string.Empty && theresult != "Unassigned")
					messageString = LanguageManager.GetText("IntroComputer");
				Debug.Log("Subscription Unlocked: "+GUIAbout.unlocked);
			} else {
				// Coins are zeroed before the PayPerPlay check, so any path that does not grant
				// coins leaves zero.
				GUIAbout.koins = 0;
				string intepas = GUIAbout.generatePassword (theemail, "PayPerPlay");
				if (intepas == thecode) {
					form = new WWWForm();
					form.AddField("id","null");
					form.AddField("Key",thecode);
					wwwing = new WWW(GUIAbout.thepaddress, form);
					yield return wwwing;
					int tenemosfichas=0;
					if (!string.IsNullOrEmpty(wwwing.error))theresult = "Error";
					else {
						theresult = wwwing.text;
						if (theresult != null && theresult != string.Empty) {
							theresult = theresult.Replace("<br",string.Empty);
							availables = theresult.Split(">"[0]);
							theresult = availables[1];
							// Field 2 holds the coin count. It is granted only if field 1 names
							// this machine, and a count below 1 is reset to 0 with the finished
							// message.
							tenemosfichas = int.Parse(availables[2]);
						}
					}

					if (theresult==null){
						wwwing = new WWW(GUIAbout.thepaddress, form);
						yield return new WaitForSeconds (2*Time.timeScale);
						yield return wwwing;
						if (!string.IsNullOrEmpty(wwwing.error))theresult = "Error";
						else {
							theresult = wwwing.text;
							if (theresult != null && theresult != string.Empty) {
								theresult = theresult.Replace("<br",string.Empty);
								availables = theresult.Split(">"[0]);
								theresult = availables[1];
								tenemosfichas = int.Parse(availables[2]);
							}
						}
					}
					if (theresult == string.Empty)
						messageString = LanguageManager.GetText("IntroNotRegistered");
					if (theresult == "Error")
						messageString = LanguageManager.GetText("IntroCoinsValidate");
					if (Containss(thecomputers, theresult.ToUpper()) || theresult == SystemInfo.deviceUniqueIdentifier) {
						GUIAbout.koins = tenemosfichas;
						if (tenemosfichas < 1) { 
							messageString = LanguageManager.GetText("IntroCoinsFinished");
							GUIAbout.koins=0;
						}
					}
					if (theresult != null && theresult != "Error" && !Containss(thecomputers, theresult.ToUpper()) && theresult!= SystemInfo.deviceUniqueIdentifier && theresult != string.Empty && theresult != "Unassigned")
						messageString = LanguageManager.GetText("IntroComputer");
				Debug.Log("Koins Unlocked: "+GUIAbout.koins);
				} else {
					intepas = GUIAbout.generatePassword (theemail, gameNameKEY);
					if (intepas != thecode) {
						GUIAbout.unlocked = false;
						if(!GUIAbout.unibill) messageString = LanguageManager.GetText("IntroEmailKeyCode");
					} else if (Application.platform == RuntimePlatform.OSXDashboardPlayer) {
						GUIAbout.unlocked = true;
					} else {
						form = new WWWForm();
						form.AddField("id","null");
						form.AddField("Game",gameNameKEY);
						form.AddField("Key",thecode);
						wwwing = new WWW(GUIAbout.themaddress, form);
						yield return wwwing;
						if (!string.IsNullOrEmpty(wwwing.error))theresult = "Error";
						else theresult = wwwing.text;
						if (theresult == null){
							wwwing = new WWW(GUIAbout.themaddress, form);
							yield return new WaitForSeconds (2*Time.timeScale);
							yield return wwwing;
							if (!string.IsNullOrEmpty(wwwing.error))theresult = "Error";
							else theresult = wwwing.text;
						}
						if (theresult == string.Empty){
							messageString = LanguageManager.GetText("IntroNotRegistered");
							GUIAbout.unlocked = false;
						}
						// In this branch a request error unlocks, unlike in the other two
						// branches. An empty reply, or one naming another machine, locks.
						if (theresult == "Error") GUIAbout.unlocked = true;
						if (Containss(thecomputers, theresult.ToUpper()) || theresult == SystemInfo.deviceUniqueIdentifier) GUIAbout.unlocked = true;
						if (theresult != null && theresult != "Error" && !Containss(thecomputers, theresult.ToUpper()) && theresult != SystemInfo.deviceUniqueIdentifier && theresult != string.Empty && theresult != "Unassigned"){
							messageString = LanguageManager.GetText("IntroComputer");
							GUIAbout.unlocked = false;
						}
					}
				}
			}
		} else GUIAbout.unlocked = false;
		// Only desktop builds fetch the published version and major version. A failed request
		// keeps the local values, so no download prompt appears.
		if (appStore == AppStore.Desktop) {
			WWW wwwing2 = new WWW ("http://www.quabetix.com/"+gameNameURL+"/downloads/version.txt");
			yield return wwwing2;
			if (string.IsNullOrEmpty(wwwing2.error)) PlayIntroSound.publishedversion = wwwing2.text;
			wwwing2 = new WWW ("http://www.quabetix.com/"+gameNameURL+"/downloads/mayorversion.txt");
			yield return wwwing2;
			if (string.IsNullOrEmpty(wwwing2.error)) PlayIntroSound.publmayorversion = wwwing2.text;
		}
		// Set only after whichever branch ran has finished; Update waits for this flag.
		allchecks = true;
	}

	public virtual void OnGUI ()
	{
		int w= Screen.width;
		int h= Screen.height;
		
		if (Screen.width < GUISettings.widthLimit){
			// Same uniform down-scaling as the other screens, applied only when the screen is
			// narrower than widthLimit.
			GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(0, new Vector3(0, 1, 0)), new Vector3(1f * Screen.width / GUISettings.widthLimit, 1f * Screen.width / GUISettings.widthLimit, 1));
			w = GUISettings.widthLimit;
			h = GUISettings.widthLimit * Screen.height / Screen.width;
		}
		GUI.skin = skinrest;
		GUI.skin.label.alignment = TextAnchor.UpperCenter;
		GUI.Label (new Rect (w / 2 - 200, h * 0.1f, 400, 50), messageString);
		// Comparison is exact, so any difference in the fetched text counts as a new version.
		// newVersion is set again on every frame while the texts differ.
		if ((appStore == AppStore.Desktop && PlayIntroSound.publmayorversion != PlayIntroSound.mayorversion)) {
			GUISettings.newVersion=true;
			if (GUI.Button (new Rect (w / 2 - 130, h - 80, 260, 60), LanguageManager.GetText ("Download New Version"))) {
				if (Application.platform == RuntimePlatform.OSXPlayer)
					Application.OpenURL ("http://www.quabetix.com/" + gameNameURL + "/downloads/MacOSX/" + gameNameZIP + ".zip");
				if (Application.platform == RuntimePlatform.WindowsPlayer)
					Application.OpenURL ("http://www.quabetix.com/" + gameNameURL + "/downloads/Windows/" + gameNameZIP + ".zip");
				if (Application.platform == RuntimePlatform.LinuxPlayer)
					Shell.shell ("xdg-open","http://www.quabetix.com/" + gameNameURL + "/downloads/Linux/" + gameNameZIP + ".zip");
			}
			
		}
		// The alignment change was made on skinrest's label style, so it is put back after
		// drawing.
		GUI.skin.label.alignment = TextAnchor.UpperLeft;
	}

	public virtual void Update () {
		// Copies the unlock state and store each frame so the navigation code sees results that
		// arrive late.
		GUINavegation.unlocked = GUIAbout.unlocked;
		GUINavegation.appStore = GUIAbout.appStore;
		if (!GetComponent<AudioSource> ().isPlaying && allchecks && LanguageManager.allDone) {
			if (appStore == AppStore.Web && !GUIAbout.unlocked)
				Application.LoadLevel ("About");
			else Application.LoadLevel ("Game");
		}
		// Fallback exit after 15 scaled seconds. Before leaving, a still-locked game whose code
		// matches the gameNameKEY password is unlocked offline, so a matching key still unlocks
		// when the server checks have not finished.
		if (Time.time > 15*Time.timeScale) {
			if(!GUIAbout.unlocked && PlayIntroSound.theemail.Length > 6){
				string intepass= GUIAbout.generatePassword(PlayIntroSound.theemail, gameNameKEY);
				if (intepass == PlayIntroSound.thecode){
					GUIAbout.unlocked = true;
					GUINavegation.unlocked = true;
				}
			}
			if(appStore == AppStore.Web && !GUIAbout.unlocked)
				Application.LoadLevel("About");
			else Application.LoadLevel("Game");
		}
	}

	/// <summary>
	/// Linear scan with exact string equality that keeps going after a match. A null entry never
	/// matches a non-null word, and a null array throws on Length.
	/// </summary>
	public virtual bool Containss(string[] arreglo, string palabra){
		bool encontrada = false;
		for (int cuantos = 0; cuantos < arreglo.Length; cuantos++) {
			if(arreglo[cuantos] == palabra) encontrada = true;
		}
		return encontrada;
	}
}
