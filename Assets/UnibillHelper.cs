/*
 * Handles in-app purchases through Unibill and checks their receipts. Start subscribes to the
 * biller events and initialises the biller, and a coroutine retries initialisation once after a
 * delay. Completed purchases and restores go to DoubleValidate, which checks the receipt locally
 * for the current store and then posts it to that store's server endpoint; on a "Valid" reply it
 * sets unlock, koins or expiration on GUIAbout and saves a device key to PlayerPrefs. When no
 * usable restored receipt exists, DirectRestore asks a server by device ID instead. The static
 * fields carry shared state: biller readiness, the item list, whether a purchase was started, and
 * a pending deactivation that Update applies.
 */
using System;
using Boo.Lang.Runtime;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography;
using System.Text;
using System.Collections;
using System.Security.Cryptography.X509Certificates;
using UnityScript.Lang;
using UnityBuiltins = UnityScript.Lang.UnityBuiltins;
using UnityEngine;
using Unibill;

[Serializable]
public class UnibillHelper : MonoBehaviour
{
    /// <summary>
    /// Filled from Unibiller.AllPurchasableItems once the biller is ready, and null until then.
    /// Slots are positional: 0 unlocks the full game, 1 buys pay-per-play koins, 2 is the
    /// subscription. DoubleValidate reads all three, so the inventory needs at least three items in
    /// that order.
    /// </summary>
    [NonSerialized]
    public static PurchasableItem[] items;

    /// <summary>
    /// Set to true only by onBillerReady for a non-critical state; DelayedUnibillCheck reads it to
    /// decide whether to retry.
    /// </summary>
    [NonSerialized]
    public static bool IAPready;

    private List<string> iapurchases;

    private List<string> timestamps;

    /// <summary>
    /// One validation endpoint per store, chosen in DoubleValidate by GUIAbout.appStore;
    /// checkdirectaddress is used only by DirectRestore.
    /// </summary>
    private string macvaladdress;

    private string googvaladdress;

    private string amazvaladdress;

    private string samsungvaladdress;

    private string checkdirectaddress;

    /// <summary>
    /// Raised by onAppReceiptRefreshed when a refreshed receipt fails local checking, and consumed
    /// and cleared by Update.
    /// </summary>
    [NonSerialized]
    public static bool doDeactivate;

    private int savedKoins;

    /// <summary>
    /// Sets the endpoint URLs and the RSA public key parts; GoogleValidate places Modulus and
    /// Exponent into an RSAKeyValue XML document as base64 text.
    /// </summary>
    public UnibillHelper()
    {
        iapurchases = new List<string>();
        timestamps = new List<string>();
        macvaladdress = "https://www.validation-server.example/jfnklvaduihwefbffnwk/ValidateReceipt.php";
        googvaladdress = "https://www.validation-server.example/jfnklvaduihwefbffnwk/PlayValidation.php";
        amazvaladdress = "https://www.validation-server.example/jfnklvaduihwefbffnwk/AmazonValidator.php";
        samsungvaladdress = "https://www.validation-server.example/jfnklvaduihwefbffnwk/SamsungValidator.php";
        checkdirectaddress = "https://www.validation-server.example/jfnklvaduihwefbffnwk/SQLCheckDirect.php";
        Modulus = "YOUR_GOOGLE_PLAY_LICENSE_KEY_MODULUS";
        Exponent = "AQAB";
    }

    /// <summary>
    /// Sent as the purchase label for item 0 and as the Game field of the direct restore request.
    /// </summary>
    [NonSerialized]
    public static string gameName = "Domino";

    private string Modulus;

    private string Exponent;

    /// <summary>
    /// onPurchased only validates a completion event while this is true and then clears it, so each
    /// started purchase is validated once.
    /// </summary>
    [NonSerialized]
    public static bool purchaseInitiated;


