/*
 * Decides, each time the turn passes to ruler 0, whether a random event fires. A leprechaun check
 * and then a 65f chance gate the attempt. After that, one module is picked uniformly from those
 * whose CanBeTriggered returns true.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomEventController : MonoBehaviour
{
    WorldController world;
    /// <summary>
    /// Set only when the handler was attached after the tutorial check, so OnDestroy never
    /// unsubscribes through a null world.
    /// </summary>
    bool isLoaded = false;

    List<RandomEventModule> availableModules;

    public RandomEventModule[] modules;

    void OnDestroy()
    {
        if (isLoaded)
            world.RulerChanged -= HandleTurnChanged;
    }

    void Start()
    {
        if (Data.IsFinishedTutorial())
        {
            world = WorldController.Instance;
            availableModules = new List<RandomEventModule>(modules.Length);

            world.RulerChanged += HandleTurnChanged;

            isLoaded = true;
        }
    }

    void HandleTurnChanged(Ruler ruler)
    {
        if (ruler == world.GetRuler(0))
            TryTriggerEvent();
    }

    void TryTriggerEvent()
    {
        if (!LeprechaunController.IsLeprechaunInPlayer())
            return;

        if (!AzureRNG.TryChance(65f))
            return;

        for (int i = 0; i < modules.Length; i++)
        {
            RandomEventModule module = modules[i];
            if (module.CanBeTriggered())
            {
                // The Contains check keeps each module listed once, so the uniform pick isn't
                // skewed.
                if (!availableModules.Contains(module))
                    availableModules.Add(module);
            }
            else
            {
                availableModules.Remove(module);
            }
        }

        if (availableModules.Count > 0)
        {
            int i = AzureRNG.PickRandomIndex(availableModules.Count);
            availableModules[i].Trigger();
        }
    }
}
