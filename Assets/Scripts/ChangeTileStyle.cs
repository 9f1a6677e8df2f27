/*
 * Applies tile materials chosen by GUISettings.tileType, in the same pattern as the table styler.
 * It fills three slots (base and two number faces) and assigns them to this object's renderer.
 * This happens at Start and whenever tileType changes.
 */
using System;
using UnityEngine;

[Serializable]
public class ChangeTileStyle : MonoBehaviour
{
    //variable declaration
    private object prevTileType;
    public Material[] baseDesigns;
    public Material[] num1Designs;
    public Material[] num2Designs;
    public Material[] myMatArray;

    public virtual void Start() {
        prevTileType = GUISettings.tileType;
        ChangeStyle();
    }

    public virtual void Update() {
        if (!Boo.Lang.Runtime.RuntimeServices.EqualityOperator(prevTileType, GUISettings.tileType)) ChangeStyle();
        prevTileType = GUISettings.tileType;
    }

    public virtual void ChangeStyle() {
        var tileRenderer = (MeshRenderer)transform.GetComponent(typeof(MeshRenderer));

        // myMatArray needs at least three elements, and their order must follow the mesh's submesh
        // order.
        myMatArray[0] = baseDesigns[GUISettings.tileType];
        myMatArray[1] = num1Designs[GUISettings.tileType];
        myMatArray[2] = num2Designs[GUISettings.tileType];

        // The whole array is assigned because renderer.materials hands back a copy, so changing
        // its elements directly would have no effect.
        tileRenderer.materials = myMatArray;
    }

    public virtual void Main() {

    }
}
