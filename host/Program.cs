// The start: does the engine's part for the first scene ("Loading"). Creates the GameEngineLoader
// object with its default fields, then runs the frame loop at a fixed step, in real time, for the
// seconds given as argument (30 by default) or until the game quits. What Debug.Log prints goes to
// the console; each line typed on standard input is a key name (KeyCode), pressed for one frame.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using Priravia.Engine.Core;
using UnityEngine;

public static class Program
{
    private const float Step = 1f / 60f;

    public static void Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 30f;

        ConcurrentQueue<string> typed = new ConcurrentQueue<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) typed.Enqueue(line.Trim());
        }) { IsBackground = true }.Start();

        EngineLoop.Reset("Loading");
        new GameObject("GameEngineLoader").AddComponent<GameEngineLoader>();

        Stopwatch clock = Stopwatch.StartNew();
        for (int frame = 0; frame * Step < seconds && !EngineLoop.HasQuit; frame++)
        {
            TimeSpan due = TimeSpan.FromSeconds(frame * Step);
            if (clock.Elapsed < due) Thread.Sleep(due - clock.Elapsed);
            while (typed.TryDequeue(out string name))
            {
                if (Enum.TryParse(name, true, out KeyCode key)) Input.PressKey(key);
                else UnityEngine.Debug.LogWarning("No key named '" + name + "'.");
            }
            EngineLoop.Step(Step);
        }
    }
}
