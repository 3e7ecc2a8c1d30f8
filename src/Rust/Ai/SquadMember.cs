/*
 * Links an NPC entity to its squad and manager; SquadManager reads Entity and sets Squad.
 */
using Facepunch;
using Network;
using UnityEngine;

namespace Rust.Ai 
{
    public class SquadMember : FacepunchBehaviour 
    {
        public SquadManager Manager { get; set; }
        public Squad Squad { get; set; }
        public BaseEntity Entity { get; set; }
    }
}
