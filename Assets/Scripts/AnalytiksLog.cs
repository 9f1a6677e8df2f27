using System;
using System.Collections;
using System.IO;
using UnityEngine;

public partial class Analytiks
{
    // appends a line to the day's log: time, zone, run, session and the event
    public virtual IEnumerator LogEvent(string @event) {
        // The date is taken on every call, so lines written after midnight go to a new file such
        // as Domino_yyyy-MM-dd.log.
        logDate = DateTime.Now.ToString("yyyy-MM-dd");
        timeZone = TimeZoneInfo.Local.StandardName;
        // One tab-separated line per event: time, zone, runs, session, event.
        File.AppendAllText(logspath + separator + gameName + "_" + logDate + ".log", DateTime.Now.ToString("HH:mm:ss") + "\t" + timeZone + "\t" + runs + "\t" + session + "\t" + @event + "\n");
        yield break;
    }

    // logs the device the game runs on
    public virtual IEnumerator reportDevice() {
        // Returns LogEvent's enumerator, so the line is written when the caller starts it.
        return LogEvent("Device " + Application.platform + " " + Screen.width + "x" + Screen.height + " " + SystemInfo.deviceUniqueIdentifier);
    }
}
