using System;
using UnityEngine;

[Serializable]
public class ChangeTableStyle : MonoBehaviour
{
    //variable declaration
    public Transform Mesa;
    public Transform Logo;
    private object prevColor;
    public Material[] tableDesigns;
    public Material[] logoDesigns;

    public virtual void Start() {
        prevColor = GUISettings.tableType;
        ChangeStyle();
    }

    public virtual void Update() {
        if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(prevColor, GUISettings.tableType)) ChangeStyle();
        prevColor = GUISettings.tableType;
    }

    public virtual void ChangeStyle() {
        //Change table material
        var renderer = (MeshRenderer)Mesa.GetComponent(typeof(MeshRenderer));
        renderer.material = tableDesigns[GUISettings.tableType];
        //Change logo material
        renderer = (MeshRenderer)Logo.GetComponent(typeof(MeshRenderer));
        renderer.material = logoDesigns[GUISettings.tableType];
    }

    public virtual void Main() {

    }
}
