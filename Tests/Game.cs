/*
 * Base class for the tests. Each test instance gets its own temporary folder, used as both the
 * data path and HOME, and a free loopback port with the servers listening on it; WWW_SERVER points
 * the game at those servers. Dispose shuts the servers down and clears the variable. Start resets
 * static flags that outlive a test instance before starting the host. Click finds a control drawn
 * in the last frame and clicks its centre.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Servers;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the Player does, on a fresh data folder and home, with the web pointed at
// the stand-in servers on 127.0.0.1
public abstract class Game : IDisposable
{
	protected readonly string folder = Directory.CreateTempSubdirectory("domino").FullName;
	protected StubServers servers;
	protected int port;

	protected Game()
	{
		Application.persistentDataPath = Path.Combine(folder, "data");
		Environment.SetEnvironmentVariable("HOME", folder);
		Application.platform = RuntimePlatform.LinuxPlayer;
		Input.touches = new Touch[0];
		// Port 0 makes the OS choose a free port. The listener is stopped again so the servers can
		// bind that port.
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		servers = new StubServers(port, folder);
		Environment.SetEnvironmentVariable("WWW_SERVER", "http://127.0.0.1:" + port);
	}

	public void Dispose()
	{
		servers.Dispose();
		Environment.SetEnvironmentVariable("WWW_SERVER", null);
	}

	protected void Start(AppStore store = AppStore.Desktop)
	{
		// Statics survive from one test to the next, which is also why parallel test runs are
		// disabled for the assembly.
		GUIQuabetix.allTests = GUIQuabetix.loggedin = GUISettings.onlinemode = false;
		GUIQuabetix.invited = GUIQuabetix.invitedby = string.Empty;
		GUIQuabetix.lastID = "0";
		GUISettings.newVersion = GUISettings.disabled = PlayIntroSound.mobile = false;
		Host.Start(store);
	}

	protected string Do(string command) { return Host.Do(command); }

	protected static Control Drawn(string kind, string text)
	{
		return GUI.drawn.FirstOrDefault(c => c.kind == kind && c.text == text);
	}

	// clicks the middle of a control that the last frame drew
	protected string Click(string kind, string text)
	{
		Control c = Drawn(kind, text);
		Assert.True(c != null, kind + " \"" + text + "\" is not drawn");
		// Clicks the centre of the rectangle; a control at x 100 with width 80 is clicked at x
		// 140.
		return Do("click " + (c.rect.x + c.rect.width / 2) + " " + (c.rect.y + c.rect.height / 2));
	}
}