    /// <summary>
    /// When GUIAbout.unibill is off, the component disables itself so Update never runs. A missing
    /// inventory resource deactivates the whole GameObject.
    /// </summary>
    public virtual void Start()
    {
        enabled = true;
        if (GUIAbout.unibill)
        {
            if (Resources.Load("unibillInventory.json") == null)
            {
                Debug.LogError("You must define your purchasable inventory within the inventory editor!");
                gameObject.SetActive(false);
                return;
            }

            // The handlers are attached before Initialise so that the ready and transaction
            // callbacks reach this object.
            Unibiller.onBillerReady += onBillerReady;
            Unibiller.onTransactionsRestored += onTransactionsRestored;
            Unibiller.onPurchaseFailed += onFailed;
            Unibiller.onPurchaseCompleteEvent += onPurchased;
            Unibiller.onPurchaseDeferred += onDeferred;
            Unibiller.Initialise(null);
            // The coroutine gives initialisation a second chance if onBillerReady has not reported
            // success.
            StartCoroutine(DelayedUnibillCheck());

            // Apple receipt-refresh callbacks exist only on iOS and macOS players, so the
            // extensions are requested only there.
            if (Application.platform==RuntimePlatform.IPhonePlayer || Application.platform==RuntimePlatform.OSXPlayer)
            {
                IAppleExtensions appleextensions = Unibiller.getAppleExtensions();
                appleextensions.onAppReceiptRefreshed += onAppReceiptRefreshed;
                appleextensions.onAppReceiptRefreshFailed += onAppReceiptRefreshFailed;
            }
        }
        else
        {
            enabled = false;
            return;
        }
    }

    /// <summary>
    /// WaitForSeconds counts scaled time, so multiplying by Time.timeScale keeps each wait near
    /// five real seconds. For example, at timeScale 2 it waits 10 scaled seconds, which is 5 real
    /// seconds. At timeScale 0 it does not wait at all. After the first wait it retries Initialise;
    /// after the second it only logs.
    /// </summary>
    public virtual IEnumerator DelayedUnibillCheck()
    {
        yield return new WaitForSeconds(5 * Time.timeScale);
        if (!IAPready)
        {
            Unibiller.Initialise(null);
        }
        yield return new WaitForSeconds(5 * Time.timeScale);
        if (!IAPready)
            Debug.Log("Unibill Unable to Initialize");

    }

    /// <summary>
    /// Deactivation is deferred to a frame outside the Splash scene. Clearing the flag makes it
    /// apply once per request, setting unlocked to false and koins to zero.
    /// </summary>
    public virtual void Update()
    {
        if (doDeactivate && Application.loadedLevelName != "Splash")
        {
            Debug.Log("Invalid Receipt. Full version deactivated.");
            GUIAbout.unlocked = false;
            GUIAbout.koins = 0;
            doDeactivate = false;
        }
    }
    /// <summary>
    /// Only for the iOS App Store setting is the refreshed receipt re-checked, using AppleValidate.
    /// A failed check does not act at once; it sets doDeactivate for Update.
    /// </summary>
    public virtual void onAppReceiptRefreshed(string refReceipt)
    {
        Debug.Log("App receipt refreshed");
        if ((GUIAbout.appStore == AppStore.AppleAppStore) && (!(AppleValidate(refReceipt))))
        {
            doDeactivate = true;//DEACTIVATE FULL VERSION
        }
    }

    public virtual void onAppReceiptRefreshFailed()
    {

    }

    /// <summary>
    /// Any state other than CRITICAL_ERROR counts as ready, including states with warnings, and
    /// publishes the item list.
    /// </summary>
    public virtual void onBillerReady(UnibillState state)
    {
        Debug.Log("onBillerReady: " + state);
        if (state !=  UnibillState.CRITICAL_ERROR)
        {
            IAPready = true;
            items = Unibiller.AllPurchasableItems;
        }
        else
            Debug.Log("UnibillState CRITICAL_ERROR");

    }

