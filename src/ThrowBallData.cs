/*
 * Carries one throw's power with its screen and world positions.
 */
using UnityEngine;

namespace Game
{
    public class ThrowBallData
    {
        public Vector2 power;
        public Vector2 screenSpacePos;
        public Vector3 worldSpacePos;
    }
}
