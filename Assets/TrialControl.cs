/*
 * Once per scene load, after five seconds and once the board has more than ten children, Update
 * checks GUIAbout.unlocked and GUIAbout.koins: if neither permits play it resets the new-game
 * settings and loads the About scene, otherwise it may start checkPPPRegister. That coroutine
 * posts a form to GUIAbout.thepaddress and parses the reply into an identifier and a count. When
 * the identifier matches this machine and the count is positive, it posts to GUIAbout.theppaddress
 * and, if that succeeds, marks the coin as charged.
 */
using UnityEngine;
using System.Collections;

public class TrialControl : MonoBehaviour
{
	private bool firstpass;
	public Transform board;

	public virtual void Start ()
	{
		firstpass = true;
	}

	public virtual void Update ()
	{
		// firstpass is cleared on the next line, so this check runs only once per script instance.
		if (this.firstpass && Time.timeSinceLevelLoad > 5 && this.board.childCount > 10) {
			this.firstpass = false;
			if (GUIAbout.unlocked || GUIAbout.koins > 0) {				
				if (!GUIAbout.coincharged && GUIAbout.koins > 0) {
					StartCoroutine(checkPPPRegister ());
				}
			} else {
				if (GUISettings.onlinemode && GUIQuabetix.loggedin) {
					GUINavegation.disconnect = true;
				}
				GUISettings.startNewGame = true;
				GUISettings.fullNewGame = true;
				GUISettings.gameChain = string.Empty;
				Application.LoadLevel("About");
			}
		}
	}

	public virtual IEnumerator checkPPPRegister ()
	{
		Debug.Log ("Check Tokens");
		int tempkoins = 0;
		string theresult = string.Empty;
		WWWForm myform = new WWWForm ();
		myform.AddField ("id", "null");
		myform.AddField ("Key", PlayIntroSound.thecode);
		WWW macaddress_post = new WWW (GUIAbout.thepaddress, myform);
		yield return macaddress_post;
		if (!string.IsNullOrEmpty (macaddress_post.error)) {
			theresult = "Error";
		} else {
			theresult = macaddress_post.text;
			if (theresult != null && theresult != string.Empty) {
				// For example, the reply "x<br>AB<br>3" becomes "x>AB>3" and splits into "x", "AB"
				// and "3", giving theresult "AB" and tempkoins 3.
				theresult = theresult.Replace ("<br", string.Empty);
				string[] array = theresult.Split (">" [0]);
				theresult = array [1];
				tempkoins = int.Parse (array [2]);
			}
		}
		if (theresult == null) {
			yield return new WaitForSeconds (2f);
			macaddress_post = new WWW (GUIAbout.thepaddress, myform);
			yield return macaddress_post;
			if (!string.IsNullOrEmpty (macaddress_post.error)) {
				theresult = "Error";
			} else {
				theresult = macaddress_post.text;
				if (theresult != null && theresult != string.Empty) {
					theresult = theresult.Replace ("<br", string.Empty);
					string[] array = theresult.Split (">" [0]);
					theresult = array [1];
					tempkoins = int.Parse (array [2]);
				}
			}
		}
		string[] themacaddress;
		if (theresult == "Error") {
			GUIAbout.koins = 0;
		}
		if (PlayIntroSound.mobile) {
			// On mobile the array holds one null entry, so only the device identifier comparison
			// below can match.
			themacaddress = new string[1];
		} else {
			themacaddress = MacFinder.GetMacAddress ();
		}
		// The reply is upper-cased only for the MAC comparison and is compared unchanged with the
		// device identifier.
		if (Containss (themacaddress, theresult.ToUpper ()) || theresult == SystemInfo.deviceUniqueIdentifier) {
			if (tempkoins < 1) {
				GUIAbout.koins = 0;
			} else {
				myform = new WWWForm ();
				myform.AddField ("id", "null");
				myform.AddField ("Key", PlayIntroSound.thecode);
				macaddress_post = new WWW (GUIAbout.theppaddress, myform);
				yield return macaddress_post;
				if (string.IsNullOrEmpty (macaddress_post.error)) {
					// With tempkoins 3 this stores 2, and only after the second post returns no
					// error.
					GUIAbout.koins = tempkoins - 1;
					GUIAbout.coincharged = true;
					GetComponent<AudioSource>().Play ();
				}
			}
		}
	}

	public virtual bool Containss (string[] arreglo, string palabra)
	{
		// Scans every element and returns true if any equals palabra exactly, with case-sensitive
		// ordinal string equality.
		bool result = false;
		for (int i = 0; i < arreglo.Length; i++) {
			if (arreglo [i] == palabra) {
				result = true;
			}
		}
		return result;
	}
}
