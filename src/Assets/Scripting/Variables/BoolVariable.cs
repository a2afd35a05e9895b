using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripting.Variables
{
    [CreateAssetMenu(menuName = "Variables/BoolVariable")]
    public class BoolVariable : ScriptableObject
    {
        [SerializeField]
        private bool CurrentValue;
        public bool LockVariable;
        public bool LockedValue;

        //wraps a property[SerializeField]bool
        public bool Value
        { 
            get => Get();
            set => Set(value);

        }

        //setter
        public void Set(bool value)
        {
            //ensures the value cannot be changed during the runtime of the game.
            //allows for more control over what can be changed
            if (!LockVariable)
                CurrentValue = value;
            else
                CurrentValue = LockedValue;

        }

        //toggles the boolean
        public void Toggle()
        {
            if (!LockVariable)
                CurrentValue = !CurrentValue;
            else
                CurrentValue = LockedValue;
        }

        //getter
        public bool Get()
        {
            return CurrentValue;
        }
    }
}
