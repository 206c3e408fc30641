using Lanvinor;
using Sirenix.OdinInspector;

namespace Game
{
    /// <summary>
    /// Generic base of the ball component, as Bear and BearPaw have.
    /// </summary>
    public class Ball<T> : LanvinorComponent<T> where T : SerializedMonoBehaviour
    {
    }
}
