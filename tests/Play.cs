using System;
using System.IO;
using System.Linq;
using Example;
using Game;
using UnityEngine;
using VoxelBusters.NativePlugins;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // Shared setup: a fresh scene per test with its own PlayerPrefs folder and seed, output captured.
    static class Play
    {
        static StringWriter output;
        public static string Dir;
        public static string Output => output.ToString();

        // Resets the engine and builds the scene; calm = no bear covering, no collectables unless a test asks.
        public static void NewGame(bool consented = true, string dir = null)
        {
            Engine.Reset();
            Application.persistentDataPath = Dir = dir ?? Directory.CreateTempSubdirectory("game").FullName;
            if (consented) PlayerPrefs.SetInt("GDPRconscentAccepted", 1);
            UnityEngine.Random.InitState(1);
            Console.SetOut(output = new StringWriter());
            foreach (var l in P.I.levels)
            {
                (l.bearCoverCupWithFirstPawChance, l.bearUncoverCupChance) = (0, 0);
                l.ballSpawnChancesPerLvl = l.ballSpawnChancesPerLvl.Select(_ => 0f).ToList();
            }
            P.I.currencySpawnChance = 0;
            Example.Game.Load();
            foreach (var iap in Find<PlatformServicesManager>().iaps)
                Billing.MarkPaidForTest(iap.bundleId, false);
        }

        // Marks an in-app product paid in the store stand-in, as if the player had paid it.
        public static void MarkPaid(string iapId) => Billing.MarkPaidForTest(Find<PlatformServicesManager>().GetIapPresetById(iapId).bundleId);

        // Quits (the save is written) and starts again on the same folder.
        public static void Restart()
        {
            Do("quit");
            NewGame(false, Dir);
        }

        public static bool Do(params string[] lines) => lines.All(Host.Execute);

        public static void Wait(float seconds) => Do("wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture));

        public static void Clear() => output.GetStringBuilder().Clear();

        public static void StartRun() => Do("click startBtn", "wait 1");

        // Drags up from below the ball to the screen point over world x on the cups' line, then waits.
        public static void ThrowAt(float x, float wait = 1.5f)
        {
            var p = Camera.main.WorldToScreenPoint(new Vector3(x, Example.Game.TargetY, Example.Game.CupZ));
            Do("press 540 300", $"move {p.x:0} {p.y:0}", "release");
            Wait(wait);
        }

        public static void ThrowAt(Cup cup, float wait = 1.5f) => ThrowAt(cup.transform.position.x, wait);

        public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType<T>(true).FirstOrDefault();

        public static Cup[] Cups => UnityEngine.Object.FindObjectsOfType<Cup>().OrderBy(c => c.transform.position.x).ToArray();

        public static Save Saved => C.I.saveM.save;
    }
}
