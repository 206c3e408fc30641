// Stand-in for LeTai's Translucent Image source: the blur strength, which renders nothing here.
using UnityEngine;

namespace LeTai.Asset.TranslucentImage
{
    public class TranslucentImageSource : MonoBehaviour
    {
        public float Strength = 1;
    }
}
