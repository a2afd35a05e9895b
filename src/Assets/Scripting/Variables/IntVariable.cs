/*
 * Stores a single int in an asset shared between scene objects.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripting.Variables
{
    [CreateAssetMenu(menuName = "Variables/IntVariable")]
    public class IntVariable : ScriptableObject
    {
        public int Value;
    }
}
