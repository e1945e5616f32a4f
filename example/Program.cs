// The host's entry point: builds the scene, then runs one command a line from standard input.
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        GameScene.Build();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Commands.Run(line);
        }
    }
}
