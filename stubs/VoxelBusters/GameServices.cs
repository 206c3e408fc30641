// Stand-in for the phone's game services (Game Center, VoxelBusters NativePlugins): screens and reports are printed.
using System;
using System.Globalization;

namespace VoxelBusters.NativePlugins
{
    public static class GameServices
    {
        public static void ShowLeaderboard() => Console.WriteLine("game services leaderboard shown");

        public static void ShowAchievements() => Console.WriteLine("game services achievements shown");

        public static void ReportScore(long score) => Console.WriteLine($"game services score {score} reported");

        public static void ReportProgress(string achievementId, double percent) =>
            Console.WriteLine($"game services achievement {achievementId} {percent.ToString("0.##", CultureInfo.InvariantCulture)}%");
    }
}
