// Stand-in for the game server's broadcast of effects to its clients, which this machine lacks:
// it records and prints each effect that it is asked to play.
using System.Collections.Generic;
using UnityEngine;

public class Effect
{
    public static class server
    {
        public static readonly List<(string resourcePath, Component entity, uint bone)> Played = new List<(string, Component, uint)>();

        public static void Run(string strName, Component ent, uint boneID, Vector3 posLocal, Vector3 normLocal, Network.Connection sourceConnection = null, bool broadcast = false)
        {
            Played.Add((strName, ent, boneID));
            Debug.Log("Effect " + strName + " on " + ent.gameObject.name + " bone " + boneID);
        }
    }
}
