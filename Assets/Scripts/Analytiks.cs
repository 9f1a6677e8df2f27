/*
 * Sets up logging when the game starts and records game events. Start picks a per-platform Logs
 * folder and creates it if needed. The folder path and the path separator go into static fields,
 * so every instance shares them. Start then reads the saved run count and starts coroutines for a
 * "Start Game" event and a device report. MssgReceiver sends each incoming event to LogEvent and
 * counts play sessions.
 */
using System;
using UnityEngine;
using System.IO;

[Serializable]
public partial class Analytiks : MonoBehaviour
{
    //variable declaration
    [NonSerialized] 
	public static int session = 1;
    [NonSerialized]
    public static int totalsessions;
    [NonSerialized] 
	public static int runs = 0;
    [NonSerialized] 
	public static string logDate;
    [NonSerialized] 
	public static string timeZone;
    [NonSerialized] 
	public static bool uploadOk;
    [NonSerialized] 
	public static string logspath;
    [NonSerialized]
    public static string separator;
    [NonSerialized] 
	public static string gameName = "Domino";
    //function start
    public virtual void Start() {
        // Forward slash is the default, and only the Windows player branch replaces it, so paths
        // joined with separator match the platform's style.
        separator = "/";
        // The platform checks are separate ifs. On a platform that matches none of them, logspath
        // keeps its earlier value (null on a first run) and no folder is created.
        if (Application.platform == RuntimePlatform.OSXEditor) {
            logspath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Library/Application Support/quabeTix Games/" + gameName + "/Logs";
            if (!Directory.Exists(logspath)) Directory.CreateDirectory(logspath);
        }
        if (Application.platform == RuntimePlatform.OSXPlayer) {
            logspath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Library/Application Support/quabeTix Games/" + gameName + "/Logs";
            if (!Directory.Exists(logspath)) Directory.CreateDirectory(logspath);
        }
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            // iOS keeps logs under Library/Caches in the personal folder instead of Application
            // Support.
            logspath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Library/Caches") + "/" + gameName + "/Logs";
            if (!Directory.Exists(logspath)) Directory.CreateDirectory(logspath);
        }
        if (Application.platform == RuntimePlatform.Android) {
            logspath = Application.persistentDataPath + "/Logs";
            if (!Directory.Exists(logspath)) Directory.CreateDirectory(logspath);
        }
        if (Application.platform == RuntimePlatform.WindowsPlayer) {
            var path = Application.dataPath;
            // Turning the slashes around keeps the whole path in one style, so "C:/Game/Data"
            // becomes "C:\Game\Data\Logs".
            path = path.Replace(@"/", @"\");

            logspath = path + "\\Logs";
            separator = @"\";
            // Calling CreateDirectory without an Exists check is harmless, because it does nothing
            // when the folder is already there.
            Directory.CreateDirectory(logspath);
        }
        if (Application.platform == RuntimePlatform.LinuxPlayer) {
            logspath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + "/Library/Application Support/quabeTix Games/" + gameName + "/Logs";
            if (!Directory.Exists(logspath)) Directory.CreateDirectory(logspath);
        }
        // If no "Runs" key has been saved yet, the count starts at 0.
        runs = PlayerPrefs.GetInt("Runs", 0);
        StartCoroutine(LogEvent("Start Game"));
        StartCoroutine(reportDevice());
    }
    //function MssgReceiver
    public virtual void MssgReceiver(string @event) {
        // Every event is logged, including ones that do not count as a session.
        StartCoroutine(LogEvent(@event));

        //to count total session in this scene
        if (@event == "Load Scene" && Application.loadedLevelName == "Game") {
            session++;
            totalsessions++;
        }
    }

    public virtual void Main() {

    }
}