    /// <summary>
    /// An already unlocked game, or a positive koin balance, makes a restore unnecessary and only
    /// shows a message. Otherwise only item 0 is looked at. If the restore succeeded and item 0 has
    /// a purchase count and a non-empty receipt, that receipt goes through DoubleValidate with
    /// restore set to true. In every other case it falls back to the server lookup in
    /// DirectRestore. Indexing items assumes onBillerReady has already run.
    /// </summary>
    public virtual void onTransactionsRestored(bool success)
    {
        Debug.Log("Transactions restored. " + success);
        if (GUIAbout.unlocked || (GUIAbout.koins > 0))
        {
            GUIAbout.showOK = true;
            GUIAbout.messageString = LanguageManager.GetText("IAPRestoreNotNecessary");
        }
        else
        {
            if (success && (Unibiller.GetPurchaseCount(items[0]) > 0) && items[0].receipt != string.Empty && items[0].receipt != null)
            {
                StartCoroutine(DoubleValidate(items[0].receipt, items[0].LocalId, true));
            }
            else
            {

                StartCoroutine(DirectRestore());
            }
        }
    }

    /// <summary>
    /// Receipts are taken from the event rather than from the item, and the restore flag is false
    /// for a fresh purchase.
    /// </summary>
    public virtual void onPurchased(PurchaseEvent e)
    {

        Debug.Log("Purchase OK: " + e.PurchasedItem.LocalId + "  " + purchaseInitiated);
        if (purchaseInitiated == true)
        {
            StartCoroutine(DoubleValidate(e.Receipt, e.PurchasedItem.LocalId, false));
            purchaseInitiated = false;
        }
    }

    public virtual void onCancelled(PurchasableItem item)
    {
        GUIAbout.messageString = LanguageManager.GetText("IAPPurchaseCancelled");
        GUIAbout.showOK = true;

    }

    public virtual void onDeferred(PurchasableItem item)
    {
        GUIAbout.messageString = LanguageManager.GetText("IAPDeferred");
        GUIAbout.showOK = true;

    }

    /// <summary>
    /// Maps the failure reason's ordinal, 0 through 7, to a localised message. For example, ordinal
    /// 6 selects IAPPaymentDeclined. For any other ordinal, messageString keeps its previous value,
    /// and the dialog opens only if that value is non-empty.
    /// </summary>
    public virtual void onFailed(PurchaseFailedEvent e)
    {

        Debug.Log("Purchase failed: " + e.Reason);
        switch (UnityBuiltins.parseInt((int)e.Reason))
        {
            case 0:
                GUIAbout.messageString = LanguageManager.GetText("IAPSystemNotReady");
                break;
            case 1:
                GUIAbout.messageString = LanguageManager.GetText("IAPSystemNotAvailable");
                break;
            case 2:
                GUIAbout.messageString = LanguageManager.GetText("IAPPressRestore");
                break;
            case 3:
                GUIAbout.messageString = LanguageManager.GetText("IAPItemNotAvailable");
                break;
            case 4:
                GUIAbout.messageString = LanguageManager.GetText("IAPInvalidReceipt");
                break;
            case 5:
                GUIAbout.messageString = LanguageManager.GetText("IAPPurchaseCancelled");
                break;
            case 6:
                GUIAbout.messageString = LanguageManager.GetText("IAPPaymentDeclined");
                break;

            case 7:
                GUIAbout.messageString = LanguageManager.GetText("IAPUnknownError");
                break;
        }
        if (GUIAbout.messageString != string.Empty)
            GUIAbout.showOK = true;

    }

