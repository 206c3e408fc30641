using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Lanvinor
{
    public static class UiE
    {
        static readonly Regex number = new Regex(@"-?\d+");

        /// <summary>
        /// Puts n in place of the first number in the text, or appends it when there is none.
        /// </summary>
        public static void ReplaceInt(this TextMeshProUGUI t, int n)
        {
            t.text = number.IsMatch(t.text) ? number.Replace(t.text, n.ToString(), 1) : $"{t.text.TrimEnd()} {n}".TrimStart();
        }

        public static void SetValueWithoutEvent(this Toggle toggle, bool value) => toggle.SetIsOnWithoutNotify(value);

        /// <summary>
        /// The canvas position of a world point seen by the main camera: its screen point minus half the screen.
        /// </summary>
        public static Vector2 WorldToCanvas(this Canvas canvas, Vector3 world)
        {
            var p = Camera.main.WorldToScreenPoint(world);
            return new Vector2(p.x - Screen.width / 2f, p.y - Screen.height / 2f);
        }
    }
}
