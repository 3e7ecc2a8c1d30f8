// Does the engine's part: builds the scene's objects, plays frames through the engine stand-in
// and prints what comes of them.
using System;
using System.Globalization;
using Rust.Ai;
using UnityEngine;

/// <summary>
/// Picks the run by the first argument; blockcompress also needs W and H, and any other input
/// prints the usage and returns 2.
/// </summary>
static class Program
{
    static int Main(string[] args)
    {
        if (args.Length >= 1 && args[0] == "squads") return Squads(args);
        if (args.Length >= 3 && args[0] == "blockcompress") return BlockCompress(args);
        Console.Error.WriteLine("usage: squads X,Y,Z [X,Y,Z ...] | blockcompress W H [--no-argbfloat]");
        return 2;
    }

    static int Squads(string[] args)
    {
        var manager = new GameObject("SquadManager").AddComponent<SquadManager>();
        for (int i = 1; i < args.Length; i++)
        {
            // Parses X,Y,Z with the invariant culture, so a dot is the decimal sign on any
            // machine; fewer than three parts make the next line throw.
            var xyz = Array.ConvertAll(args[i].Split(','), s => float.Parse(s, CultureInfo.InvariantCulture));
            var soldier = new GameObject("soldier " + i);
            soldier.transform.position = new Vector3(xyz[0], xyz[1], xyz[2]);
            var member = soldier.AddComponent<SquadMember>();
            // Squad.Tick counts only members whose Entity is set, enabled and not destroyed.
            member.Entity = soldier.AddComponent<BaseEntity>();
            manager.Add(member);
        }

        // Forty frames of 0.05 s advance the clock by 2 s, so any coroutine due within that time
        // gets resumed.
        for (int frame = 0; frame < 40; frame++) Engine.Frame(0.05f);

        foreach (var squad in manager.Squads)
        {
            Console.WriteLine("squad at " + squad.Position + ":");
            foreach (var member in squad.Members) Console.WriteLine("  " + member.gameObject.name + " " + member.transform.position);
        }
        return 0;
    }

    static int BlockCompress(string[] args)
    {
        // An index above 0 keeps the flag from counting as the command word; it makes ARGBFloat
        // unsupported.
        if (Array.IndexOf(args, "--no-argbfloat") > 0) SystemInfo.UnsupportedRenderTextureFormats.Add(RenderTextureFormat.ARGBFloat);

        // The source image is a blank placeholder, set before the component is enabled, as the scene would.
        var gameObject = new GameObject("BlockCompress");
        // On an inactive object AddComponent defers Awake and OnEnable to SetActive(true), so they
        // see lena already set.
        gameObject.SetActive(false);
        var component = gameObject.AddComponent<global::BlockCompress>();
        component.lena = new Texture2D(int.Parse(args[1]), int.Parse(args[2]), TextureFormat.ARGB32, false, false);
        gameObject.SetActive(true);

        for (int frame = 1; frame <= 3; frame++)
        {
            Console.WriteLine("frame " + frame);
            Engine.Frame(1f / 60f);
        }
        return 0;
    }
}
