/*
 * Drives SquadManager callouts through OnActionCallback and checks which effects reach
 * Effect.server.Played; it also tests the two patrol point lookups. Time advances only through
 * Play, in 0.05 second frames, so cooldowns and delayed replies are reached by playing past them.
 * Each test sets an effect's resourcePath first so the recorded entries can be matched by name.
 */
using Rust.Ai;
using UnityEngine;
using Xunit;

public class CalloutTests : EngineTest
{
    readonly SquadManager manager = new GameObject("manager").AddComponent<SquadManager>();

    [Fact]
    public void ACalloutPlaysOnTheHeadBoneAndTheSameTopicWithinItsCooldownDoesNot()
    {
        manager.ReloadEffect.resourcePath = "reload.prefab";
        var member = Soldier(manager, 0f);

        manager.OnActionCallback(SquadManager.ActionCallbackEnum.Reload, member.Squad, member);
        // Playing one second less than the topic cooldown keeps the second Reload inside it, so
        // one effect is expected; two more seconds move past it, and a third Reload plays.
        Play(SquadManager.squad_min_delay_topic_speak - 1f);
        manager.OnActionCallback(SquadManager.ActionCallbackEnum.Reload, member.Squad, member);

        Assert.Equal(new[] { ("reload.prefab", (Component)member.Entity, StringPool.Get("head")) }, Effect.server.Played);

        Play(2f);
        manager.OnActionCallback(SquadManager.ActionCallbackEnum.Reload, member.Squad, member);
        Assert.Equal(2, Effect.server.Played.Count);
    }

    [Fact]
    public void ADeadMembersCalloutPlaysNothing()
    {
        manager.DeathEffect.resourcePath = "death.prefab";
        var member = Soldier(manager, 0f);
        Object.Destroy(member.Entity);

        manager.OnActionCallback(SquadManager.ActionCallbackEnum.Death, member.Squad, member);

        Assert.Empty(Effect.server.Played);
    }

    [Fact]
    public void AggroIsAnsweredByAnotherMemberAfterItsDelay()
    {
        manager.AggroEffect.resourcePath = "aggro.prefab";
        manager.RespondOkEffect.resourcePath = "ok.prefab";
        var speaker = Soldier(manager, 0f);
        // At 5 units the second soldier is close enough to join the speaker's squad, which makes
        // it a member that can answer.
        var other = Soldier(manager, 5f);

        manager.OnActionCallback(SquadManager.ActionCallbackEnum.Aggro, speaker.Squad, speaker);
        // After 1.4 seconds only the aggro effect has played; after 3.6 seconds in all the other
        // member's ok reply has followed, so the reply delay falls between those two times.
        Play(1.4f);
        Assert.Single(Effect.server.Played);

        Play(2.2f);
        Assert.Equal(("ok.prefab", (Component)other.Entity, StringPool.Get("head")), Effect.server.Played[1]);
    }

    [Fact]
    public void GetFirstPatrolPointInRangeTakesTheFirstNodeWithinBothBoundsInclusive()
    {
        var group = new GameObject("patrol").transform;
        manager.PatrolPointGroup = group;
        var nodes = new[] { Node(group, 5f), Node(group, 100f), Node(group, 150f) };

        // Nodes lie at 5, 100 and 150 from the origin. With bounds 10 to 100, the node at 5 is too
        // near and the node at 100 is returned, so the upper bound is inclusive. With bounds 5 to
        // 200, the node at 5 is returned, so the lower bound is inclusive. Nothing lies between
        // 200 and 300.
        Assert.Same(nodes[1], manager.GetFirstPatrolPointInRange(Vector3.zero, 10f, 100f));
        Assert.Same(nodes[0], manager.GetFirstPatrolPointInRange(Vector3.zero, 5f, 200f));
        Assert.Null(manager.GetFirstPatrolPointInRange(Vector3.zero, 200f, 300f));
    }

    [Fact]
    public void GetRandomPatrolPointInRangePutsThePointItReturnsOnCooldown()
    {
        var group = new GameObject("patrol").transform;
        manager.PatrolPointGroup = group;
        // The fixed seed keeps the random pick repeatable. Only the node at 50 is returned here.
        // Once handed out, it is on cooldown, so the next call gets null until the cooldown has
        // passed.
        UnityEngine.Random.InitState(1);
        var node = Node(group, 50f);
        Node(group, 500f);

        Assert.Same(node, manager.GetRandomPatrolPointInRange(Vector3.zero));
        Assert.Null(manager.GetRandomPatrolPointInRange(Vector3.zero));

        Play(SquadManager.squad_patrol_point_cooldown + 0.1f);
        Assert.Same(node, manager.GetRandomPatrolPointInRange(Vector3.zero));
    }

    /// <summary>
    /// Places a node on the x axis at the given distance, under the group the manager searches.
    /// </summary>
    static PathInterestNode Node(Transform group, float x)
    {
        var node = new GameObject("node").AddComponent<PathInterestNode>();
        node.transform.position = new Vector3(x, 0f, 0f);
        node.transform.parent = group;
        return node;
    }
}
