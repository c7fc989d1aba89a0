// Stand-in for the Unity engine's Vector2 (the engine is a host, not rebuilt here):
// only the members that src/Inputs/PlayerInput.cs uses.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public float magnitude
        {
            get => (float)Math.Sqrt(x * x + y * y);
        }

        public static Vector2 zero
        {
            get => new Vector2(0, 0);
        }
    }
}
