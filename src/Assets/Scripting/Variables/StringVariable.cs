/*
 * Stores a single string in an asset that scene objects can share.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripting.Variables
{
    [CreateAssetMenu(menuName = "Variables/StringVariable")]
    public class StringVariable : ScriptableObject
    {
        public string Value;
    }
}
