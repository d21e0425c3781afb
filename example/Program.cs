// The start: does Unity's part and no more. Registers the game's scenes, loads the menu and plays
// one round with two pads: Play, both pads join, Start, the match until it ends, A back to the menu,
// Quit. Prints each scene reached and the end screen's text.
using System;
using System.IO;
using Stubs;
using TMPro;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
    public static int Main() => Run(Console.Out) ? 0 : 1;

    public static bool Run(TextWriter output)
    {
        Scenes.Register();
        Host.Boot(0);
        string shown = null;
        void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                if (Host.Scene != shown)
                    output.WriteLine("Scene: " + (shown = Host.Scene));
                Host.Frame();
            }
        }

        Frames(2);
        Object.FindObjectOfType<ButtonFunctionality>().LoadSceneByName("Lobby");
        Frames(2);
        Host.Pad(0, a: true);
        Host.Pad(1, a: true);
        Frames(2);
        Host.Pad(0, start: true);
        Host.Pad(1);
        Frames(2);
        Host.Pad(0);
        while (Host.Scene == "MainGame" && Time.timeSinceLevelLoad < 600)
            Frames(1);
        if (Host.Scene == "MainGame")
        {
            output.WriteLine("The match did not end.");
            return false;
        }
        Frames(60);
        output.WriteLine(Object.FindObjectOfType<TextMeshProUGUI>().text);
        Host.Pad(0, a: true);
        Frames(2);
        Host.Pad(0);
        Frames(1);
        Object.FindObjectOfType<ButtonFunctionality>().QuitGame();
        return Host.QuitRequested;
    }
}
