/*
 * Preloads effect prefabs from Resources, keeps one inactive instance per effect name, and plays
 * those instances on demand at character positions. Start builds the cache and subscribes to
 * UnitsChanged, so the cache is rebuilt whenever units change; OnDestroy removes that
 * subscription. Each play method looks up an instance by name, positions it, and runs a coroutine
 * that activates it and hides it again when it finishes. Enemy-side variants are stored under the
 * name plus an "R" suffix.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InGameEffectsModule : MonoBehaviour {
    /// <summary>
    /// Keyed by effect name, including any "R" suffix; each name has a single reused instance, so
    /// playing a name again moves that same object.
    /// </summary>
    Dictionary<string, GameObject> EffectModules;

    public InGameCharacter[] characters;

    void OnDestroy() {
        InGameInputController.UnitsChanged -= new System.Action(HandleUnitsChanged);
    }

    void Start() {
        EffectModules = new Dictionary<string, GameObject>();

        InitModules();
        InGameInputController.UnitsChanged += new System.Action(HandleUnitsChanged);
    }

    void HandleUnitsChanged() {
        InitModules();
    }

    /// <summary>
    /// Destroys every cached instance before clearing the map, so a rebuild does not leave old
    /// objects in the scene.
    /// </summary>
    void ClearModule() {
        if (EffectModules.Count > 0) {
            foreach (var item in EffectModules.Values) {
                Destroy(item);
            }
            EffectModules.Clear();
        }
    }

    /// <summary>
    /// Loads the fixed base effects, every item effect, and then the splash and skill effects of
    /// each existing character; AddModule skips names that are already cached.
    /// </summary>
    void InitModules() {
        ClearModule();

        AddModule("CriticalEffect");
        AddModule("Charge");
        AddModule("SPT_Dust");
        AddModule("SPT_DustBack");
        foreach (var item in ZenvonixData.ItemDictionary.Values) {
            AddModule(item.EffectName);
        }

        for (int i = 0; i < characters.Length; i++) {
            if (!characters[i].IsExist) {
                continue;
            }

            AddModule(ZenvonixConstants.SPLASH_NAME[characters[i].BaseChar.ID]);

            // Enemy skills use the "R" variant; a skill value of zero or less means that slot is
            // empty and nothing is loaded.
            var reverseCharacterPostfix = characters[i].isEnemy ? "R" : string.Empty;
            if (characters[i].Skill1 > 0) {
                AddModule(ZenvonixData.SkillDictionary[characters[i].Skill1].Name + reverseCharacterPostfix);
            }
            if (characters[i].Skill2 > 0) {
                AddModule(ZenvonixData.SkillDictionary[characters[i].Skill2].Name + reverseCharacterPostfix);
            }
        }

        // Frees the assets of the instances destroyed in ClearModule.
        Resources.UnloadUnusedAssets();
    }

    void AddModule(string effectName) {
        // If no prefab exists for the name, the load is retried with the last character dropped,
        // e.g. "FireR" falls back to "Fire". The cache key keeps the full name, while the instance
        // takes the prefab's name.
        if (!EffectModules.ContainsKey(effectName)) {
            Debug.Log("Added module: " + effectName);
            var modulePrefab = Resources.Load("Effects/" + effectName) as GameObject;
            if (modulePrefab == null) {
                modulePrefab = Resources.Load("Effects/" + effectName.Substring(0, effectName.Length - 1)) as GameObject;
            }
            var module = Instantiate(modulePrefab) as GameObject;
            module.name = modulePrefab.name;
            module.SetActive(false);
            EffectModules.Add(effectName, module);
        }
    }

    public float PlayModule(string moduleName, InGameCharacter[] targets, bool reversed) {
        // The key must already be cached, or the dictionary lookup throws KeyNotFoundException.
        var module = EffectModules[moduleName + (reversed ? "R" : string.Empty)];

        var offset = new Vector3(0, 0, (-50));
        var result = Vector3.zero;

        // With three or more targets the effect is centred on their average position, e.g. x = 0,
        // 3 and 6 gives x = 3, and living targets refresh their health and AP. With one or two
        // targets only the first one is used. In both cases z is shifted by -50.
        if (targets.Length > 2) {
            for (int i = 0; i < targets.Length; i++) {
                result += targets[i].transform.position;
                if (!targets[i].IsDead) {
                    targets[i].UpdateHealth();
                    targets[i].UpdateAP();
                }
            }
            result /= targets.Length;
            result += offset;
            module.transform.position = result;
        } else {
            module.transform.position = targets[0].transform.position + offset;
        }

        StartCoroutine(PlayAndDeactivate(module.particleSystem));
        return module.particleSystem.duration;
    }

    public float PlayDust(InGameCharacter chara, bool backward) {
        var module = EffectModules[backward ? "SPT_DustBack" : "SPT_Dust"];

        module.transform.position = chara.transform.position;
        // Parenting makes the dust follow the character as it moves.
        module.transform.parent = chara.transform;

        StartCoroutine(PlayAndDeactivate(module.particleSystem));
        return module.particleSystem.duration;
    }

    public float PlayModule(string moduleName, Vector3 pos) {
        var module = EffectModules[moduleName];

        pos.z += (-50);

        module.transform.position = pos;
        StartCoroutine(PlayAndDeactivate(module.particleSystem));
        return module.particleSystem.duration;
    }

    public float GetModuleDuration(string moduleName) {
        return EffectModules[moduleName].particleSystem.duration;
    }

    public void PlayCritical(Vector3 pos) {
        PlayModule("CriticalEffect", pos);
    }

    /// <summary>
    /// Polls once per frame until the particles stop, then hides the object so it can be reused.
    /// </summary>
    IEnumerator PlayAndDeactivate(ParticleSystem module) {
        module.gameObject.SetActive(true);
        module.Play();
        while (module.isPlaying) {
            yield return null;
        }
        module.Stop();
        module.gameObject.SetActive(false);
    }

    public Coroutine PlaySkillModule(SkillResult skill) {
        return StartCoroutine(StartPlayingSkillModule(skill));
    }

    /// <summary>
    /// Uses the "R" variant for enemy users when it is cached, and falls back to the plain skill
    /// name otherwise. It then polls the animation every 0.1 seconds, and the Coroutine returned by
    /// PlaySkillModule lets callers wait until it ends.
    /// </summary>
    IEnumerator StartPlayingSkillModule(SkillResult skill) {
        string moduleName = skill.SkillName + (skill.User.isEnemy ? "R" : string.Empty);
        moduleName = EffectModules.ContainsKey(moduleName) ? moduleName : skill.SkillName;
        var modules = EffectModules[moduleName];
        modules.SetActive(true);
        var module = modules.GetComponent<SkillAnimationModule>();
        module.AssignSkill(skill);
        module.Play();
		while (module.IsPlaying) {
			yield return new WaitForSeconds(0.1f);
		}

        modules.SetActive(false);
        yield return null;
    }
}
