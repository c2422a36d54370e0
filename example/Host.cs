/*
 * Reads commands from standard input and drives the scene with them. After a first second of
 * frames it prints the screen. Each tap then runs two more seconds, each wait runs the given span,
 * and the screen is printed again. Any other line prints only the usage.
 */
using System;
using System.Globalization;
using System.Linq;

// The start: builds the scene, then takes one tap a line (`tap NAME`, `wait SECONDS`) and prints the screen.
public static class Host
{
    public static void Main(string[] args)
    {
        Scene scene = new Scene(args.Contains("--daily"));
        scene.Run(1f);
        Console.Write(scene.Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // RemoveEmptyEntries lets extra spaces pass, so "tap  Next" still splits into two
            // words.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 2 && words[0] == "tap")
            {
                Console.WriteLine(scene.Tap(words[1]) ? "> " + line : "> " + line + " (refused)");
                scene.Run(2f);
            }
            else if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
            {
                Console.WriteLine("> " + line);
                scene.Run(seconds);
            }
            else
            {
                Console.WriteLine("type: tap NAME (Letter1..Letter12, 1..18, Hint1..Hint3, Next, Retry, OK) or wait SECONDS");
                continue;
            }
            Console.Write(scene.Screen());
        }
    }
}