    /// <summary>
    /// The coroutine waits one frame and then runs the branch matching GUIAbout.appStore; since
    /// appStore holds one value, at most one branch acts. Each branch checks the receipt locally
    /// and picks a purchase label: gameName for item 0, "PayPerPlay" for item 1, "Subscription" for
    /// item 2. It then posts a form and expects a reply whose first line is "Valid" and whose
    /// second line is the koin count or the expiry. A failed local check, a rejection or an empty
    /// receipt sets an error message with showOK.
    /// </summary>
    public virtual IEnumerator DoubleValidate(string preReceipt, string theItem, bool restore)
    {
        string gameCheck;
        string tempReceipt;
        WWWForm newform;
        WWW www_post;
        string[] outputlines;
        string deviceID;

        if (preReceipt != string.Empty && preReceipt != null)
        {
            // Yields one frame before the checks, so the callback that started the coroutine
            // returns first.
            yield return null;

            if (GUIAbout.appStore == AppStore.AppleAppStore || GUIAbout.appStore == AppStore.MacAppStore)
            {
                if (AppleValidate(preReceipt))
                {
                    Debug.Log("AppStore Receipt validated locally");
                    GUIAbout.messageString = LanguageManager.GetText("IAPValidReceipt");
                    gameCheck = gameName;
                    if (theItem == items[1].LocalId)
                        gameCheck = "PayPerPlay";
                    if (theItem == items[2].LocalId)
                        gameCheck = "Subscription";
                    // Line breaks are removed from the base64 receipt so it posts as a single form
                    // value.
                    tempReceipt = preReceipt.Replace("\n", string.Empty);
                    tempReceipt = tempReceipt.Replace("\r", string.Empty);
                    newform = new WWWForm();
                    newform.AddField("restore", restore.ToString());
                    newform.AddField("purchase", gameCheck);
                    newform.AddField("purchaseid", theItem);
                    newform.AddField("deviceid", SystemInfo.deviceUniqueIdentifier);
                    if (GUIAbout.appStore == AppStore.AppleAppStore)
                        newform.AddField("store", "Mac AppStore");
                    else
                        newform.AddField("store", "iOS AppStore");
                    newform.AddField("receipt", tempReceipt);
                    // The hash is the MD5 of the device ID plus a salt, so the server can tie the
                    // request to the deviceid field.
                    newform.AddField("hash", Md5.Md5Sum(SystemInfo.deviceUniqueIdentifier + "YOUR_RECEIPT_HASH_SALT"));
                    www_post = new WWW(macvaladdress, newform);
                    yield return www_post;

                    // A transport error ends the coroutine with no change to unlock or koin state.
                    // The error text is shown with an "Error." prefix.
                    if (!string.IsNullOrEmpty(www_post.error))
                    {
                        GUIAbout.showOK = true;
                        GUIAbout.messageString = "Error. " + www_post.error;
                        yield break;
                    }

                    // Splits the reply on newline characters, indexing the string to get a char.
                    // For item 1, a reply of "Valid\n12" sets koins to 12. For item 2, the second
                    // line is stored as the expiration string.
                    outputlines = www_post.text.Split("\n"[0]);
                    if (outputlines[0] == "Valid")
                    {
                        Debug.Log("Receipt validated remotely");
                        if (theItem == items[0].LocalId)
                            GUIAbout.unlocked = true;
                        if (theItem == items[1].LocalId)
                            GUIAbout.koins = UnityBuiltins.parseInt(outputlines[1]);
                        if (theItem == items[2].LocalId)
                        {
                            GUIAbout.unlocked = true;
                            GUIAbout.expiration = outputlines[1];
                        }
                        // Stores the device ID under "Email" and a key derived from the ID and
                        // purchase label under "KeyCode". DirectRestore writes the same pair of
                        // keys.
                        deviceID = SystemInfo.deviceUniqueIdentifier;
                        PlayerPrefs.SetString("Email", deviceID);
                        PlayerPrefs.SetString("KeyCode", GUIAbout.generatePassword(deviceID, gameCheck));
                        PlayerPrefs.Save();
                        // On success the message is cleared and showOK is left alone, so no dialog
                        // appears for a good purchase.
                        GUIAbout.messageString = string.Empty;
                    }
                    else
                    {
                        GUIAbout.showOK = true;
                        GUIAbout.messageString = LanguageManager.GetText("IAPReceiptRejected");
                    }
                }
                else
                {
                    GUIAbout.showOK = true;
                    GUIAbout.messageString = LanguageManager.GetText("IAPReceiptInvalid");
                }
            }

            // The Play receipt is the Unibill JSON wrapper and is posted unchanged. GoogleValidate
            // checks its inner signature first.
            if (GUIAbout.appStore == AppStore.GooglePlayStore)
            {
                if (GoogleValidate(preReceipt))
                {
                    Debug.Log("Google Receipt validated locally");
                    GUIAbout.messageString = LanguageManager.GetText("IAPValidReceipt");
                    gameCheck = gameName;
                    if (theItem == items[1].LocalId)
                        gameCheck = "PayPerPlay";
                    if (theItem == items[2].LocalId)
                        gameCheck = "Subscription";
                    newform = new WWWForm();
                    newform.AddField("restore", restore.ToString());
                    newform.AddField("purchase", gameCheck);
                    newform.AddField("purchaseid", theItem);
                    newform.AddField("deviceid", SystemInfo.deviceUniqueIdentifier);
                    newform.AddField("store", "GooglePlay");
                    newform.AddField("receipt", preReceipt);
                    newform.AddField("hash", Md5.Md5Sum(SystemInfo.deviceUniqueIdentifier + "YOUR_RECEIPT_HASH_SALT"));
                    www_post = new WWW(googvaladdress, newform);
                    yield return www_post;

                    if (!string.IsNullOrEmpty(www_post.error))
                    {
                        GUIAbout.showOK = true;
                        Debug.Log(www_post.error);
                        GUIAbout.messageString = "Error. " + www_post.error;
                        yield break;
                    }

                    Debug.Log(www_post.text);
                    outputlines = www_post.text.Split("\n"[0]);
                    if (outputlines[0] == "Valid")
                    {
                        Debug.Log("Receipt validated remotely");
                        if (theItem == items[0].LocalId)
                            GUIAbout.unlocked = true;
                        if (theItem == items[1].LocalId)
                            GUIAbout.koins = UnityBuiltins.parseInt(outputlines[1]);
                        if (theItem == items[2].LocalId)
                        {
                            GUIAbout.unlocked = true;
                            GUIAbout.expiration = outputlines[1];
                        }
                        deviceID = SystemInfo.deviceUniqueIdentifier;
                        PlayerPrefs.SetString("Email", deviceID);
                        PlayerPrefs.SetString("KeyCode", GUIAbout.generatePassword(deviceID, gameCheck));
                        PlayerPrefs.Save();
                        GUIAbout.messageString = string.Empty;
                    }
                    else
                    {
                        GUIAbout.showOK = true;
                        GUIAbout.messageString = LanguageManager.GetText("IAPReceiptRejected");
                    }
                }
                else
                {
                    GUIAbout.showOK = true;
                    GUIAbout.messageString = LanguageManager.GetText("IAPReceiptInvalid");
                }
            }

            // The Amazon check only confirms that the JSON has enough fields, including user and
            // receipt IDs. The server reply decides the purchase.
            if (GUIAbout.appStore == AppStore.AmazonAppstore)
            {
                if (AmazonValidate(preReceipt))
                {
                    Debug.Log("Amazon Receipt validated locally");
                    GUIAbout.messageString = LanguageManager.GetText("IAPValidReceipt");
                    gameCheck = gameName;
                    if (theItem == items[1].LocalId)
                        gameCheck = "PayPerPlay";
                    if (theItem == items[2].LocalId)
                        gameCheck = "Subscription";
                    newform = new WWWForm();
                    newform.AddField("restore", restore.ToString());
                    newform.AddField("purchase", gameCheck);
                    newform.AddField("purchaseid", theItem);
                    newform.AddField("deviceid", SystemInfo.deviceUniqueIdentifier);
                    newform.AddField("store", "Amazon");
                    newform.AddField("receipt", preReceipt);
                    newform.AddField("hash", Md5.Md5Sum(SystemInfo.deviceUniqueIdentifier + "YOUR_RECEIPT_HASH_SALT"));
                    www_post = new WWW(amazvaladdress, newform);
                    yield return www_post;

                    if (!string.IsNullOrEmpty(www_post.error))
                    {
                        GUIAbout.showOK = true;
                        GUIAbout.messageString = "Error. " + www_post.error;
                        yield break;
                    }

                    outputlines = www_post.text.Split("\n"[0]);
                    if (outputlines[0] == "Valid")
                    {
                        Debug.Log("Receipt validated remotely");
                        if (theItem == items[0].LocalId)
                            GUIAbout.unlocked = true;
                        if (theItem == items[1].LocalId)
                            GUIAbout.koins = UnityBuiltins.parseInt(outputlines[1]);
                        if (theItem == items[2].LocalId)
                        {
                            GUIAbout.unlocked = true;
                            GUIAbout.expiration = outputlines[1];
                        }
                        deviceID = SystemInfo.deviceUniqueIdentifier;
                        PlayerPrefs.SetString("Email", deviceID);
                        PlayerPrefs.SetString("KeyCode", GUIAbout.generatePassword(deviceID, gameCheck));
                        PlayerPrefs.Save();
                        GUIAbout.messageString = string.Empty;
                    }
                    else
                    {
                        GUIAbout.showOK = true;
                        GUIAbout.messageString = LanguageManager.GetText("IAPReceiptRejected");
                    }
                }
                else
                {
                    GUIAbout.showOK = true;
                    GUIAbout.messageString = LanguageManager.GetText("IAPReceiptInvalid");
                }
            }

            if (GUIAbout.appStore == AppStore.SamsungAppstore)
            {
                // The only local requirement for this store's receipt is a length of exactly 64
                // characters.
                if (preReceipt.Length == 64)
                {
                    Debug.Log("Samsung Receipt validated locally");
                    GUIAbout.messageString = LanguageManager.GetText("IAPValidReceipt");
                    gameCheck = gameName;
                    if (theItem == items[1].LocalId)
                        gameCheck = "PayPerPlay";
                    if (theItem == items[2].LocalId)
                        gameCheck = "Subscription";
                    newform = new WWWForm();
                    newform.AddField("restore", restore.ToString());
                    newform.AddField("purchase", gameCheck);
                    newform.AddField("purchaseid", theItem);
                    newform.AddField("deviceid", SystemInfo.deviceUniqueIdentifier);
                    newform.AddField("store", "Samsung");
                    newform.AddField("receipt", preReceipt);
                    newform.AddField("hash", Md5.Md5Sum(SystemInfo.deviceUniqueIdentifier + "YOUR_RECEIPT_HASH_SALT"));
                    www_post = new WWW(samsungvaladdress, newform);
                    yield return www_post;

                    if (!string.IsNullOrEmpty(www_post.error))
                    {
                        GUIAbout.showOK = true;
                        GUIAbout.messageString = "Error. " + www_post.error;
                        yield break;
                    }

                    outputlines = www_post.text.Split("\n"[0]);
                    if (outputlines[0] == "Valid")
                    {
                        Debug.Log("Receipt validated remotely");
                        if (theItem == items[0].LocalId)
                            GUIAbout.unlocked = true;
                        if (theItem == items[1].LocalId)
                            GUIAbout.koins = UnityBuiltins.parseInt(outputlines[1]);
                        if (theItem == items[2].LocalId)
                        {
                            GUIAbout.unlocked = true;
                            GUIAbout.expiration = outputlines[1];
                        }
                        deviceID = SystemInfo.deviceUniqueIdentifier;
                        PlayerPrefs.SetString("Email", deviceID);
                        PlayerPrefs.SetString("KeyCode", GUIAbout.generatePassword(deviceID, gameCheck));
                        PlayerPrefs.Save();
                        GUIAbout.messageString = string.Empty;
                    }
                    else
                    {
                        GUIAbout.showOK = true;
                        GUIAbout.messageString = LanguageManager.GetText("IAPReceiptRejected");
                    }
                }
                else
                {
                    GUIAbout.showOK = true;
                    GUIAbout.messageString = LanguageManager.GetText("IAPReceiptInvalid");
                }
            }
        }
        else
        {
            // A null or empty receipt skips every store branch and reports IAPReceiptEmpty.
            GUIAbout.showOK = true;
            GUIAbout.messageString = LanguageManager.GetText("IAPReceiptEmpty");
        }
        yield return null;
    }

