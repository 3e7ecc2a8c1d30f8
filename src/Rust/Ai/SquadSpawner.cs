/*
 * Spawn group for a squad location: which location it serves, a main-spawner flag, a chance value
 * and its SquadManager, plus stored default population and per-tick spawn limits.
 */
using Facepunch;
using Network;
using UnityEngine;

namespace Rust.Ai 
{
    public class SquadSpawner : SpawnGroup
    {
        public enum SquadSpawnerLocation
        {
            MilitaryTunnels,
            JunkpileA,
            JunkpileG
        }

        public bool IsMainSpawner = true;
        public SquadSpawnerLocation Location;
        public float chance = 1f;

        public SquadManager Manager;

        int defaultMaxPopulation;
        int defaultNumToSpawnPerTickMax;
        int defaultNumToSpawnPerTickMin;
    }
}
