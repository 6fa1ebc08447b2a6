using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Loads a scene through the example's builders and drives it with the example's steps, keeping the log.</summary>
static class Game
{
    public static readonly List<string> Log = new List<string>();

    public static void Load(string scene)
    {
        Log.Clear();
        Scenes.Register();
        Engine.Reset(1);
        Engine.log = Log.Add;
        Engine.Load(scene);
    }

    /// <summary>The World with its intro skipped, and without the rider and the boulder unless asked.</summary>
    public static void Battle(bool riderAndBoulder = false)
    {
        Load("World");
        Run("3 Space");
        GameObject.Find("HorseRider").SetActive(riderAndBoulder);
        GameObject.Find("CatapultBoulder").SetActive(riderAndBoulder);
    }

    /// <summary>The rider held still at the player, its knock-down trigger shown.</summary>
    public static HorseRider RiderAtPlayer()
    {
        var rider = Get<HorseRider>("HorseRider");
        rider.enabled = false;
        rider.horseHolder.SetActive(true);
        rider.transform.position = Player.position;
        return rider;
    }

    public static void Run(string step) => Program.Step(step);

    public static int Count(string text) => Log.Count(line => line.Contains(text));

    public static T Get<T>(string name) where T : class => GameObject.Find(name).GetComponent<T>();

    public static Transform Player => GameObject.FindGameObjectWithTag("Player").transform;

    public static Health Health => Get<Health>("GameState");

    /// <summary>A soldier from the scene's prefab, placed as GameState places one.</summary>
    public static AISoldier Soldier(Vector3 offset) =>
        Object.Instantiate(Get<GameState>("GameState").aiSoldierObject, Player.position + offset, Quaternion.identity).GetComponent<AISoldier>();
}
