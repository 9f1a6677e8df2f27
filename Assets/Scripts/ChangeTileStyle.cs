using System;
using UnityEngine;

[Serializable]
public class ChangeTileStyle : MonoBehaviour
{
    //variable declaration
    private object prevColor;
    public Material[] baseDesigns;
    public Material[] num1Designs;
    public Material[] num2Designs;
    public Material[] myMatArray;

    public virtual void Start() {
        prevColor = GUISettingss.tileType;
        ChangeStyle();
    }

    public virtual void Update() {
        if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(prevColor, GUISettingss.tileType)) ChangeStyle();
        prevColor = GUISettingss.tileType;
    }

    public virtual void ChangeStyle() {
        var tileRenderer = (MeshRenderer)transform.GetComponent(typeof(MeshRenderer));

        myMatArray[0] = baseDesigns[GUISettingss.tileType];
        myMatArray[1] = num1Designs[GUISettingss.tileType];
        myMatArray[2] = num2Designs[GUISettingss.tileType];

        tileRenderer.materials = myMatArray;
    }

    public virtual void Main() {

    }
}