    /// <summary>
    /// Decodes the receipt with MiniJSON and coerces the result to a dictionary. It requires more
    /// than two keys, with userId and receiptId both true under RuntimeServices.ToBool. A receipt
    /// holding only those two keys has Count 2 and returns false. If either key is absent, the
    /// dictionary indexer throws KeyNotFoundException.
    /// </summary>
    public virtual bool AmazonValidate(string encReceipt)
    {
        Dictionary<string, object> json;
        object tmp = Unibill.Impl.MiniJSON.jsonDecode(encReceipt);
        if (!(tmp is Dictionary<string, object>)) tmp = RuntimeServices.Coerce(tmp, typeof(Dictionary<string, object>));
        json = (Dictionary<string, object>)tmp;
        return (json.Count > 2 && RuntimeServices.ToBool(json["userId"]) && RuntimeServices.ToBool(json["receiptId"])) ? true : false;
    }

    /// <summary>
    /// Expects a JSON wrapper with a "json" field, holding the signed purchase text, and a
    /// "signature" field, holding base64. It builds an RSA public key from Modulus and Exponent. It
    /// then verifies a SHA-1 PKCS#1 signature over the UTF-8 bytes of the purchase text. A
    /// malformed base64 signature throws FormatException, and this method does not catch it.
    /// </summary>
    public virtual bool GoogleValidate(string encReceipt)
    {
         Dictionary<string, object> json;
        object tmp = Unibill.Impl.MiniJSON.jsonDecode(encReceipt);
        if (!(tmp is Dictionary<string, object>)) tmp = RuntimeServices.Coerce(tmp, typeof(Dictionary<string, object>));
        json = (Dictionary<string, object>)tmp;
		object json1 = json["json"];
		if (!(json1 is string)) json1 = RuntimeServices.Coerce(json1, typeof(string));
		string TheText = (string)json1;
		object json2 = json["signature"];
		if (!(json2 is string)) json2 = RuntimeServices.Coerce(json2, typeof(string));
		string signature = (string)json2;

		RSACryptoServiceProvider RSA = new RSACryptoServiceProvider();
		RSA.FromXmlString("<RSAKeyValue><Modulus>" + Modulus + "</Modulus><Exponent>" + Exponent + "</Exponent></RSAKeyValue>");
		byte[] signed = System.Convert.FromBase64String(signature);

		SHA1Managed rsaProvider = new SHA1Managed();
		byte[] data = System.Text.Encoding.UTF8.GetBytes(TheText);
		
		return RSA.VerifyData(data, rsaProvider, signed);
    }

