using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        var commands = new Commands();
        commands.Boot();
        Console.WriteLine("ready");
        string line;
        while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
        {
            var output = commands.Run(line);
            if (output.Length > 0) Console.WriteLine(output);
        }
        if (!Engine.quitRequested) commands.Run("quit");
    }
}
