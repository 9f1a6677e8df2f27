/*
 * Tests the online room. Say posts as another player over HTTP and returns the room's messages.
 * LogIn enters the room from Settings and records the name the game was given. The tests cover
 * invitations in both directions, chat, logout, the trial limit, a missing player, an older
 * protocol number, a dead network and a refused game version. Waits of 2.5 s or more give the game
 * time to poll and see the posted lines.
 */
using System.Collections.Generic;
using System.Net.Http;
using UnityEngine;
using Xunit;

public class OnlineTests : Game
{
	readonly HttpClient http = new HttpClient();
	string me;

	// another player in the room: posts a line, or only polls, and gets every message so far
	string Say(string name, string line = null)
	{
		// The user id is the name's length, so a three-letter name has id 3; the logout request
		// later uses that same id. A last id of 0 asks for every message from the start.
		Dictionary<string, string> form = new Dictionary<string, string> { ["ajx_user"] = name.Length.ToString(), ["ajx_name"] = "available#" + name, ["ajx_last"] = "0" };
		// Without a line, the post only polls the room.
		if (line != null) form["ajx_line"] = line;
		return http.PostAsync("http://127.0.0.1:" + port + "/www.gameroom.example/Dominoroom/aroom.php", new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
	}

	void LogIn()
	{
		// The other player polls once first, so it is already in the room list when the game logs
		// in.
		Say("Bob");
		Start();
		Do("wait 5");
		Click("Button", "Settings");
		Click("SelectionGrid", "Online");
		Click("Button", "Check and Login");
		Do("wait 5");
		me = GUIQuabetix.username;
	}

	[Fact]
	public void InviterGoesIntoGameAsPlayer1WhenAcceptedAndLogsOutFromTheBar()
	{
		LogIn();
		Assert.Matches("^Trial[0-9]{3}$", me);
		Assert.NotNull(Drawn("SelectionGrid", "me"));
		// Two clicks on a player's entry send the invitation, as the next assert shows.
		Click("SelectionGrid", "Bob");
		Click("SelectionGrid", "Bob");
		// The invitation carries the inviter's rules. Compare "9-True-5" below, which gives set
		// type 9, keep stealing and rack count 5.
		Assert.Contains("010 Domino invitation to Bob with 6-False-7", Say("Bob"));
		Assert.NotNull(Drawn("Label", "Waiting for the response of Bob"));
		Say("Bob", "010 Invitation accepted from Bob to " + me);
		Assert.StartsWith("level Game", Do("wait 2.5"));
		Assert.Equal(new[] { me, "Bob" }, new[] { GUISettings.player1, GUISettings.player2 });
		// The inviter becomes player 1 and takes the first turn.
		Assert.Equal(1, GUISettings.myturn);
		Assert.StartsWith("level Settings", Click("Button", "Logout"));
		Assert.Contains("Stop Game from " + me + " to Bob", Say("Bob"));
		Assert.False(GUIQuabetix.loggedin || GUISettings.onlinemode);
	}

	[Fact]
	public void InviteeTakesTheInvitersRulesChatsAndTheTrialLimitDropsTheGame()
	{
		LogIn();
		Say("Carol", "hi");
		Say("Bob", "010 Domino invitation to " + me + " with 9-True-5");
		Do("wait 2.5");
		Assert.NotNull(Drawn("Label", "You are invited to play by Bob Do you want to accept?"));
		// A double-nine set has (9+1)(9+2)/2 = 55 tiles, so a set type of 9 gives a set size of
		// 55.
		Assert.Equal(new[] { 9, 55, 5 }, new[] { GUISettings.iSetType, GUISettings.iSetSize, GUISettings.iRackCount });
		Assert.True(GUISettings.keepStealing);
		Assert.StartsWith("level Game", Click("Button", "Yes"));
		Assert.Contains("010 Invitation accepted from " + me + " to Bob", Say("Bob"));
		Assert.Equal(new[] { "Bob", me }, new[] { GUISettings.player1, GUISettings.player2 });
		Click("Button", "Chat");
		Click("TextField", string.Empty);
		Do("type hello Bob");
		Click("Button", "Send");
		Assert.Contains("Send Message from " + me + " to Bob :hello Bob", Say("Bob"));
		// The trial's time limit ends the game. The game loads About, sends Stop Game to the other
		// player and logs out.
		Assert.StartsWith("level About", Do("wait 5"));
		Assert.Contains("Stop Game from " + me + " to Bob", Say("Bob"));
		Assert.False(GUIQuabetix.loggedin);
	}

	[Fact]
	public void InviterHearsARefusalAPlayerGoneAndItsOwnName()
	{
		LogIn();
		Click("SelectionGrid", "Bob");
		Click("SelectionGrid", "Bob");
		Say("Bob", "010 Invitation denied from Bob to " + me);
		Do("wait 2.5");
		Assert.NotNull(Drawn("Label", "Bob did not accept your invitation."));
		Click("SelectionGrid", "Bob");
		Click("SelectionGrid", "Bob");
		// Removes the other player on the server side. The 9 s wait lets the game's polling notice
		// that the player is gone.
		http.GetAsync("http://127.0.0.1:" + port + "/www.gameroom.example/Dominoroom/logout.php?name=3").Wait();
		Do("wait 9");
		Assert.NotNull(Drawn("Label", "Bob is not online."));
		Do("wait 3");
		// The player returns, so it can be invited again and the invitation then cancelled.
		Say("Bob");
		Do("wait 2.5");
		Click("SelectionGrid", "Bob");
		Click("SelectionGrid", "Bob");
		Click("Button", "Cancel");
		Assert.Contains("010 Invitation cancelled from " + me + " to Bob", Say("Bob"));
		// Inviting oneself is refused with a message.
		Click("SelectionGrid", me);
		Click("SelectionGrid", me);
		Assert.NotNull(Drawn("Label", "Please invite another player."));
	}

	[Fact]
	public void InviteeRefusesIsCancelledAndRefusesOthersWhileBusy()
	{
		LogIn();
		Say("Bob", "010 Domino invitation to " + me + " with 6-False-7");
		Do("wait 2.5");
		Click("Button", "No");
		Assert.Contains("010 Invitation denied from " + me + " to Bob", Say("Bob"));
		Say("Bob", "010 Domino invitation to " + me + " with 6-False-7");
		Do("wait 2.5");
		// While one invitation is still open, an invitation from a second player is denied
		// automatically.
		Say("Carol", "010 Domino invitation to " + me + " with 6-False-7");
		Do("wait 2.5");
		Assert.Contains("010 Invitation denied from " + me + " to Carol", Say("Carol"));
		Say("Bob", "010 Invitation cancelled from Bob to " + me);
		Do("wait 2.5");
		Assert.NotNull(Drawn("Label", "Invitation cancelled by Bob"));
		Assert.Equal(string.Empty, GUIQuabetix.invitedby);
		// A "009" prefix differs from the game's "010", so the invitation is answered with
		// "Different protocols".
		Say("Dave", "009 Domino invitation to " + me + " with 6-False-7");
		Do("wait 2.5");
		Assert.NotNull(Drawn("Label", "Dave sent you an invitation from a different game version."));
		Assert.Contains("009 Different protocols from " + me + " to Dave", Say("Dave"));
	}

	[Fact]
	public void ADeadNetworkIsReportedAndTheControllerDisconnectsAnOldVersion()
	{
		// Nothing listens on loopback port 1, so the login attempt fails at once with a connection
		// error. The variable is restored afterwards.
		System.Environment.SetEnvironmentVariable("WWW_SERVER", "http://127.0.0.1:1");
		Start();
		Do("wait 5");
		Click("Button", "Settings");
		Click("SelectionGrid", "Online");
		Click("Button", "Check and Login");
		Assert.Equal("Error Connection refused (127.0.0.1:1) Check your network connection.", GUIQuabetix.errorstring);
		Assert.False(GUIQuabetix.loggedin);
		System.Environment.SetEnvironmentVariable("WWW_SERVER", "http://127.0.0.1:" + port);
		Do("wait 3");
		Click("Button", "Check and Login");
		Do("wait 5");
		Assert.True(GUIQuabetix.loggedin);
		// A controller message naming this user disconnects it and tells the player to update.
		Say("quabeTix controller", "Unallowed game version " + GUIQuabetix.username);
		Do("wait 2.5");
		Assert.NotNull(Drawn("Label", "Disconnected: this game version is no longer allowed online. Please update."));
		Assert.False(GUIQuabetix.loggedin);
	}
}