    /// <summary>
    /// The receipt must be base64 of a PKCS#7 SignedCms. Decoding, parsing and signature checking
    /// each log and return false on any exception. CheckSignature(false) verifies both the
    /// signature and the signer certificate chain. The last step accepts the receipt only if the
    /// first signer's issuer name contains "Apple".
    /// </summary>
    public virtual bool AppleValidate(string encReceipt)
    {
        if (encReceipt == string.Empty || encReceipt == null)
            return false;

        byte[] cms;
        try
        {
            cms = System.Convert.FromBase64String(encReceipt);
        }
        catch (Exception e)
        {
            Debug.Log("ERROR: " + e.Message);
            return false;
        }

        SignedCms signedCms = new SignedCms();

        try
        {
            signedCms.Decode(cms);
        }
        catch (Exception e)
        {
            Debug.Log("ERROR: " + e.Message);
            return false;
        }

        try
        {
            signedCms.CheckSignature(false);
        }
        catch (Exception e)
        {
            Debug.Log("ERROR: " + e.Message);
            return false;
        }

        // The cast assumes the first signer is identified by issuer and serial number. A signer
        // identified by subject key identifier would make it throw InvalidCastException.
        System.Security.Cryptography.Xml.X509IssuerSerial xis = (System.Security.Cryptography.Xml.X509IssuerSerial)signedCms.SignerInfos[0].SignerIdentifier.Value;
        string IssuerName = xis.IssuerName;
        if(!(IssuerName.Contains("Apple"))){
            return false;
        }

        return true;

    }

