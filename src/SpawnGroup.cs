/*
 * Declares SpawnGroup as a component with no members of its own.
 */
using UnityEngine;

public class SpawnGroup : MonoBehaviour
{
}
