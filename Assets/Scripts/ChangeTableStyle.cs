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
        prevColor = GUISettingss.tableType;
        ChangeStyle();
    }

    public virtual void Update() {
        if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(prevColor, GUISettingss.tableType)) ChangeStyle();
        prevColor = GUISettingss.tableType;
    }

    public virtual void ChangeStyle() {
        //Change table material
        var renderer = (MeshRenderer)Mesa.GetComponent(typeof(MeshRenderer));
        renderer.material = tableDesigns[GUISettingss.tableType];
        //Change logo material
        renderer = (MeshRenderer)Logo.GetComponent(typeof(MeshRenderer));
        renderer.material = logoDesigns[GUISettingss.tableType];
    }

    public virtual void Main() {

    }
}
