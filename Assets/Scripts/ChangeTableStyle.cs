/*
 * Applies the table and logo materials chosen by GUISettings.tableType. This happens once at
 * Start, and again whenever Update sees the value differ from the one stored on the previous
 * frame. One index selects from both arrays, so each array needs an entry for every possible
 * tableType.
 */
using System;
using UnityEngine;

[Serializable]
public class ChangeTableStyle : MonoBehaviour
{
    //variable declaration
    public Transform Mesa;
    public Transform Logo;
    private object prevTableType;
    public Material[] tableDesigns;
    public Material[] logoDesigns;

    public virtual void Start() {
        prevTableType = GUISettings.tableType;
        ChangeStyle();
    }

    public virtual void Update() {
        // Compares the stored value with the current tableType and restyles only when they differ.
        if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(prevTableType, GUISettings.tableType)) ChangeStyle();
        prevTableType = GUISettings.tableType;
    }

    public virtual void ChangeStyle() {
        //Change table material
        var renderer = (MeshRenderer)Mesa.GetComponent(typeof(MeshRenderer));
        // If tableType is past the end of either array, an exception is thrown and the logo does
        // not change.
        renderer.material = tableDesigns[GUISettings.tableType];
        //Change logo material
        renderer = (MeshRenderer)Logo.GetComponent(typeof(MeshRenderer));
        renderer.material = logoDesigns[GUISettings.tableType];
    }

    public virtual void Main() {

    }
}
