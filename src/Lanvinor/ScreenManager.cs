/*
 * Screen names are the public static string fields of TScreenID, read by reflection, and each name
 * is looked up as a scene object and cached. GoTo raises a start event and then opens a popup at
 * once; for a full screen it stores the pending move, and ManagerUpdate counts down half of
 * fadeTime. When the countdown ends, Obscure raises the obscured event, swaps the active screens
 * and raises the end event. ClosePopup hides a popup and, when that popup was current, makes the
 * last shown screen current.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Lanvinor
{
    /// <summary>
    /// Screen names; a game's ScreenID adds its own as public static strings.
    /// </summary>
    public class ScreenID
    {
        public static string None = "None";
    }

    /// <summary>
    /// Shows the scene object named after a screen. A screen whose name ends in "Popup" opens over the
    /// current one; any other replaces every shown screen halfway through the fade, and its events name as
    /// `from` the full screen that the fade leaves (not a popup over it).
    /// </summary>
    public class ScreenManager<TM, TScreenID> : LanvinorManager<TM> where TM : SerializedMonoBehaviour where TScreenID : ScreenID
    {
        public float fadeTime = 0.5f;

        public string Current { get; private set; } = ScreenID.None;

        readonly List<string> shown = new List<string>();
        readonly Dictionary<string, GameObject> screens = new Dictionary<string, GameObject>();
        string pendingFrom, pendingTo;
        float obscureIn;

        /// <summary>
        /// FlattenHierarchy also returns the base ScreenID.None field, which the last filter
        /// removes.
        /// </summary>
        IEnumerable<string> ScreenNames => typeof(TScreenID).GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)
            .Where(f => f.FieldType == typeof(string)).Select(f => (string)f.GetValue(null)).Where(n => n != ScreenID.None);

        GameObject ScreenObject(string id)
        {
            // Searches again when the cached object was destroyed; a name with no scene object
            // caches null and is searched again on every call.
            if (!screens.TryGetValue(id, out var go) || go == null)
                screens[id] = go = InjectAttribute.FindByName(id);
            return go;
        }

        public bool IsShown(string id) => ScreenObject(id)?.activeSelf == true;

        public void GoTo(string to, bool withInstantTransition = false)
        {
            // Example: with shown = [Menu, ShopPopup], GoTo(Game) reports from = Menu, while
            // GoTo(InfoPopup) reports from = Current, here ShopPopup.
            var from = to.EndsWith("Popup") ? Current : shown.FirstOrDefault(s => !s.EndsWith("Popup")) ?? ScreenID.None;
            Log.Verbose($"ScreenManager GoTo {to} from {from}");
            Current = to;
            this.AddEvent(new ScreenTransitionStartEvent { from = from, to = to });

            if (to.EndsWith("Popup"))
            {
                // Remove then Add moves a reopened popup to the end, so ClosePopup falls back in
                // order of last opening.
                shown.Remove(to);
                shown.Add(to);
                ScreenObject(to)?.SetActive(true);
                this.AddEvent(new ScreenTransitionEndEvent { from = from, to = to });
                return;
            }

            pendingFrom = from;
            pendingTo = to;
            // A second GoTo during a fade restarts this countdown and replaces the earlier target
            // and from.
            obscureIn = fadeTime / 2;
            if (withInstantTransition)
                Obscure();
        }

        public void ClosePopup(string id)
        {
            shown.Remove(id);
            ScreenObject(id)?.SetActive(false);
            if (Current != id)
                return;

            // Falls back to the last shown entry, which may be another popup or the full screen;
            // with nothing shown it becomes None.
            Current = shown.LastOrDefault() ?? ScreenID.None;
            Log.Verbose($"ScreenManager ClosePopup {id} back to {Current}");
            this.AddEvent(new ScreenTransitionStartEvent { from = id, to = Current });
            this.AddEvent(new ScreenTransitionEndEvent { from = id, to = Current });
        }

        public override void ManagerUpdate()
        {
            if (pendingTo == null)
                return;
            // Unscaled time keeps transitions running while Time.timeScale is 0.
            obscureIn -= Time.unscaledDeltaTime;
            if (obscureIn <= 0)
                Obscure();
        }

        void Obscure()
        {
            string from = pendingFrom, to = pendingTo;
            // Cleared before the events are raised, so a handler that calls GoTo keeps its new
            // pending move.
            pendingFrom = pendingTo = null;
            this.AddEvent(new ScreenTransitionObscuredEvent { from = from, to = to });

            foreach (var id in ScreenNames.Where(n => n != to))
                ScreenObject(id)?.SetActive(false);
            ScreenObject(to)?.SetActive(true);
            // Popups leave shown too, since every screen but the target has just been deactivated.
            shown.Clear();
            shown.Add(to);
            this.AddEvent(new ScreenTransitionEndEvent { from = from, to = to });
        }
    }
}
