/*
 * A scored-cup effect that removes its own object when its animation clip calls OnAnimComplete.
 */
using Lanvinor;

namespace Game
{
    public class CupScoredFx<T> : LanvinorComponent<T> where T : Sirenix.OdinInspector.SerializedMonoBehaviour
    {
        protected override void OnInit()
        {
        }

        // anim clip
        private void OnAnimComplete()
        {
            this.DestroyGO();
        }
    }

    [UnityEngine.DisallowMultipleComponent]
    public sealed class CupScoredFx : CupScoredFx<CupScoredFx>
    {
    }
}
