// The engine's part: loads a scene, runs its frames and feeds the input typed on stdin, one step a line:
// SECONDS [INPUT ...] holds the inputs for that many seconds of game time. An INPUT is a key or button
// (Space, Escape, Fire1, Fire2, Run), an axis NAME=VALUE (Vertical=1, Mouse_X=4: _ stands for a space)
// or click=METHOD for a menu button. After each step it prints a status line.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Register();
        Engine.Reset(1);
        Engine.Load(args.Length > 0 ? args[0] : "Menu");
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0) continue;
            Step(line);
            Console.WriteLine(Status());
        }
    }

    public static void Step(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        Input.held.Clear();
        Input.axes.Clear();
        string click = null;
        foreach (string word in words.Skip(1))
        {
            string[] pair = word.Split('=');
            if (pair[0] == "click") click = pair[1];
            else if (pair.Length == 2) Input.axes[pair[0].Replace('_', ' ')] = float.Parse(pair[1], CultureInfo.InvariantCulture);
            else Input.held.Add(word);
        }
        if (click != null) GameObject.Find("Menu")?.SendMessage(click);
        float end = Time.time + float.Parse(words[0], CultureInfo.InvariantCulture);
        while (!Engine.quit && Time.time < end - 1e-4f)
            Engine.Frame();
    }

    public static string Status()
    {
        string status = $"[{Time.time,7:0.00}] {Engine.sceneName}";
        GameObject state = GameObject.Find("GameState");
        if (state == null) return status;
        Health health = state.GetComponent<Health>();
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        Transform camera = GameObject.Find("PlayerCamera").transform;
        GameObject rider = GameObject.Find("HorseRider");
        string riding = rider == null ? "gone" : rider.GetComponent<HorseRider>().horseHolder.activeSelf ? rider.transform.position.ToString() : "hidden";
        float pitch = camera.localEulerAngles.x > 180 ? camera.localEulerAngles.x - 360 : camera.localEulerAngles.x;
        return status + $" | health {health.currentHealth} | slain {state.GetComponent<GameState>().numberOfSoldiersSlain}" +
            $" | soldiers {UnityEngine.Object.FindObjectsOfType<AISoldier>().Count(s => s.alive)}" +
            $" | {(health.playerIsDead ? "dead" : health.playerIsDown ? "down" : "up")} | pos {player.transform.position}" +
            $" | yaw {player.transform.rotation.eulerAngles.y:0} | pitch {pitch:0} | head {camera.position}" +
            $" | rattle {player.GetComponent<fp_ArmourTurnLoop>().rattleSource.volume:0.00} | view {Engine.shown} | rider {riding}";
    }
}
