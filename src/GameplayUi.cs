/*
 * Holds gameplay screen references and spawns "+N" floating labels on the screen-space canvas.
 * Each label is placed over a cup's lid or a collectable, and _Reset destroys any labels still
 * parented there.
 */
using Lanvinor;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game {
    public class GameplayUi<T> : LanvinorComponent<T> where T : SerializedMonoBehaviour {

        public TextMeshProUGUI lvlText;

        public Canvas screenSpaceCanvas;

        public Image bestScoreIcon;

        public RectTransform tutorial;

        protected override void OnInit() {
        }

        public void _Reset() {
            this.DestroyChildren<CollectFloatingText>();
        }

        /// <summary>
        /// Each label is a new instance of the prefab looked up by name, parented to the canvas and
        /// initialised before Show starts its own destroy timer. The cup lid's world position is
        /// then converted to the canvas's anchored position.
        /// </summary>
        public void ShowCupScoredText(Cup cup, int score) {
            var text =
            (
                 LanvinorSingletonScriptableObject<A>.I.Get<CollectFloatingText>("cup CollectFloatingText")
                    .InstantiateAsPrefab(screenSpaceCanvas.transform)
                    .InitAndReturn()
            );

            text.Show(score);
            text.rt.anchoredPosition = screenSpaceCanvas.WorldToCanvas(cup.lid.transform.position);
        }

        public void ShowCurrencyCollected(Collectable currency, int value) {
            var text =
                (
                    LanvinorSingletonScriptableObject<A>.I.Get<CollectFloatingText>("currency CollectFloatingText")
                    .InstantiateAsPrefab(screenSpaceCanvas.transform)
                    .InitAndReturn()
                );

            // The label is placed at the collectable's world position rather than at a lid.
            text.Show(value);
            text.rt.anchoredPosition = screenSpaceCanvas.WorldToCanvas(currency.transform.position);
        }
    }

    [DisallowMultipleComponent]
    public sealed class GameplayUi : GameplayUi<GameplayUi> { }
}
