/*
 * Writes categorised messages with Console.WriteLine rather than the engine's Debug.Log; each
 * public method only picks the category tag.
 */
using System;

namespace Lanvinor
{
    /// <summary>
    /// Prints one line per message with its category, e.g. "[Gameplay] LooseGame".
    /// </summary>
    public static class Log
    {
        public static void Verbose(string message) => Print("Verbose", message);
        public static void Important(string message) => Print("Important", message);
        public static void Gameplay(string message) => Print("Gameplay", message);
        public static void Application(string message) => Print("Application", message);
        public static void Warning(string message) => Print("Warning", message);
        public static void Error(string message) => Print("Error", message);

        static void Print(string category, string message)
        {
            // The category goes in brackets in front, e.g. Warning("low") prints [Warning] low.
            Console.WriteLine($"[{category}] {message}");
        }
    }
}
