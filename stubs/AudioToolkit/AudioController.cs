// Stand-in for Audio Toolkit's AudioController: prints what it would play; nothing is heard at volume 0.
using System;
using System.Globalization;

public static class AudioController
{
    static float volume = 1;

    public static void Play(string name)
    {
        if (volume > 0) Console.WriteLine("audio play " + name);
    }

    public static void PlayMusic(string name)
    {
        if (volume > 0) Console.WriteLine("audio music " + name);
    }

    public static void StopMusic(float fadeOut = 0) => Console.WriteLine("audio stop music");

    public static void SetGlobalVolume(float v)
    {
        volume = v;
        Console.WriteLine("audio volume " + v.ToString(CultureInfo.InvariantCulture));
    }
}
