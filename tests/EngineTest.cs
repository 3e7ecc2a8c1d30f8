/*
 * Captures console output for assertions, steps time in 0.05 second frames and builds squad
 * soldiers. Dispose destroys every GameObject and clears the unsupported formats and played
 * effects, so nothing carries over into the next test. Tests run one at a time because they all
 * share this state.
 */
using System;
using System.IO;
using Rust.Ai;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the engine's part for a test: its scene is destroyed afterwards, and the device and the
/// console are put back.
/// </summary>
public abstract class EngineTest : IDisposable
{
    protected readonly StringWriter Output = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected EngineTest()
    {
        Console.SetOut(Output);
    }

    protected static void Play(float seconds)
    {
        // The loop counts up in float steps, so the frame count can differ by one from seconds
        // divided by 0.05.
        for (float t = 0f; t < seconds; t += 0.05f) Engine.Frame(0.05f);
    }

    protected static SquadMember Soldier(SquadManager manager, float x, float z = 0f)
    {
        var soldier = new GameObject("soldier");
        soldier.transform.position = new Vector3(x, 0f, z);
        var member = soldier.AddComponent<SquadMember>();
        member.Entity = soldier.AddComponent<BaseEntity>();
        // With a null manager, the soldier is built but joins no squad.
        manager?.Add(member);
        return member;
    }

    public void Dispose()
    {
        foreach (var gameObject in UnityEngine.Object.FindObjectsOfType<GameObject>()) UnityEngine.Object.Destroy(gameObject);
        SystemInfo.UnsupportedRenderTextureFormats.Clear();
        Effect.server.Played.Clear();
        Console.SetOut(console);
    }
}
