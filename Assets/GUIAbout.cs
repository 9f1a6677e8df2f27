using UnityEngine;

// The licence state that the splash, the trial and the purchases share, and the licence servers
[System.Serializable]
public class GUIAbout : MonoBehaviour {

	[System.NonSerialized]
	public static bool unlocked = false;
	[System.NonSerialized]
	public static int koins = 0;
	[System.NonSerialized]
	public static bool coincharged = false;
	[System.NonSerialized]
	public static string expiration = string.Empty;
	/// <summary>
	/// True for billing-store builds. Set in PlayIntroSound.Awake.
	/// </summary>
	[System.NonSerialized]
	public static bool unibill = false;
	/// <summary>
	/// Copied from the PlayIntroSound component in its Awake.
	/// </summary>
	[System.NonSerialized]
	public static AppStore appStore;
	[System.NonSerialized]
	public static bool showOK = false;
	[System.NonSerialized]
	public static string messageString = string.Empty;

	[System.NonSerialized]
	public static string thesaddress = "http://www.licence-server.example/Licenses/CheckSubscription.php";
	[System.NonSerialized]
	public static string thepaddress = "http://www.licence-server.example/Licenses/CheckTokens.php";
	[System.NonSerialized]
	public static string theppaddress = "http://www.licence-server.example/Licenses/ChargeToken.php";
	[System.NonSerialized]
	public static string themaddress = "http://www.licence-server.example/Licenses/CheckComputer.php";

	// the key of an email for a product: the game, "PayPerPlay" or "Subscription"
	public static string generatePassword (string email, string product) {
		// Trimming and lower-casing the email stops spaces or case from changing the key. The key
		// is the first 20 hex digits, upper-cased, and it is compared with the stored key code.
		return Md5.Md5Sum (email.Trim ().ToLower () + product + "YOUR_LICENSE_KEY_SALT").Substring (0, 20).ToUpper ();
	}
}
