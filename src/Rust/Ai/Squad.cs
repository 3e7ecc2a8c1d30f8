using System.Collections.Generic;
using UnityEngine;

namespace Rust.Ai
{
    /// <summary>
    /// A group of soldiers under a SquadManager, with its center, its extent and the enemies near
    /// it.
    /// </summary>
    public class Squad
    {
        public SquadManager Manager;
        public List<SquadMember> Members = new List<SquadMember>();
        public List<SquadMember> PendingRemoval = new List<SquadMember>();
        public List<BaseEntity> NearbyEnemies = new List<BaseEntity>();

        public Vector3 Position;
        public Bounds Bounds;

        /// <summary>
        /// Position becomes the mean of the live members' positions and Bounds the box that holds
        /// them. With no live member both keep what they had.
        /// </summary>
        public void Tick()
        {
            Vector3 sum = Vector3.zero;
            int count = 0;

            foreach (var member in Members)
            {
                if (member.Entity == null || member.Entity.enabled == false || member.Entity.IsDestroyed) continue;

                Vector3 position = member.transform.position;
                if (count == 0) Bounds = new Bounds(position, Vector3.zero);
                else Bounds.Encapsulate(position);

                sum += position;
                count++;
            }

            if (count > 0) Position = sum / count;
        }

        /// <summary>
        /// Live, enabled entities within squad_radius of Position that are not squad members.
        /// </summary>
        public void UpdateNearbyEnemies()
        {
            NearbyEnemies.Clear();

            foreach (var entity in Object.FindObjectsOfType<BaseEntity>())
            {
                if (entity.enabled == false || entity.IsDestroyed || entity.GetComponent<SquadMember>() != null) continue;

                Vector3 dist = (entity.transform.position - Position);
                if (dist.sqrMagnitude <= SquadManager.squad_radius * SquadManager.squad_radius)
                {
                    NearbyEnemies.Add(entity);
                }
            }
        }
    }
}
