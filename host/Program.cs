// The start: loads the scene and runs the typed commands from standard input, a line each.
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        var scene = Scene.Load(Environment.TickCount);
        string line;
        while (!scene.Quit && (line = Console.ReadLine()) != null)
        {
            try
            {
                var output = scene.Command(line);
                if (output.Length > 0) Console.WriteLine(output.TrimEnd());
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
        return 0;
    }
}
