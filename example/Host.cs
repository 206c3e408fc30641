/*
 * Drives the game from typed text. Run reads lines until input ends or a line reports that the
 * game quit, then quits the application. Execute turns each line into one command and then steps
 * the engine a number of frames. The commands set the simulated pointer, tap keys, press named
 * buttons, call inspector button methods, wait, or print the screen. PrintScreen reports positions
 * in rounded screen pixels and names in the form click accepts, so its output can be typed back as
 * commands.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Coffee.UIExtensions;
using Game;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;

namespace Example
{
    // Turns typed lines into pointer, click and key input and runs the player loop.
    public static class Host
    {
        public static void Run(TextReader input)
        {
            string line;
            // A null line means the input has ended, so the loop falls through to
            // Application.Quit; a false result from Execute returns without calling it again.
            while ((line = input.ReadLine()) != null)
                if (!Execute(line))
                    return;
            Application.Quit();
        }

        // Runs one line; false once the game quit.
        public static bool Execute(string line)
        {
            // Echoing the line first keeps each command next to the output it produced.
            Console.WriteLine("> " + line);
            // Trimmed, then split into at most two pieces. "call Bear Attack" gives cmd "call" and
            // the rest "Bear Attack", which Call splits again. A blank line gives no pieces and so
            // the empty command.
            var parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            var cmd = parts.Length > 0 ? parts[0] : "";
            var arg = parts.Length > 1 ? parts[1].Trim() : "";
            // Every command, even a blank or rejected one, advances at least one frame before the
            // next line is read.
            var frames = 1;
            // Point, Call and the parses throw FormatException, and Enum.Parse throws
            // ArgumentException. The catch prints one message and the frames still run; frames
            // stays 1 when wait fails before its assignment.
            try
            {
                switch (cmd)
                {
                    case "press": Input.SetMousePosition(Point(arg)); Input.SetMouseButton(true); break;
                    case "move": Input.SetMousePosition(Point(arg)); break;
                    case "release": Input.SetMouseButton(false); break;
                    case "click":
                        // The event system is asked first, and the name is tried on native dialogs
                        // only when it finds no match. Repeated names need the parent prefix that
                        // Label prints, such as SettingsPopup/closeBtn.
                        if (!EventSystem.Click(arg) && !NativeDialogs.Click(arg))
                            Console.WriteLine($"no button {arg}");
                        break;
                    case "call": Call(arg); break;
                    // The name match ignores case, so "escape" works. An unknown name throws
                    // ArgumentException and is reported as bad arguments.
                    case "key": Input.PressKey(Enum.Parse<KeyCode>(arg, true)); frames = 2; break; // down, then up
                    // Seconds become frames at 60 each, rounded. "wait 0.5" gives 30 frames, "wait
                    // 0.01" rounds 0.6 up to 1, and zero or negative values clamp to 1.
                    case "wait": frames = Math.Max(1, (int)Math.Round(float.Parse(arg, CultureInfo.InvariantCulture) * 60)); break;
                    case "screen": PrintScreen(); break;
                    case "quit": Application.Quit(); break;
                    case "": break;
                    default: Console.WriteLine($"unknown command: {line} (press X Y, move X Y, release, click NAME, call OBJECT METHOD, key NAME, wait SECONDS, screen, quit)"); break;
                }
            }
            catch (Exception e) when (e is FormatException or ArgumentException) { Console.WriteLine($"bad arguments: {line}"); }
            // Stops early once the engine reports quit, so a quit during a wait runs no further
            // frames.
            for (var i = 0; i < frames && !Engine.QuitRequested; i++)
                Engine.RunFrame();
            // Run stops reading input when this is false.
            return !Engine.QuitRequested;
        }

        // Does the inspector's part: runs the [Button] method of a component on the scene object of that name.
        static void Call(string arg)
        {
            // Needs exactly two words, the object name and then the method name; anything else
            // throws FormatException for Execute to report.
            var words = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length != 2) throw new FormatException();
            var go = Lanvinor.InjectAttribute.FindByName(words[0]);
            // If the object is not found, default leaves method null. Otherwise the object's
            // MonoBehaviours are checked in order, and the first whose type has an instance method
            // of that name, public or not, marked with ButtonAttribute (inherited attributes
            // counted) is chosen. The method is invoked with no arguments.
            var (owner, method) = go ? go.GetComponents<MonoBehaviour>()
                .Select(c => (c, c.GetType().GetMethod(words[1], BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)))
                .FirstOrDefault(x => x.Item2?.IsDefined(typeof(ButtonAttribute), true) == true) : default;
            if (method == null)
                Console.WriteLine($"no button {arg}");
            else
                method.Invoke(owner, null);
        }

        static Vector2 Point(string arg)
        {
            // "120 340" parses with the invariant culture to (120, 340); one or three numbers
            // throw FormatException.
            var xy = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            if (xy.Length != 2) throw new FormatException();
            return new Vector2(xy[0], xy[1]);
        }

        // The active texts, buttons and toggles, the menu's shop notice and shine, the bear's state and hat; while playing,
        // the camera's shake and blur and where the cups, paws, pickups and the ball in hand are.
        static void PrintScreen()
        {
            // FindObjectsOfType skips inactive objects, so only shown texts are printed. Duplicate
            // names for Label are counted among those active ones only.
            var texts = UnityEngine.Object.FindObjectsOfType<TextMeshProUGUI>();
            foreach (var t in texts)
                Console.WriteLine($"text {Label(t, texts)}: {t.text}");
            var buttons = UnityEngine.Object.FindObjectsOfType<Button>();
            // Only interactable buttons are listed.
            foreach (var b in buttons.Where(b => b.interactable))
                Console.WriteLine($"button {Label(b, buttons)}");
            foreach (var t in UnityEngine.Object.FindObjectsOfType<Toggle>())
                Console.WriteLine($"toggle {t.name}: {(t.isOn ? "on" : "off")}");
            var menu = UnityEngine.Object.FindObjectOfType<MainMenuUi>();
            // The icon counts only when it and all its parents are active.
            if (menu && menu.shopNotificationIcon.gameObject.activeInHierarchy) Console.WriteLine($"image {menu.shopNotificationIcon.name}");
            if (menu && menu.shopBtn.GetComponent<UIShiny>().play) Console.WriteLine($"shine {menu.shopBtn.name}");
            var bear = UnityEngine.Object.FindObjectOfType<Bear>();
            // The hat is the first shop-item child left active, otherwise "no hat".
            if (bear) Console.WriteLine($"bear {bear.State}, {bear.hats.FirstOrDefault(h => h.gameObject.activeSelf)?.name ?? "no hat"}");
            var cam = Camera.main;
            // Everything below needs a camera and the gameplay screen; on any other screen the
            // print ends here.
            if (!cam || !C.I.screenM.IsShown(ScreenID.Gameplay)) return;
            var camFx = UnityEngine.Object.FindObjectOfType<GameplayCameraController>();
            // Shake reads 0 while not shaking. The 0.## format prints up to two decimals, so 0.123
            // shows as 0.12.
            Console.WriteLine($"camera shake {(camFx.shakeFx.IsShaking() ? camFx.shakeFx.distance : 0):0.##}, blur {camFx.blurFx.tr.Strength:0.##}");
            // Scored cups and cups with an x scale of zero or less are skipped, and the rest go
            // left to right by world x. Each point is raised TargetY - TableY (0.1 m) from the
            // cup's base to the height of its ballTarget.
            foreach (var cup in UnityEngine.Object.FindObjectsOfType<Cup>().Where(c => !c.scored && c.transform.localScale.x > 0).OrderBy(c => c.transform.position.x))
                Console.WriteLine($"{(cup.isSobering ? "sobering cup" : "cup")} at {Pixels(cam, cup.transform.position + Vector3.up * (Game.TargetY - Game.TableY))}");
            foreach (var paw in UnityEngine.Object.FindObjectsOfType<BearPaw>().Where(p => p.HasSomeTarget))
                Console.WriteLine($"bear paw at {Pixels(cam, paw.transform.position)}");
            foreach (var c in UnityEngine.Object.FindObjectsOfType<Collectable>().Where(c => !c.collected))
                Console.WriteLine($"{c.name} at {Pixels(cam, c.transform.position)}");
            // The held ball is reported at its tweenable child, which carries the Rigidbody and
            // the colliders.
            var ball = UnityEngine.Object.FindObjectOfType<BallsHolder>()?.ball;
            if (ball) Console.WriteLine($"ball at {Pixels(cam, ball.tweenable.position)}");
        }

        // The name, after its parent's where the name repeats (as click takes it).
        static string Label(Component c, Component[] all) => (all.Count(o => o.name == c.name) > 1 ? c.transform.parent.name + "/" : "") + c.name;

        static string Pixels(Camera cam, Vector3 world)
        {
            // Depth is dropped and x and y are rounded, so (412.6, 300.2) prints "413 300", a form
            // that press and move accept back.
            var p = cam.WorldToScreenPoint(world);
            return $"{Mathf.RoundToInt(p.x)} {Mathf.RoundToInt(p.y)}";
        }
    }
}
