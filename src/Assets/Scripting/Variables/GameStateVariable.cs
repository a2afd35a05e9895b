/*
 * Stores the game state in an IntVariable asset, and Value casts the inherited int to and from
 * GameState, so Paused, Running and Ended are kept as 0, 1 and 2.
 */
using UnityEngine;
using UnityEngine.UI;

public enum GameState
{
    Paused,
    Running,
    Ended
}

namespace Assets.Scripting.Variables
{
    [CreateAssetMenu(menuName = "Variables/GameStateVariable")]
    public class GameStateVariable : IntVariable
    {
        /// <summary>
        /// Hides the base int field, so code typed as IntVariable still sees the raw int.
        /// </summary>
        new public GameState Value
        { 
            get => (GameState)base.Value;
            set => base.Value = (int)value;
        }

        public void Set(GameState value)
        {
            Value = value;
        }

        public GameState Get()
        {
            return Value;
        }

        public void Pause()
        {
            Value = GameState.Paused;
        }

        public void Run()
        {
            Value = GameState.Running;
        }
        public bool IsTimeRunning()
        {
            return Value == GameState.Running;
        }

    }
}
