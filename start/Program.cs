// The start: builds the game's scene, then plays it from the terminal, one command a line, until
// the input ends or the game quits. --seed N makes the shuffles and draws repeatable.
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        int seed = Array.IndexOf(args, "--seed");
        if(seed >= 0 && seed + 1 < args.Length)
        {
            UnityEngine.Random.InitState(int.Parse(args[seed + 1]));
        }

        GameScene scene = GameScene.Build();
        Console.Write(scene.Screen());
        string line;
        while(!Application.quitting && (line = Console.ReadLine()) != null)
        {
            Console.Write(scene.Command(line));
        }
    }
}
