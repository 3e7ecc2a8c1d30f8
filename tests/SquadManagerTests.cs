/*
 * Checks SquadManager's bookkeeping: registration in Managers, how Add groups soldiers into squads
 * by distance, and what the periodic tick does. The tick refreshes nearby enemies, merges
 * overlapping squads, drops members who move away, disbands empty squads and places squadless
 * members. Soldiers sit on the x axis so distances can be read off directly. Playing one or two
 * seconds gives the tick time to run.
 */
using System.Linq;
using Rust.Ai;
using UnityEngine;
using Xunit;

public class SquadManagerTests : EngineTest
{
    readonly SquadManager manager = new GameObject("manager").AddComponent<SquadManager>();

    [Fact]
    public void AwakeRegistersTheManagerAndOnDestroyUnregistersIt()
    {
        Assert.Contains(manager, SquadManager.Managers);

        Object.Destroy(manager.gameObject);

        Assert.DoesNotContain(manager, SquadManager.Managers);
    }

    [Fact]
    public void AddJoinsTheFirstSquadInRangeElseANewOneAndStartsTicking()
    {
        var a = Soldier(manager, 0f);
        var b = Soldier(manager, 10f);
        var c = Soldier(manager, 40f);

        // The soldiers at 0 and 10 share a squad and the one at 40 starts a new one. The shared
        // squad's position is 5, midway between its members.
        Assert.Same(a.Squad, b.Squad);
        Assert.NotSame(a.Squad, c.Squad);
        Assert.Equal(new[] { a.Squad, c.Squad }, manager.Squads);
        Assert.Equal(new Vector3(5f, 0f, 0f), a.Squad.Position);
        Assert.True(manager.IsTicking);
    }

    [Fact]
    public void RemoveMakesTheMemberSquadlessAndTheNextTickDisbandsTheSquadAndStopsTicking()
    {
        var member = Soldier(manager, 0f);
        var squad = member.Squad;

        manager.Remove(member);

        Assert.Null(member.Squad);
        Assert.Contains(member, manager.SquadlessMembers);
        Assert.Empty(squad.Members);

        // One second of play lets the tick run and disband the emptied squad.
        Play(1f);
        Assert.Empty(manager.Squads);
        Assert.False(manager.IsTicking);

        // Tick sets IsTicking again whenever it runs, so it stays false only if the invoke was cancelled.
        Play(2f);
        Assert.False(manager.IsTicking);
    }

    [Fact]
    public void TickUpdatesEachSquadsNearbyEnemies()
    {
        var member = Soldier(manager, 0f);
        var near = new GameObject("near").AddComponent<BaseEntity>();
        near.transform.position = new Vector3(0f, 0f, 10f);
        var far = new GameObject("far").AddComponent<BaseEntity>();
        far.transform.position = new Vector3(0f, 0f, 20f);
        var disabled = new GameObject("disabled").AddComponent<BaseEntity>();
        // The disabled entity stays at the origin next to the member, yet it is left out. The
        // entity at 10 counts as nearby and the one at 20 does not.
        disabled.enabled = false;

        Play(1f);

        Assert.Equal(new[] { near }, member.Squad.NearbyEnemies);
    }

    [Fact]
    public void GetSquadClosestToPointFindsTheNearestSquad()
    {
        // With no squads, the result is null and the distance is float.MaxValue.
        Assert.Null(manager.GetSquadClosestToPoint(Vector3.zero, out var none));
        Assert.Equal(float.MaxValue, none);

        Soldier(manager, 0f);
        var far = Soldier(manager, 40f);

        // From x 30, the squad at 40 is 10 away, reported squared as 100. The squad at 0 is 30
        // away, squared 900.
        Assert.Same(far.Squad, manager.GetSquadClosestToPoint(new Vector3(30f, 0f, 0f), out var distSqr));
        Assert.Equal(100f, distSqr);
    }

    [Fact]
    public void TickMergesSquadsWhoseBoundsIntersectAndPointsTheMovedMembersAtTheirNewSquad()
    {
        var a = Soldier(manager, 0f);
        var b = Soldier(manager, 20f);
        var absorbed = b.Squad;
        // b starts its own squad at 20 and is then moved onto a, so their squads overlap when the
        // tick next runs.
        b.transform.position = Vector3.zero;

        Play(2f);

        Assert.Equal(new[] { a.Squad }, manager.Squads);
        Assert.Equal(new[] { a, b }, a.Squad.Members);
        Assert.Same(a.Squad, b.Squad);
        Assert.Null(absorbed.Manager);

        // Removing b afterwards takes it out of a's squad, which shows b's Squad reference was
        // moved to the merged squad.
        manager.Remove(b);
        Assert.Equal(new[] { a }, a.Squad.Members);
    }

    [Fact]
    public void MembersPastTheRadiusAreDroppedAndTheEmptiedSquadIsDisbanded()
    {
        var a = Soldier(manager, 0f);
        var b = Soldier(manager, 10f);
        // b is moved 100 units away after both joined one squad. The tick then leaves both members
        // squadless, not just the one that moved, and with no squads left the ticking stops.
        b.transform.position = new Vector3(100f, 0f, 0f);

        Play(1f);

        Assert.Empty(manager.Squads);
        Assert.False(manager.IsTicking);
        Assert.Equal(new[] { a, b }, manager.SquadlessMembers);
        Assert.Null(a.Squad);
    }

    [Fact]
    public void ASquadlessMemberInRangeOfTwoSquadsJoinsOnlyTheFirst()
    {
        var a = Soldier(manager, 0f);
        var b = Soldier(manager, 20f);
        var between = Soldier(manager, 10f);
        // Removing the soldier at 10 leaves it squadless between the squads at 0 and 20, both
        // within reach. The tick places it in a's squad only.
        manager.Remove(between);

        Play(1f);

        Assert.Same(a.Squad, between.Squad);
        Assert.Single(manager.Squads, squad => squad.Members.Contains(between));
        Assert.Empty(manager.SquadlessMembers);
    }
}
