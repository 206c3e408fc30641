// Stand-in for UIEffect's UIShiny: the shine's location and whether it plays.
using UnityEngine;

namespace Coffee.UIExtensions
{
    public class UIShiny : MonoBehaviour
    {
        public float location;
        public bool play;
    }
}