    /// <summary>
    /// Used when there is no restorable receipt: it asks the server for a record keyed by the
    /// device ID and game name. The reply is sorted in order: transport error, then text containing
    /// "Error.", then one of three "Verified." markers. The fields of a verified reply are split on
    /// '|'.
    /// </summary>
    public virtual IEnumerator DirectRestore(){
        WWWForm newform = new WWWForm();
        newform.AddField("id", "null");
        newform.AddField("Game", gameName); 
        newform.AddField("Email", SystemInfo.deviceUniqueIdentifier);
        newform.AddField("Hash", Md5.Md5Sum(SystemInfo.deviceUniqueIdentifier + "YOUR_RESTORE_HASH_SALT"));

         WWW check_post = new WWW(checkdirectaddress, newform);
         yield return check_post;
         // A transport failure is reported as an internet verification problem, not as a receipt
         // problem.
         if(!string.IsNullOrEmpty(check_post.error)){
            GUIAbout.showOK = true;
            GUIAbout.messageString = LanguageManager.GetText("AboutInternetVerify");
         }
         else if(check_post.text.Contains("Error.")) {
            if(check_post.text.Contains("subscription has expired")) {
                 GUIAbout.showOK = true;
                GUIAbout.messageString = LanguageManager.GetText("IntroExpired");
            }
            else {
                GUIAbout.showOK = true;
                GUIAbout.messageString = LanguageManager.GetText("IAPDisclaimer");  
            }    
         }
         else {
             string[] subslines = check_post.text.Split("|"[0]);
			string keytemp;
            // For a license, field 1 must equal the MD5 of the locally generated key plus a salt.
            // The key is built from PlayIntroSound.gameNameKEY, not gameName, so both sides must
            // derive the same key or nothing is unlocked.
            if(check_post.text.Contains("License Verified.")) {
				keytemp = GUIAbout.generatePassword(SystemInfo.deviceUniqueIdentifier, PlayIntroSound.gameNameKEY);
                if(subslines[1] == Md5.Md5Sum(keytemp + "YOUR_LICENSE_HASH_SALT")) {
                    GUIAbout.unlocked = true;
                    PlayerPrefs.SetString("Email", SystemInfo.deviceUniqueIdentifier);
                    PlayerPrefs.SetString("KeyCode", keytemp);
                }
            }
            else if(check_post.text.Contains("Subscription Verified.")) {
				keytemp = GUIAbout.generatePassword(SystemInfo.deviceUniqueIdentifier, "Subscription");
				if(subslines[2] == Md5.Md5Sum(keytemp + "YOUR_LICENSE_HASH_SALT")) {
                    GUIAbout.unlocked = true;
                    PlayerPrefs.SetString("Email", SystemInfo.deviceUniqueIdentifier);
					PlayerPrefs.SetString("KeyCode", keytemp);
                    GUIAbout.expiration = subslines[0];
                }
            }   
            else if(check_post.text.Contains("Tokens Verified.")) {
				keytemp = GUIAbout.generatePassword(SystemInfo.deviceUniqueIdentifier, "PayPerPlay");
				if(subslines[2] == Md5.Md5Sum(keytemp + "YOUR_LICENSE_HASH_SALT")) {
                    PlayerPrefs.SetString("Email", SystemInfo.deviceUniqueIdentifier);
					PlayerPrefs.SetString("KeyCode", keytemp);
					GUIAbout.koins =  UnityBuiltins.parseInt(subslines[0]);
					if (GUIAbout.koins < 1) {
						GUIAbout.showOK = true;
						GUIAbout.messageString = LanguageManager.GetText("AboutCoinsFinished");	
					}
                }
            }
            else {
                GUIAbout.showOK = true;
                GUIAbout.messageString = LanguageManager.GetText("IAPDisclaimer");
            }
        }
    }

    /// <summary>
    /// Runs ifconfig for interface en0 and takes the 17 characters after "ether " as a
    /// colon-separated address. Each of the six hex pairs is parsed into one byte, so
    /// "00:1a:2b:3c:4d:5e" becomes 0x00, 0x1A, 0x2B, 0x3C, 0x4D, 0x5E.
    /// </summary>
    public virtual byte[] getMacAddress()
    {
        string temp_mac = Shell.shell("/sbin/ifconfig", "en0");
        temp_mac = temp_mac.Substring(temp_mac.IndexOf("ether") + 6, 17);
        string[] mac_bytes = temp_mac.Split(":"[0]);
        byte[] mac = new byte[6];
        for (int i = 0; i < 6; i++)
        {
            int bval = int.Parse(mac_bytes[i], System.Globalization.NumberStyles.HexNumber);
            mac[i] = (byte)(bval & 0xFF);
        }

        return mac;

    }
}
