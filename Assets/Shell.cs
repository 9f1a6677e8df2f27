using System.Diagnostics;

// Runs a command and returns what it printed
public class Shell {

	public static string shell (string cmd, string args) {
		ProcessStartInfo info = new ProcessStartInfo (cmd, args) { RedirectStandardOutput = true, UseShellExecute = false };
		using (Process process = Process.Start (info)) {
			// Reading before WaitForExit keeps a full output pipe from stalling the process.
			string output = process.StandardOutput.ReadToEnd ();
			process.WaitForExit ();
			return output;
		}
	}
}
