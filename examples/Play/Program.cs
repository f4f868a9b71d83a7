using System;
using Plugins.Extensions.NGUI.Scripts.UI;
using UnityEngine;

namespace Play
{
    /// <summary>
    /// Boots the game from its installers and plays the lines typed on standard input:
    /// `click NAME`, `show NAME`, `frames N`, `quit`.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Debug.Logged += line => Console.WriteLine("log: " + line);
            var host = new Host();
            host.WindowOpened += name => Console.WriteLine("window: " + name);
            host.Run();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0) continue;
                if (words[0] == "quit") break;
                if (words[0] == "frames" && words.Length == 2 && int.TryParse(words[1], out var n)) host.Frames(n);
                else if (words[0] == "click" && words.Length == 2) Console.WriteLine(host.Click(words[1]) ? "clicked " + words[1] : "no active object named " + words[1]);
                else if (words[0] == "show" && words.Length == 2) Console.WriteLine(Show(words[1]));
                else Console.WriteLine("lines: click NAME, show NAME, frames N, quit");
            }
            PlayerPrefs.Save();
        }

        // The text of the label of that name, or that the object is on screen.
        static string Show(string name)
        {
            var target = Host.Find(name);
            if (target == null) return "no active object named " + name;
            var label = target.GetComponent<UILabel>();
            return name + (label != null ? ": " + label.text : " is shown");
        }
    }
}
