/*
 * Shows the localized instructions text in a fixed 1000×440 scroll view centred on screen. Start
 * builds the text once and measures its height at a width of 950. That height sets the scroll
 * content size and also the upper bound that Update clamps touch scrolling to. OnGUI draws the
 * view each frame, scaling the GUI down on narrow or mobile screens.
 */
using UnityEngine;

[System.Serializable]
public class GUIInstructions : MonoBehaviour {
	private Vector2 scrollViewVector = Vector2.zero;
	public GUIStyle CustomTextBox;
	private string instructions;
	private string translation;
	public GUISkin skinrest;
	private int textheight;
	
	private float maxheight;
	private float maxwidth;
	private float textscroll;

	public virtual void Start () {
		translation = LanguageManager.GetText("Instructions1")+"\n\n"+
			LanguageManager.GetText("Instructions2")+"\n\n"+LanguageManager.GetText("Instructions3")+"\n\n"+LanguageManager.GetText("Instructions4");
		if (PlayIntroSound.mobile)
			translation += "\n\n"+LanguageManager.GetText("Instructions5M");
		else translation += "\n\n"+LanguageManager.GetText("Instructions5D");

		GUIContent content = new GUIContent(translation);
		// The height is measured once here, so it stays fixed after Start even if the text or
		// style changes later.
		textheight = (int)CustomTextBox.CalcHeight(content, 950);
	}

	public virtual void Update () {
		if (PlayIntroSound.mobile){
			foreach (Touch touch in Input.touches) {
				if (touch.phase == TouchPhase.Moved) {
					textscroll += touch.deltaPosition.y;
					// Keeps the drag offset between 0 and the full text height; with a text height
					// of 1200, a drag that reaches 1350 is held at 1200.
					if (textscroll > textheight) textscroll = textheight;
					if (textscroll < 0) textscroll = 0;
				}
			}
			scrollViewVector.y = textscroll;
		}
	}

	public virtual void OnGUI () {
		maxwidth = Screen.width;
		maxheight = Screen.height;
		if (Screen.width < GUISettings.widthLimit || PlayIntroSound.mobile){
			// Scales uniformly by Screen.width / widthLimit, so the layout below works in a
			// virtual space widthLimit wide whose height keeps the screen's aspect ratio.
			GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(0, new Vector3(0, 1, 0)), new Vector3(1f * Screen.width / GUISettings.widthLimit, 1f * Screen.width / GUISettings.widthLimit, 1));
			maxwidth = GUISettings.widthLimit;
			maxheight = GUISettings.widthLimit * Screen.height / Screen.width;
		}
		instructions= translation;
		GUI.skin = skinrest;
		scrollViewVector = GUI.BeginScrollView (new Rect (maxwidth/2-500, maxheight/2-220, 1000, 440), scrollViewVector, new Rect (0, 0, 950, textheight));
		// Alignment is set on the shared style every frame because it depends on the current
		// language index.
		if (GUISettings.defaultLanguage == 10) CustomTextBox.alignment = TextAnchor.MiddleCenter;
		else CustomTextBox.alignment = TextAnchor.UpperLeft;
		GUI.Label (new Rect (0, 0, 950, textheight), instructions,CustomTextBox);
		GUI.EndScrollView ();
	}
}
