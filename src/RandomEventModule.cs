/*
 * Base for random events: an availability check plus a coroutine trigger.
 */
using UnityEngine;

public abstract class RandomEventModule : MonoBehaviour
{
    public abstract bool CanBeTriggered();

    public abstract Coroutine Trigger();
}
