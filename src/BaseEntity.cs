/*
 * Records, through the OnDestroy message, that the entity has been destroyed.
 */
using UnityEngine;

public class BaseEntity : MonoBehaviour
{
    public bool IsDestroyed { get; private set; }

    void OnDestroy()
    {
        IsDestroyed = true;
    }
}
