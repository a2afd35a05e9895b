/*
 * ScriptableObject asset holding one shared Vector3, created from the asset menu.
 */
using Assets.Scripting.Variables;
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(menuName = "Variables/Vector3Variable")]
public class Vector3Variable : ScriptableObject
{
    public Vector3 Value;
}
