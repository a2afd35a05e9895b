/*
 * Stores a single float in an asset that scene objects can share.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripting.Variables
{
    [CreateAssetMenu(menuName = "Variables/FloatVariable")]
    public class FloatVariable : ScriptableObject
    {
        public float Value;
    }
}
