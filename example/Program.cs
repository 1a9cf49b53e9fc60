// The start: Unity's part of the game. It registers the scene layouts, loads the first scene (Start,
// or the one the first argument names, as the editor plays the open scene), runs frames and takes
// each line of standard input as a tap ("Component.Method [argument]", or "wait N").
using System;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		Layouts.Register();
		Runner.Load(args.Length > 0 ? args[0] : "Start");
		Runner.Run(1);
		string tap;
		while ((tap = Console.ReadLine()) != null)
		{
			if (tap.Trim().Length > 0 && !tap.StartsWith("#"))
			{
				Console.WriteLine("> " + tap);
				Layouts.Tap(tap);
			}
		}
	}
}
