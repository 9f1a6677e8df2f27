/*
 * Highlights a mesh letter under the mouse. Entering starts a spin and makes Update fade the first
 * material toward white; leaving makes Update fade it back to the colour captured in Start.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class LetterAnimation : MonoBehaviour {
	Color origcolor;
	MeshRenderer myMR;
	private bool illum = false;

	public virtual void Start () {
		myMR = (MeshRenderer)gameObject.GetComponent(typeof(MeshRenderer));
		origcolor = myMR.materials[0].color;
	}
	
	public virtual void Update () {
		if (illum)
			myMR.materials[0].color = Color.Lerp( myMR.materials[0].color, Color.white,Time.deltaTime*5);
		else {
			if (myMR.materials[0].color != origcolor)
				myMR.materials[0].color = Color.Lerp( myMR.materials[0].color, origcolor,Time.deltaTime*5);
		}
	}
	
	public virtual void OnMouseEnter () {
		illum = true;
		// Each entry starts a new coroutine, so re-entering mid-spin runs overlapping spins whose
		// rotations add up.
		StartCoroutine(Animate());
	}
	
	public virtual void OnMouseExit () {
		illum = false;
	}
	
	// spins the letter
	public virtual IEnumerator Animate () {
		int i=0;
		// 180 steps of 2 degrees make one full turn about world up.
		while (i < 180) {
			transform.Rotate(Vector3.up*2, Space.World);
			yield return new WaitForSeconds (.01f);
			i++;
		}
	}
}
