using System.Linq;
using System.Net.NetworkInformation;

// This machine's hardware addresses, as the licence servers name them: "00:1A:2B:3C:4D:5E"
public class MacFinder {

	public static string[] GetMacAddress () {
		// Hex digits are upper-case to match the upper-cased machine that the licence server
		// returns.
		return NetworkInterface.GetAllNetworkInterfaces ()
			.Select (n => string.Join (":", n.GetPhysicalAddress ().GetAddressBytes ().Select (b => b.ToString ("X2"))))
			.Where (a => a.Length > 0).ToArray ();
	}
}
