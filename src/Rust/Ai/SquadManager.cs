/*
 * Groups NPC squad members into squads by how close they are to each squad's position, and keeps
 * those groups current with a repeating tick. Add puts a member in a squad and starts the tick
 * when it creates the first squad. Each Tick merges squads whose bounds overlap, moves members who
 * strayed too far into SquadlessMembers, disbands squads left empty, lets squadless members rejoin
 * a squad in range, and refreshes each squad's enemies. LeaveSquad and the merge step feed the
 * shared DisbandingSquads queue, which only Tick drains. Voice lines go through OnActionCallback,
 * which mutes each topic for a while and can start a delayed reply from another member.
 */
using Facepunch;
using Network;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Rust.Ai
{
    public class SquadManager : FacepunchBehaviour
    {
        /*
         * global variables for tweaking squad controller
         * */
        [ServerVar(Help = "squad_tick_rate defines how often we tick a squad to manage its members. (default: 0.5)")]
        public static float squad_tick_rate = 0.5f;
        [ServerVar(Help = "squad_radius defines the max distance from the squad center a unit can be to be considered a member. (default: 15)")]
        public static float squad_radius = 15f;
        [ServerVar(Help = "squad_min_delay_individual_speak defines the minimum interval between each time a single individual is allowed to speak. (default: 5)")]
        public static float squad_min_delay_individual_speak = 5f;
        [ServerVar(Help = "squad_min_delay_topic_speak defines the minimum interval between each time a topic is allowed to be spoken about. (default: 11)")]
        public static float squad_min_delay_topic_speak = 11f;
        [ServerVar(Help = "If squad_disable is set to true then squads won't spawn.. which means there will not spawn any scientists. (default: false)")]
        public static bool squad_disable = false;
        [ServerVar(Help = "squad_max_population_military_tunnels defines the size of the squad population at military tunnels. (default: 3)")]
        public static int squad_max_population_military_tunnels = 3;
        [ServerVar(Help = "squad_spawn_per_tick_max_military_tunnels defines how many can maximum spawn at once at military tunnels. (default: 1)")]
        public static int squad_spawn_per_tick_max_military_tunnels = 1;
        [ServerVar(Help = "squad_spawn_per_tick_min_military_tunnels defineshow many will minimum spawn at once at military tunnels. (default: 1)")]
        public static int squad_spawn_per_tick_min_military_tunnels = 1;
        [ServerVar(Help = "squad_respawn_delay_max_military_tunnels defines the maximum delay between spawn ticks at military tunnels. (default: 1920)")]
        public static float squad_respawn_delay_max_military_tunnels = 1920f;
        [ServerVar(Help = "squad_respawn_delay_min_military_tunnels defines the minimum delay between spawn ticks at military tunnels. (default: 480)")]
        public static float squad_respawn_delay_min_military_tunnels = 480f;
        [ServerVar(Help = "If squad_try_spawn_intelligently is set to true then squads will try to prevent spawning right next to players.")]
        public static bool squad_try_spawn_intelligently = true;
        [ServerVar(Help = "squad_valid_aim_cone defines how close their aim needs to be on target in order to fire. (default: 5)")]
        public static float squad_valid_aim_cone = 0.8f;
        [ServerVar(Help = "squad_cover_compromised_cooldown defines how long a cover point is marked as compromised before it's cleared again for selection. (default: 10)")]
        public static float squad_cover_compromised_cooldown = 10f;
        [ServerVar(Help = "If squad_cover_use_path_distance is set to true then squads will look at the distance between the cover point and their target using the path between the two, rather than the straight-line distance.")]
        public static bool squad_cover_use_path_distance = true;
        [ServerVar(Help = "squad_cover_path_vs_straight_dist_max_diff defines what the maximum difference between straight-line distance and path distance can be when evaluating cover points. (default: 2)")]
        public static float squad_cover_path_vs_straight_dist_max_diff = 2f;
        [ServerVar(Help = "squad_door_trigger_size defines the size of the trigger box on doors that opens the door as NPCs walk close to it (default: 1.5)")]
        public static float squad_door_trigger_size = 1.5f;
        [ServerVar(Help = "squad_patrol_point_cooldown defines the cooldown time on a patrol point until it's available again (default: 5)")]
        public static float squad_patrol_point_cooldown = 5f;

        /// <summary>
        /// Effects played by OnActionCallback, one for each ActionCallbackEnum member; an invalid
        /// reference skips that sound and any delayed reply it would have started.
        /// </summary>
        public GameObjectRef FleeExplosionEffect;
        public GameObjectRef TakeCoverEffect;
        public GameObjectRef AggroEffect;
        public GameObjectRef ChatterEffect;
        public GameObjectRef DeathEffect;
        public GameObjectRef RespondDeathEffect;
        public GameObjectRef RespondOkEffect;
        public GameObjectRef ReloadEffect;

        /// <summary>
        /// Set when Add schedules the repeating Tick and cleared by DisbandSquad once Squads is
        /// empty, so only one schedule runs at a time.
        /// </summary>
        [ReadOnly]
        public bool IsTicking = false;

        public Transform CoverPointGroup;

        public Transform PatrolPointGroup;
        /// <summary>
        /// Filled from PatrolPointGroup's children on the first patrol lookup and kept after that,
        /// so nodes added to the group later are not seen.
        /// </summary>
        private List<PathInterestNode> patrolPoints;

        [Tooltip("How long can we be out of range of our spawn point before we time out and make our way back home (when idle).")]
        public float OutOfRangeOfSpawnPointTimeout = 240f;
        [Tooltip("What is the maximum distance we are allowed to have to our spawn location before we are being encourraged to go back home.")]
        public NPCPlayerApex.EnemyRangeEnum MaxRangeToSpawnLoc = NPCPlayerApex.EnemyRangeEnum.OutOfRange;

        /// <summary>
        /// Every instance adds itself here in Awake and removes itself in OnDestroy.
        /// </summary>
        public static List<SquadManager> Managers = new List<SquadManager>();

        /// <summary>
        /// One slot per ActionCallbackEnum member, indexed by casting the member to int; each slot
        /// holds the realtimeSinceStartup before which that topic stays muted.
        /// </summary>
        private float[] ActionCallbackTimers = new float[Enum.GetValues(typeof(ActionCallbackEnum)).Length];

        /// <summary>
        /// ActionCallbackTimers takes its length from Enum.GetValues, so a new member gets its own
        /// timer slot without other changes.
        /// </summary>
        public enum ActionCallbackEnum
        {
            FleeExplosion,
            TakeCover,
            Aggro,
            Chatter,
            Death,
            RespondDeath,
            RespondOk,
            Reload
        }

        /// <summary>
        /// Members that left a squad with a live entity; each Tick tries to put them back in a
        /// squad within range.
        /// </summary>
        public List<SquadMember> SquadlessMembers = new List<SquadMember>();

        public List<Squad> Squads = new List<Squad>();
        /// <summary>
        /// Squads emptied by a merge or by LeaveSquad; Tick disbands those still empty and then
        /// clears the list.
        /// </summary>
        public List<Squad> DisbandingSquads = new List<Squad>();

        void Awake()
        {
            Managers.Add(this);
        }

        void OnDestroy()
        {
            Managers.Remove(this);
        }

        /// <summary>
        /// The steps run in a fixed order: merge, tick and mark members out of range, dismiss,
        /// disband, rejoin, then update enemies. Each step depends on the membership the step
        /// before it left.
        /// </summary>
        public void Tick()
        {
            if (!IsTicking)
            {
                IsTicking = true;
            }

            // check for squad merge
            foreach (var squad in Squads)
            {
                if (squad == null || squad.Members.Count == 0) continue;

                foreach (var check in Squads)
                {
                    if (check == null || squad == check || check.Members.Count == 0) continue;

                    // When two squads overlap, the live members of check move into squad. check's
                    // list is then cleared, which also drops its dead members, and check is queued
                    // for disbanding. With no members left, check is skipped for the rest of this
                    // loop.
                    if (squad.Bounds.Intersects(check.Bounds))
                    {
                        foreach (var member in check.Members)
                        {
                            if (member.Entity == null || member.Entity.enabled == false || member.Entity.IsDestroyed) continue;

                            squad.Members.Add(member);
                            member.Squad = squad;
                        }

                        check.Members.Clear();
                        DisbandingSquads.Add(check);
                    }
                }
            }

            foreach (var squad in Squads)
            {
                if (squad == null) continue;

                squad.Tick();

                foreach (var member in squad.Members)
                {
                    if (member.Entity == null || member.Entity.enabled == false || member.Entity.IsDestroyed) continue;

                    Vector3 dist = (squad.Position - member.transform.position);

                    // Squared distances avoid a square root: with squad_radius 15 the limit is
                    // 225, so a member 16 m away (256) is marked for removal.
                    if (dist.sqrMagnitude > squad_radius * squad_radius)
                    {
                        // Removal waits for the next loop because squad.Members is being
                        // enumerated here.
                        squad.PendingRemoval.Add(member);
                    }
                }
            }

            // dismiss members
            foreach (var squad in Squads)
            {
                if (squad == null) continue;

                foreach (var member in squad.PendingRemoval)
                {
                    // LeaveSquad changes Members, not PendingRemoval, so this enumeration stays
                    // valid. A squad that ends up empty is queued in DisbandingSquads and is
                    // handled by the step below in this same tick.
                    LeaveSquad(squad, member);
                }

                squad.PendingRemoval.Clear();
            }

            // disband empty squads
            foreach (var squad in DisbandingSquads)
            {
                if (squad == null) continue;

                // check count again in case someone joined..
                if (squad.Members.Count == 0)
                {
                    DisbandSquad(squad);
                }
            }

            // Clearing the queue after the loop matters because DisbandSquad runs during its
            // enumeration.
            DisbandingSquads.Clear();

            // A squadless member with no squad in range stays in the list, because Tick never
            // creates squads; only Add does.
            if (SquadlessMembers.Count > 0)
            {
                List<SquadMember> enteredSquad = null;

                foreach (var member in SquadlessMembers)
                {
                    if (member.Entity == null || member.Entity.enabled == false || member.Entity.IsDestroyed) continue;

                    // As in Add, a member joins the first squad within range only.
                    foreach (var squad in Squads)
                    {
                        Vector3 dist = (squad.Position - member.transform.position);

                        if (dist.sqrMagnitude <= squad_radius * squad_radius)
                        {
                            EnterSquad(squad, member);
                            if (enteredSquad == null)
                            {
                                enteredSquad = Pool.GetList<SquadMember>();
                            }
                            enteredSquad.Add(member);
                            break;
                        }
                    }
                }

                // Joined members are collected in a pooled list and removed afterwards, because
                // SquadlessMembers cannot change while it is enumerated.
                if (enteredSquad != null)
                {
                    foreach (var member in enteredSquad)
                    {
                        SquadlessMembers.Remove(member);
                    }

                    Pool.FreeList(ref enteredSquad);
                }
            }

            foreach (var squad in Squads)
            {
                if (squad == null) continue;

                // Runs last, so enemies are looked up with the membership this tick has settled
                // on.
                squad.UpdateNearbyEnemies();
            }
        }

        /// <summary>
        /// Chooses the first squad in list order that lies within squad_radius, not the nearest
        /// one. The new squad gets its member before it is added to Squads.
        /// </summary>
        public void Add(SquadMember member)
        {
            foreach (var squad in Squads)
            {
                if (squad == null) continue;
                Vector3 dist = (squad.Position - member.transform.position);
                if (dist.sqrMagnitude <= squad_radius * squad_radius)
                {
                    EnterSquad(squad, member);
                    return;
                }
            }

            Squad newSquad = Pool.Get<Squad>();
            newSquad.Manager = this;
            EnterSquad(newSquad, member);
            Squads.Add(newSquad);

            if (!IsTicking)
            {
                IsTicking = true;
                // squad_tick_rate is read only here. Changing it takes effect only after the tick
                // stops and a new squad restarts it.
                InvokeRandomized(Tick, 0f, squad_tick_rate, 0.1f);
            }
        }

        /// <summary>
        /// Does nothing for a member whose Squad is null.
        /// </summary>
        public void Remove(SquadMember member)
        {
            if (member.Squad != null)
            {
                LeaveSquad(member.Squad, member);
            }
        }

        void EnterSquad(Squad squad, SquadMember member)
        {
            if (squad != null)
            {
                squad.Members.Add(member);
                // Ticks the squad at once, so it takes the new member into account before the next
                // manager tick. Nothing happens when squad is null.
                squad.Tick();
                member.Squad = squad;
            }
        }

        /// <summary>
        /// An emptied squad is queued, not disbanded at once, so a call from outside Tick leaves it
        /// in Squads until the next tick. A member whose entity is gone, disabled or destroyed
        /// keeps its Squad reference and is not made squadless.
        /// </summary>
        void LeaveSquad(Squad squad, SquadMember member)
        {
            if (squad == null) return;

            squad.Members.Remove(member);

            if (squad.Members.Count > 0)
            {
                squad.Tick();
            }
            else
            {
                DisbandingSquads.Add(squad);
            }

            if (member.Entity == null || member.Entity.enabled == false || member.Entity.IsDestroyed) return;

            member.Squad = null;
            SquadlessMembers.Add(member);
        }

        /// <summary>
        /// Clears Manager before returning the squad to the pool. When the last squad is removed
        /// the repeating Tick is cancelled, and the next Add that creates a squad starts it again.
        /// </summary>
        void DisbandSquad(Squad squad)
        {
            if (squad == null) return;

            Squads.Remove(squad);
            squad.Manager = null;
            Pool.Free(ref squad);

            // if we have no squads then stop ticking
            if (Squads.Count == 0 && IsTicking)
            {
                IsTicking = false;
                CancelInvoke(Tick);
            }
        }

        /// <summary>
        /// Linear scan by squared distance. The strict less-than keeps the earlier squad on a tie.
        /// With no squads it returns null and leaves distSqr at float.MaxValue.
        /// </summary>
        public Squad GetSquadClosestToPoint(Vector3 point, out float distSqr)
        {
            distSqr = float.MaxValue;
            Squad retSquad = null;

            foreach (var squad in Squads)
            {
                Vector3 dist = (point - squad.Position);
                float sqrMagnitude = dist.sqrMagnitude;
                if (sqrMagnitude < distSqr)
                {
                    distSqr = sqrMagnitude;
                    retSquad = squad;
                }
            }

            return retSquad;
        }

        /// <summary>
        /// The mute is per topic across all squads of this manager, not per member. The timer is
        /// set before the effect is checked, so a topic with an invalid effect is still muted. For
        /// example, Aggro at t=100 blocks further Aggro calls until t=111 and leaves other topics
        /// open.
        /// </summary>
        public void OnActionCallback(ActionCallbackEnum callback, Squad squad, SquadMember member)
        {
            if (member.Entity == null || member.Entity.enabled == false || member.Entity.IsDestroyed) return;

            if (ActionCallbackTimers[(int)callback] > Time.realtimeSinceStartup)
            {
                return;
            }
            else
            {
                ActionCallbackTimers[(int)callback] = Time.realtimeSinceStartup + squad_min_delay_topic_speak;
            }

            switch (callback)
            {
                case ActionCallbackEnum.FleeExplosion:
                    {
                        if (FleeExplosionEffect.isValid)
                        {
                            Effect.server.Run(FleeExplosionEffect.resourcePath, member.Entity, StringPool.Get("head"), Vector3.zero, Vector3.zero, null, false);
                        }
                        break;
                    }
                case ActionCallbackEnum.TakeCover:
                    {
                        if (TakeCoverEffect.isValid)
                        {
                            Effect.server.Run(TakeCoverEffect.resourcePath, member.Entity, StringPool.Get("head"), Vector3.zero, Vector3.zero, null, false);
                        }
                        break;
                    }
                case ActionCallbackEnum.Aggro:
                    {
                        if (AggroEffect.isValid)
                        {
                            Effect.server.Run(AggroEffect.resourcePath, member.Entity, StringPool.Get("head"), Vector3.zero, Vector3.zero, null, false);

                            if (squad != null)
                            {
                                // The reply comes 1.5 to 3.5 s later. The Chatter reply below
                                // comes after 3 to 5 s and the Death reply after 1.5 to 2.5 s.
                                StartCoroutine(RespondOk(squad, member, 1.5f + UnityEngine.Random.value * 2f));
                            }
                        }
                        break;
                    }
                case ActionCallbackEnum.Chatter:
                    {
                        if (ChatterEffect.isValid)
                        {
                            Effect.server.Run(ChatterEffect.resourcePath, member.Entity, StringPool.Get("head"), Vector3.zero, Vector3.zero, null, false);

                            if (squad != null)
                            {
                                StartCoroutine(RespondChatter(squad, member, 3f + UnityEngine.Random.value * 2f));
                            }
                        }
                        break;
                    }
                case ActionCallbackEnum.Death:
                    {
                        if (DeathEffect.isValid)
                        {
                            // Unlike the other cases, passes 0u where the others pass the pooled
                            // "head" string.
                            Effect.server.Run(DeathEffect.resourcePath, member.Entity, 0u, Vector3.zero, Vector3.zero, null, false);

                            if (squad != null)
                            {
                                StartCoroutine(RespondDeath(squad, member, 1.5f + UnityEngine.Random.value * 1f));
                            }
                        }
                        break;
                    }
                case ActionCallbackEnum.RespondDeath:
                    {
                        if (RespondDeathEffect.isValid)
                        {
                            Effect.server.Run(RespondDeathEffect.resourcePath, member.Entity, StringPool.Get("head"), Vector3.zero, Vector3.zero, null, false);
                        }
                        break;
                    }
                case ActionCallbackEnum.RespondOk:
                    {
                        if (RespondOkEffect.isValid)
                        {
                            Effect.server.Run(RespondOkEffect.resourcePath, member.Entity, StringPool.Get("head"), Vector3.zero, Vector3.zero, null, false);
                        }
                        break;
                    }
                case ActionCallbackEnum.Reload:
                    {
                        if (ReloadEffect.isValid)
                        {
                            Effect.server.Run(ReloadEffect.resourcePath, member.Entity, StringPool.Get("head"), Vector3.zero, Vector3.zero, null, false);
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// After the delay, the first other live member in list order answers. Because the answer
        /// goes through OnActionCallback, the RespondOk topic mute can silence it. Count above 1
        /// means at least one other member exists.
        /// </summary>
        public IEnumerator RespondOk(Squad squad, SquadMember member, float delay)
        {
            yield return CoroutineEx.waitForSeconds(delay);

            if (squad != null && squad.Members.Count > 1)
            {
                foreach (var other in squad.Members)
                {
                    if (other == member) continue;
                    if (other.Entity == null || other.Entity.enabled == false || other.Entity.IsDestroyed) continue;

                    OnActionCallback(ActionCallbackEnum.RespondOk, squad, other);
                    break;
                }
            }
        }

        public IEnumerator RespondDeath(Squad squad, SquadMember member, float delay)
        {
            yield return CoroutineEx.waitForSeconds(delay);

            if (squad != null && squad.Members.Count > 1)
            {
                foreach (var other in squad.Members)
                {
                    if (other == member) continue;
                    if (other.Entity == null || other.Entity.enabled == false || other.Entity.IsDestroyed) continue;

                    OnActionCallback(ActionCallbackEnum.RespondDeath, squad, other);
                    break;
                }
            }
        }

        public IEnumerator RespondChatter(Squad squad, SquadMember member, float delay)
        {
            float chance = 0.5f;
            // Half of all chatter gets no reply, and the chance is decided before waiting.
            if (UnityEngine.Random.value > chance) yield break;

            yield return CoroutineEx.waitForSeconds(delay);

            if (squad != null && squad.Members.Count > 1)
            {
                foreach (var other in squad.Members)
                {
                    if (other == member) continue;
                    if (other.Entity == null || other.Entity.enabled == false || other.Entity.IsDestroyed) continue;

                    // 75% of replies play chatter directly, skipping the topic mute. The rest go
                    // through the muted RespondOk path.
                    if (ChatterEffect.isValid && UnityEngine.Random.value < 0.75f)
                    {
                        Effect.server.Run(ChatterEffect.resourcePath, other.Entity, StringPool.Get("head"), Vector3.zero, Vector3.zero, null, false);
                    }
                    else
                    {
                        OnActionCallback(ActionCallbackEnum.RespondOk, squad, other);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Returns the first child node, in hierarchy order, whose distance lies between minRange
        /// and maxRange inclusive (100 to 10000 squared with the defaults). Cooldowns are ignored
        /// here and NextVisitTime is not set.
        /// </summary>
        public PathInterestNode GetFirstPatrolPointInRange(Vector3 from, float minRange = 10f, float maxRange = 100f)
        {
            if (PatrolPointGroup == null) return null;

            if (patrolPoints == null)
            {
                patrolPoints = new List<PathInterestNode>(PatrolPointGroup.GetComponentsInChildren<PathInterestNode>());
            }

            if (patrolPoints.Count == 0) return null;

            float minRangeSqr = minRange * minRange;
            float maxRangeSqr = maxRange * maxRange;

            foreach (var node in patrolPoints)
            {
                var distSqr = (node.transform.position - from).sqrMagnitude;
                if (distSqr >= minRangeSqr && distSqr <= maxRangeSqr)
                {
                    return node;
                }
            }

            return null;
        }

        public PathInterestNode GetRandomPatrolPointInRange(Vector3 from, float minRange = 10f, float maxRange = 100f, PathInterestNode currentPatrolPoint = null)
        {
            if (PatrolPointGroup == null) return null;

            if (patrolPoints == null)
            {
                patrolPoints = new List<PathInterestNode>(PatrolPointGroup.GetComponentsInChildren<PathInterestNode>());
            }

            if (patrolPoints.Count == 0) return null;

            float minRangeSqr = minRange * minRange;
            float maxRangeSqr = maxRange * maxRange;

            // Up to 20 random draws with replacement, so null can come back even when a valid
            // point exists.
            for (int i = 0; i < 20; i++)
            {
                var point = patrolPoints[UnityEngine.Random.Range(0, patrolPoints.Count)];

                // too early to visit point, try next
                if (Time.time < point.NextVisitTime)
                {
                    // if we picked the one currentPatrolPoint is on again then just return null because
                    //	there are no other good choices
                    if (point == currentPatrolPoint)
                    {
                        return null;
                    }
                    continue;
                }

                var distSqr = (point.transform.position - from).sqrMagnitude;
                if (distSqr >= minRangeSqr && distSqr <= maxRangeSqr)
                {
                    // Claims the point: it stays unavailable to this method for
                    // squad_patrol_point_cooldown seconds (5 by default).
                    point.NextVisitTime = Time.time + squad_patrol_point_cooldown;
                    return point;
                }
            }

            return null;
        }
    }
}
