/*
 * Runs the online lobby for a two-player domino game over a chat-room style HTTP server, using
 * Unity coroutines and static fields that the menu scripts share. TestAndLogin first checks that a
 * network request succeeds, then starts Login. Login either logs into the forum or picks a random
 * trial name, reads the room roster to refuse a name already present, and registers the player;
 * success starts Beacon. Beacon runs Beam every two seconds, which rebuilds the player and status
 * lists and scans incoming lines for invitations, replies and version mismatches. Invite and
 * SendMsg post those lines, and Gotoplay fills GUISettings and loads the Game scene once a match
 * is agreed.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;
using ArabicSupport;

[System.Serializable]
public class GUIQuabetix : MonoBehaviour
{

static public string username=string.Empty, password=string.Empty;
static public Vector2 scrollViewVector=Vector2.zero;
/// <summary>
/// Status or error line for the GUI; most failure paths set it and then start FadeMessage, which
/// clears it three seconds later.
/// </summary>
static public string errorstring=string.Empty;
static public string msgstring = string.Empty;

static public string userid=string.Empty;
/// <summary>
/// Replaced on every successful poll by the text before the first '^' of the reply, and sent back
/// as ajx_last by Beam and SendMsg.
/// </summary>
static public string lastID="0";

static public string servername="http://www.gameroom.example/Dominoroom/";
// keep it in synch with the chat
static public string protocol="010";

static public string invitedby=string.Empty;
static public string invited=string.Empty;
/// <summary>
/// Sent in front of the username in ajx_name, as "available#" or "playing#"; Beam splits roster
/// entries at '#' and stores this part in statuslist.
/// </summary>
static public string status=string.Empty;
static public string opponent=string.Empty;

static public string gameID = string.Empty;

static public bool loggedin;

/// <summary>
/// Rebuilt by Beam together with statuslist as parallel arrays: index i holds a player name and
/// that player's status. selectfriend indexes both in Invite.
/// </summary>
static public string[] friendslist;
static public string[] statuslist;

static public int selectfriend;
static public int prevSelectfriend;

/// <summary>
/// Set when the roster already holds the chosen username; Login will not register while it is true.
/// </summary>
private bool connected=false;
public float leaveTime=0;

/// <summary>
/// Counts consecutive polls in which the invited player was missing from the roster; on the fourth
/// miss the invitation is dropped.
/// </summary>
private int disconncounter;

static public bool allTests=false;

static public GUIQuabetix instance;
/// <summary>
/// True while a SendMsg request is pending; Gotoplay waits on it before loading the game scene.
/// </summary>
private bool sending = false;

public virtual void Awake()
{
    instance = this;
}

public virtual void Start ()
{
	leaveTime = 0;
	// Locked copies show a placeholder name until Login replaces it with a random trial name.
	if(!GUINavegation.unlocked)username = "Trial Account";
	GUISettings.disabled = false;
	friendslist = new string[0];
	statuslist = new string[0];
}


/// <summary>
/// Only the request's error is checked; the returned text is never read. allTests turns true right
/// after Login starts, not when login succeeds.
/// </summary>
public virtual IEnumerator TestAndLogin()
{
	GUISettings.disabled = true;
	errorstring=LanguageManager.GetText("GUIQuabetixCheckingNetwork");
	allTests=false;
	WWW myPubIPWWW = new WWW ("http://www.gameroom.example/BilliardsRoom/MyIP.php");
	yield return myPubIPWWW;

	if (!string.IsNullOrEmpty(myPubIPWWW.error))
	{
		errorstring=LanguageManager.GetText("Error")+" "+myPubIPWWW.error+" "+LanguageManager.GetText("GUIQuabetixCheckNetwork");
		yield return new  WaitForSeconds(3);
		errorstring=string.Empty;
		GUISettings.disabled = false;
		yield break;
	}

	yield return new  WaitForSeconds(3);
	GUISettings.disabled = false;
	StartCoroutine(Login());
	allTests=true;
}


// in case of online or createon mode
public virtual IEnumerator Gotoplay(int turn)
{
	// turn 1 makes the local user player1 and lets them move first; any other value makes them
	// player2 and waits.
	GUISettings.onlinemode = true;

	if(turn==1)
	{
		GUISettings.player1 = username;
		GUISettings.player2 = opponent;
		GUISettings.isMyTurn = true;
	}else{
		GUISettings.player2 = username;
		GUISettings.player1 = opponent;
		GUISettings.isMyTurn = false;
	}
	GUISettings.startNewGame = true;
	GUISettings.fullNewGame = true;
	GUISettings.myturn =turn;
	// Later polls and messages now carry "playing#", so other clients' Invite refuses this player.
	status="playing#";
	GUINavegation.gamestate = "RESTART";

	while(sending) yield return null;

	// Reached only after the wait on sending, so a line just posted by SendMsg is not cut off by
	// the scene load.
	GUISettings.players[0]=true;
	GUISettings.players[1]=true;
	
	GUISettings.passAndPlay=false;
	Application.LoadLevel("Game");
}


public virtual IEnumerator Login()
{
	status="available#";
	GUISettings.disabled=true;
	if(GUINavegation.unlocked)
	{
		WWWForm loginForm = new WWWForm();
		
		loginForm.AddField("req_username", username);
		loginForm.AddField("req_password", password);

		WWW hs_post = new WWW("https://www.gameroom.example/forum/GameLogin.php", loginForm);
		errorstring=LanguageManager.GetText("Connecting");
		yield return hs_post;
		
		if (!string.IsNullOrEmpty(hs_post.error))
		{
			errorstring=LanguageManager.GetText("Error")+": "+hs_post.error;
			GUISettings.disabled=false;
			loggedin=false;
			StartCoroutine(FadeMessage());
			yield break;
		}else{
			// The forum reply is searched for the literal "NOT AUTHORIZED"; any other reply counts
			// as a valid login.
			if(hs_post.text.IndexOf("NOT AUTHORIZED")>-1)
			{
				errorstring=LanguageManager.GetText("PleaseFill");
				GUISettings.disabled=false;
				loggedin=false;
				StartCoroutine(FadeMessage());
				yield break;
			}else{
				// Polls the room under a fixed checking identity only to read the roster, then
				// requests logout for name 00001.
				WWWForm form = new WWWForm();

				form.AddField( "ajx_user", 1);
				form.AddField( "ajx_name", "checking#quabeTix");
				form.AddField( "ajx_last", 0);
				form.AddField( "ajx_zone", 0);
				form.AddField( "rnd", 36843315);

				WWW hs_check = new WWW( servername+"aroom.php", form);
				yield return hs_check;
				connected=false;
				if (!string.IsNullOrEmpty(hs_check.error))
				{
					errorstring=LanguageManager.GetText("Error")+": "+hs_check.error;
					GUISettings.disabled=false;
					loggedin=false;
					StartCoroutine(FadeMessage());
					yield break;

				}else{
					string hs_str=hs_check.text;
					// Replies look like "57^lines^available#bob*9|playing#ann*4"; two cuts at '^'
					// leave the roster, and the appended '|' closes its last entry.
					hs_str=hs_str.Substring(hs_str.IndexOf("^")+1);
					hs_str=hs_str.Substring(hs_str.IndexOf("^")+1)+"|";
					Array strSplits=new Array();
					// Each pass keeps the text before '*' and drops up to '|': the example yields
					// "available#bob" and "playing#ann", then the empty remainder stops the loop.
					for(;hs_str.Length>1;hs_str=hs_str.Substring(hs_str.IndexOf("|")+1)) strSplits.Push(hs_str.Substring(0,hs_str.IndexOf("*")));
					if(strSplits.length>0)
					{
						for(int i=0;i<strSplits.length;i++)
						{
							string str = strSplits[i] as string;
							if(str.Substring(str.IndexOf("#")+1)==username)connected=true;
						}
					}

					WWW hs_logout = new WWW( servername+"logout.php?name=00001");
					yield return hs_logout;
				}
			}
		}
	}else{
		// Starting true forces at least one pass; names are drawn from Trial100 to Trial999 until
		// one is absent from the roster.
		connected=true;

		while(connected){
			username="Trial"+Random.Range(100,1000);
			WWWForm form2 = new WWWForm();
			form2.AddField( "ajx_user", 1);
			form2.AddField( "ajx_name", "checking#quabeTix");
			form2.AddField( "ajx_last", 0);
			form2.AddField( "ajx_zone", 0);
			form2.AddField( "rnd", 36843315);

			WWW hs_check2 = new WWW( servername+"aroom.php", form2);
			yield return hs_check2;
			connected=false;
			if (!string.IsNullOrEmpty(hs_check2.error))
			{
				errorstring=LanguageManager.GetText("Error")+": "+hs_check2.error;
				GUISettings.disabled=false;
				loggedin=false;
				StartCoroutine(FadeMessage());
				yield break;
				
			}else{
				string hs_str=hs_check2.text;
				hs_str=hs_str.Substring(hs_str.IndexOf("^")+1);
				hs_str=hs_str.Substring(hs_str.IndexOf("^")+1)+"|";
				Array strSplits=new Array();
				for(;hs_str.Length>1;hs_str=hs_str.Substring(hs_str.IndexOf("|")+1)) strSplits.Push(hs_str.Substring(0,hs_str.IndexOf("*")));
				if(strSplits.length>0)
				{
					for(int i=0;i<strSplits.length;i++)
					{
						string str =strSplits[i] as string;
						if(str.Substring(str.IndexOf("#")+1)==username)connected=true;
					}
				}
				
				WWW hs_logout2 = new WWW( servername+"logout.php?name=00001");
				yield return hs_logout2;
			}
		}
	}

	//test if is connected or if is trial
	if(connected==false){
	
		// Registers the player by requesting blab.php with the status prefix and the name.
		WWW hs_login = new WWW( servername+"blab.php?blab_name="+status+username);
		yield return hs_login;
		
		if (!string.IsNullOrEmpty(hs_login.error))
		{
			errorstring=LanguageManager.GetText("Error")+": "+hs_login.error;
			GUISettings.disabled=false;
			loggedin=false;
			StartCoroutine(FadeMessage());
			
		}else{
			string[] strings=hs_login.text .Split('\n');
			// A reply of more than eight lines counts as success, and line index 7 holds the id:
			// "ajx_user=parseInt('482');" becomes "482". Shorter replies are reported as the user
			// being already connected.
			if(strings.Length>8)
			{
				userid=strings[7];
				userid=userid.Replace("ajx_user=parseInt('","");
				userid=userid.Replace("');","");
				loggedin=true;
				errorstring=string.Empty;
				StartCoroutine(Beacon());
	
			}else{
				errorstring=LanguageManager.GetText("UserConnected");
				GUISettings.disabled=false;
				loggedin=false;
				StartCoroutine(FadeMessage());
				
			}
		}
	}else{
		errorstring=LanguageManager.GetText("UserConnected");
		GUISettings.disabled=false;
		loggedin=false;
		StartCoroutine(FadeMessage());
	}
}


/// <summary>
/// Each Beam finishes before the two-second wait, so polls never overlap; an error in Beam clears
/// loggedin and ends the loop.
/// </summary>
public virtual IEnumerator Beacon()
{
	while(loggedin)
	{
		yield return StartCoroutine(Beam());
		yield return new WaitForSeconds(2);
	}
}


public virtual IEnumerator Beam()
{
		
		
	WWWForm form = new WWWForm();
		
	form.AddField( "ajx_user", userid);
	form.AddField( "ajx_name", status + username);
	form.AddField( "ajx_last", lastID);
	form.AddField( "ajx_zone", 0);
	form.AddField( "rnd", 36843314);

	WWW hs_post = new WWW( servername+"aroom.php", form);
	yield return hs_post;
		
	if (!string.IsNullOrEmpty(hs_post.error))
	{
		errorstring=LanguageManager.GetText("Error")+": "+hs_post.error;
		GUISettings.disabled=false;
		loggedin=false;
		StartCoroutine(FadeMessage());
			
	}else{
		string hs_str=hs_post.text;
		// The reply's text before its first '^' becomes the new lastID.
		lastID=hs_str.Substring(0,hs_str.IndexOf("^"));
		hs_str=hs_str.Substring(hs_str.IndexOf("^")+1);
		// The message section between the first and second '^', with '|' appended, is parsed by
		// the loop further down.
		string friends=hs_str.Substring(0,hs_str.IndexOf("^"))+"|";
		hs_str=hs_str.Substring(hs_str.IndexOf("^")+1)+"|";
		Array strSplits=new Array();
		for(;hs_str.Length>1;hs_str=hs_str.Substring(hs_str.IndexOf("|")+1)) 
		{
			// Entries that contain this word, ignoring case, are left out, which hides the
			// checking identity Login uses.
			if(hs_str.Substring(0,hs_str.IndexOf("*")).ToLower().IndexOf("quabetix")<0)
			{
				strSplits.Push(hs_str.Substring(0,hs_str.IndexOf("*")));
			}
		}
		bool invitedIsInList=false;
		if(strSplits.length>0)
		{
			// Arrays are replaced only when at least one entry remains; an empty roster keeps the
			// previous lists.
			friendslist=new string[strSplits.length];
			statuslist=new string[strSplits.length];

			for(int i=0;i<strSplits.length;i++)
			{
				string str=strSplits[i] as string;
				statuslist[i] = str.Substring(0,str.IndexOf("#"));
				friendslist[i] = str.Substring(str.IndexOf("#")+1);
				if(friendslist[i]==username)statuslist[i]="me";
				if(invited!=string.Empty && invited==friendslist[i])invitedIsInList=true;
			}
		}
		// A pending invitation survives three polls without its player before "IsNotOnline" is
		// shown.
		if(invited!=string.Empty && invitedIsInList==false){
			disconncounter=disconncounter+1;
			if(disconncounter>3) 
			{
				errorstring=invited+LanguageManager.GetText("IsNotOnline");
				invited=string.Empty;
				StartCoroutine(FadeMessage());
			}
		}else{
			disconncounter=0;
		}
		// Each entry reads "cmd*status#player*msg|"; for "12*available#ann*010 invitation...|"
		// player is "ann" and msg is the text up to '|'.
		while(friends.Length>1)
		{
			string cmd = friends.Substring(0,friends.IndexOf("*"));
			friends=friends.Substring(friends.IndexOf("*")+1);
			string player = friends.Substring(friends.IndexOf("#")+1,friends.IndexOf("*")-friends.IndexOf("#")-1);
			friends=friends.Substring(friends.IndexOf("*")+1);
			string msg = friends.Substring(0,friends.IndexOf("|"));
			friends=friends.Substring(friends.IndexOf("|")+1);
			string[] matches = msg.Split(' ');
			
			//  to manage users that did not accept
			if(invited==player && msg.IndexOf(protocol+ " Invitation denied from "+invited+" to "+username)>-1)
			{
				errorstring=invited+LanguageManager.GetText("DidNotAccept");
				invited=string.Empty;
				StartCoroutine(FadeMessage());
			}
			
			//  to manage users that cancel their invitation
			if(invitedby==player && msg.IndexOf(protocol + " Invitation cancelled from "+invitedby+" to "+username)>-1)
			{
				errorstring=LanguageManager.GetText("InvitationCancelled")+" "+invitedby;
				invitedby=string.Empty;
				StartCoroutine(FadeMessage());
			}
			
			//  to manage user that accept to play you
			if(invited==player && msg.IndexOf(protocol + " Invitation accepted from "+invited+" to "+username)>-1)
			{
				opponent=invited;
				msgstring=LanguageManager.GetText("Connecting");
				StartCoroutine(Gotoplay(1));
			}
			
			//  to start the game
			if(invited==player && msg.StartsWith(protocol) && msg.IndexOf("invitation to "+username)>-1)
			{
				opponent=invited;
				if(string.Compare(username,opponent)>0)StartCoroutine(Gotoplay(1));
				else StartCoroutine(Gotoplay(2));
			}
			
			//  to receive invitation
			if(invited==string.Empty && invitedby==string.Empty && msg.StartsWith(protocol) && msg.IndexOf("invitation to "+username)>-1)
			{
				invitedby=player;
				msgstring=LanguageManager.GetText("InvitedToPlay")+" "+LanguageManager.GetText("by")+" "+player+" "+LanguageManager.GetText("DoYouWantAccept");
				string[] strGame=matches[6].Split('-');
				GUISettings.iSetType=int.Parse(strGame[0]);
				GUISettings.iSetSize=(GUISettings.iSetType+1)*(GUISettings.iSetType+2)/2;
				GUISettings.selSetType=(GUISettings.iSetType-6)/3;
				GUISettings.keepStealing=(strGame[1]=="True" || strGame[1]== "true");
				GUISettings.iRackCount=int.Parse(strGame[2]);
			}
			
			// to reject invitations while busy with another player
			if(invited != player && invited!=string.Empty || invitedby != player && invitedby!=string.Empty)
			{
				if(msg.StartsWith(protocol) && msg.IndexOf("invitation to "+username)>-1)StartCoroutine(SendMsg(protocol+" Invitation denied from "+username+" to "+player));
			}
			
			if(!msg.StartsWith(protocol) && msg.IndexOf("invitation to "+username)>-1)
			{
				// The reply starts with the sender's own prefix from matches[0], so the sender's
				// client matches it with its own protocol check below.
				StartCoroutine(SendMsg(matches[0]+" Different protocols from "+username+" to "+player));
				if(invited==string.Empty && invitedby==string.Empty)
				{
					errorstring=player+" "+LanguageManager.GetText("SentInvitationDiffVersion");
					StartCoroutine(FadeMessage());
				}
			}
			
			if(invited==player && msg.IndexOf(protocol+" Different protocols from "+invited+" to "+username)>-1)
			{
				errorstring=LanguageManager.GetText("VersionIncompatible");
				invited=string.Empty;
				StartCoroutine(FadeMessage());
			}
		
		// A line from the controller naming this user forces a logout.
		if(player=="quabeTix controller" && msg.IndexOf("Unallowed game version "+username)>-1)
			{
				errorstring=LanguageManager.GetText("Disconnected401");
				invited=string.Empty;
				invitedby=string.Empty;
				StartCoroutine(FadeMessage());
				StartCoroutine(Logout());
			}
		}
	}
}


/// <summary>
/// A failed request is only printed; loggedin is cleared anyway, which ends Beacon.
/// </summary>
public virtual IEnumerator Logout()
{
	WWW hs_out = new WWW( servername+"logout.php?name="+userid);
	yield return hs_out;
	
	if (!string.IsNullOrEmpty(hs_out.error))
	{
		print ("Error: "+hs_out.error);
	}

	GUISettings.disabled=false;
	loggedin=false;

}


/// <summary>
/// Sends the same fields as Beam plus ajx_line, the text other clients receive in their message
/// section.
/// </summary>
public virtual IEnumerator SendMsg(string msg)
{
	sending=true;
	WWWForm form = new WWWForm();
	form.AddField( "ajx_user", userid);
	form.AddField( "ajx_name", status + username);
	form.AddField( "ajx_last", lastID);
	form.AddField( "ajx_zone", 0);
	form.AddField( "rnd", 36843314);
	form.AddField( "ajx_line", msg);
	form.AddField( "ajx_lbiu", "000");
	form.AddField( "ajx_lclr", 0);

	WWW hs_send = new WWW( servername+"aroom.php", form);
	yield return hs_send;
	
	sending=false;
	if (!string.IsNullOrEmpty(hs_send.error))
	{
		errorstring=LanguageManager.GetText("Error")+": "+hs_send.error;
		StartCoroutine(FadeMessage());
	}

}


public virtual void Invite()
{
	errorstring=string.Empty;
	// statuslist keeps the part before '#', so a player advertising "playing#" reads as "playing"
	// here.
	if(friendslist[selectfriend]==username || statuslist[selectfriend]=="playing")
	{
		if(friendslist[selectfriend]==username)errorstring=LanguageManager.GetText("InviteAnother");
		if(statuslist[selectfriend]=="playing")errorstring=LanguageManager.GetText("InviteAnother");
		StartCoroutine(FadeMessage());
	}else{
		StartCoroutine(SendMsg(protocol+" "+"Domino"+" invitation to "+friendslist[selectfriend]+" with "+GUISettings.iSetType+"-"+GUISettings.keepStealing+"-"+GUISettings.iRackCount));
		// Recorded so that Beam can match the reply lines from this player.
		invited =friendslist[selectfriend];
		msgstring=LanguageManager.GetText("WaitingForResponse")+" "+invited;
	}
		
}


/// <summary>
/// Clears whatever error text is showing three seconds after it starts.
/// </summary>
public virtual IEnumerator FadeMessage()
{
	yield return new WaitForSeconds (3);
	errorstring=string.Empty;
}



}
