// Stand-in for the phone's native dialogs (VoxelBusters NativePlugins): a dialog is printed with its buttons and
// stays open until the host answers it with Click.
using System;
using System.Collections.Generic;
using System.Linq;

namespace VoxelBusters.NativePlugins
{
    public enum RateAppAnswer { Rate, Later, No, Feedback }

    public static class NativeDialogs
    {
        static readonly List<(string[] buttons, Action<string> onClick)> open = new List<(string[], Action<string>)>();

        public static void Show(string title, string message, string[] buttons, Action<string> onClick = null)
        {
            Console.WriteLine($"dialog {title}: {message} " + string.Join(" ", buttons.Select(b => $"[{b}]")));
            open.Add((buttons, onClick));
        }

        // The rate-the-app dialog, answered by one of its buttons: Rate, Later, No, Feedback.
        public static void ShowRateApp(string title, string message, Action<RateAppAnswer> onAnswer) =>
            Show(title, message, Enum.GetNames(typeof(RateAppAnswer)), b => onAnswer(Enum.Parse<RateAppAnswer>(b)));

        // Stand-in only, for the host: clicks that button of the newest open dialog offering it; false when none does.
        public static bool Click(string buttonLabel)
        {
            var i = open.FindLastIndex(d => d.buttons.Any(b => string.Equals(b, buttonLabel, StringComparison.OrdinalIgnoreCase)));
            if (i < 0) return false;
            var (buttons, onClick) = open[i];
            open.RemoveAt(i);
            onClick?.Invoke(buttons.First(b => string.Equals(b, buttonLabel, StringComparison.OrdinalIgnoreCase)));
            return true;
        }
    }
}
