/*
 * Builds debug log text: Join turns each argument into text, writing "null" for a null one, and
 * joins them with single spaces. Log sends that text straight to Unity's console, while Plain
 * wraps it in a Line whose properties add rich-text tags before Line.Log prints it.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// Debug log shortcuts: arguments are joined with spaces; Plain(..) can be coloured or bolded
/// before Log().
/// </summary>
public static class D
{
    public static void Log(params object[] args)
    {
        Debug.Log(Join(args));
    }

    public static Line Plain(params object[] args)
    {
        return new Line(Join(args));
    }

    private static string Join(object[] args)
    {
        // A null params array itself, as from Log(null), logs "null" instead of throwing;
        // Log("hp", null, 3) logs "hp null 3".
        return args == null ? "null" : string.Join(" ", args.Select(a => a == null ? "null" : a.ToString()));
    }

    public class Line
    {
        private string _text;

        public Line(string text)
        {
            _text = text;
        }

        public Line Red { get { return Paint("red"); } }
        public Line Green { get { return Paint("green"); } }
        public Line Blue { get { return Paint("blue"); } }

        public Line Bold
        {
            get
            {
                // Each tag wraps the text built so far on the same Line, so order matters:
                // Plain("x").Red.Bold gives "<b><color=red>x</color></b>", and reading a property
                // twice wraps twice.
                _text = "<b>" + _text + "</b>";
                return this;
            }
        }

        public void Log()
        {
            Debug.Log(_text);
        }

        private Line Paint(string color)
        {
            _text = "<color=" + color + ">" + _text + "</color>";
            return this;
        }
    }
}
