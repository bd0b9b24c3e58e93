/*
 * Coroutine that waits the given seconds in real time, so Time.timeScale has no effect.
 */
using System.Collections;
using UnityEngine;

public static class DelayTimer
{
    public static IEnumerator WaitForRealSeconds(float time)
    {
        float start = Time.realtimeSinceStartup;

        while (Time.realtimeSinceStartup < start + time)
        {
            yield return null;
        }
    }
}
