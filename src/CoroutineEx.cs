/*
 * Builds a new WaitForSeconds on each call, for coroutines to yield as a delay.
 */
using UnityEngine;

public static class CoroutineEx
{
    public static WaitForSeconds waitForSeconds(float seconds)
    {
        return new WaitForSeconds(seconds);
    }
}
