// Stand-in for the Rewired input manager (a paid Unity asset, not served here): only the members
// that src/Inputs/PlayerInput.cs calls, plus Player.SetFrame, which sets a player's next frame
// (the buttons held and the axis values) as a device would.
using System.Collections.Generic;
using System.Linq;

namespace Rewired
{
    public static class ReInput
    {
        /// <summary>
        /// This is always true here. Rewired's own isReady stays false until its input manager has
        /// initialized.
        /// </summary>
        public static bool isReady
        {
            get => true;
        }
        public static PlayerList players { get; } = new PlayerList();
    }

    public class PlayerList
    {
        private Dictionary<int, Player> playersById = new Dictionary<int, Player>();

        public Player GetPlayer(int playerId)
        {
            if (!playersById.TryGetValue(playerId, out Player player)) { playersById[playerId] = player = new Player(); }
            return player;
        }
    }

    public class Player
    {
        private HashSet<string> held = new HashSet<string>();
        private HashSet<string> heldBefore = new HashSet<string>();
        private Dictionary<string, float> axes = new Dictionary<string, float>();

        public void SetFrame(string[] buttonsHeld, params (string name, float value)[] axisValues)
        {
            heldBefore = held;
            held = new HashSet<string>(buttonsHeld);
            axes = axisValues.ToDictionary(axis => axis.name, axis => axis.value);
        }

        public bool GetButton(string name)
        {
            return held.Contains(name);
        }
        public bool GetButtonDown(string name)
        {
            return held.Contains(name) && !heldBefore.Contains(name);
        }
        public bool GetButtonUp(string name)
        {
            return heldBefore.Contains(name) && !held.Contains(name);
        }
        public float GetAxis(string name)
        {
            return axes.TryGetValue(name, out float value) ? value : 0;
        }
    }
}
