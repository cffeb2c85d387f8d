// The start: builds the 2D scene (or the 3D one, with the argument 3d) and plays it from commands
// read on standard input, one a line.
using System;
using System.Linq;
using UnityEngine;

public static class Program
{
    const string Usage = "usage: hold [W A S D Mouse0 Mouse1]... | mouse X Y | back | click start|confirm|cancel | wait N";

    public static void Main(string[] args)
    {
        // Any first argument other than 3d, or no argument at all, gives the 2D scene.
        IScene scene = args.FirstOrDefault() == "3d" ? new Scene3D() : new Scene2D();
        Engine.Run(1); // the scene's first frame runs as it loads, before any input
        for (string line; (line = Console.ReadLine()) != null;)
        {
            // A blank line splits to no words, so FirstOrDefault gives null and the usage text is
            // printed.
            var answer = Command(scene, line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            if (answer != null) Console.WriteLine(answer);
        }
    }

    static string Command(IScene scene, string[] words)
    {
        switch (words.FirstOrDefault())
        {
            // Each named key must be a KeyCode name, matched case-sensitively, or the whole line
            // gets the usage. The held set is replaced, so a bare hold releases every key.
            case "hold" when words.Skip(1).All(Enum.GetNames<KeyCode>().Contains):
                Input.held.Clear();
                Input.held.UnionWith(words.Skip(1).Select(Enum.Parse<KeyCode>));
                return null;
            case "mouse" when words.Length == 3 && float.TryParse(words[1], out var x) && float.TryParse(words[2], out var y):
                Input.mousePosition = new Vector3(x, y, 0);
                return null;
            case "back" when words.Length == 1:
                // The press lasts only to the end of the next frame that runs, so it takes effect
                // on the next wait.
                Input.PressButton("Cancel");
                return null;
            case "click" when words.Length == 2:
                var button = words[1] == "start" ? StartMenu.Instance?.btnStart
                    : words[1] == "confirm" ? PauseMenu.Instance?.btnConfirm
                    : words[1] == "cancel" ? PauseMenu.Instance?.btnCancel : null;
                // An unknown name, a menu with no instance, or a button in an inactive menu all
                // give the not-open answer.
                if (button == null || !button.gameObject.activeInHierarchy) return words[1] + " is not open";
                button.onClick.Invoke();
                return null;
            // Only wait prints the report; wait 0 reports without running a frame.
            case "wait" when words.Length == 2 && int.TryParse(words[1], out var frames) && frames >= 0:
                Engine.Run(frames);
                return scene.Report();
            default:
                return Usage;
        }
    }
}
