using System;

namespace Example
{
    // The start: builds the scene "game" and plays it on the lines typed on standard input.
    public static class Program
    {
        public static void Main()
        {
            Game.Load();
            Host.Run(Console.In);
        }
    }
}
