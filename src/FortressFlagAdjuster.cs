/*
 * Drives one fortress's flag sprite so that its tint follows the ruling side and its animation
 * reflects selection, a hero in the garrison and emptiness. World events are subscribed in Awake,
 * but the castle's own events are only hooked once loading finishes, which is also when the flag
 * first reads its state. Every path ends in UpdateFlag, which rebuilds the tint and animation from
 * three cached fields. A ruler change runs a fade-out and fade-in coroutine before the final
 * refresh.
 */
using System.Collections.Generic;
using UnityEngine;

public class FortressFlagAdjuster : MonoBehaviour {
    public Fortress castle;
    public tk2dSpriteAnimator flag;

    /// <summary>
    /// Cached state read by UpdateFlag; rulerID also indexes the tint color table.
    /// </summary>
    private bool selected;
    private bool heroExist;
    private int rulerID;

    private void Awake() {
        WorldController.Instance.FortressChanged += UpdateFlagAnimation;
        WorldController.Instance.LoadingFinished += HandleLoadingFinished;
        WorldController.Instance.FortressClaimed += HandleFortressClaimed;
    }

    private void OnDestroy() {
        castle.RulerChanged -= UpdateFlagColor;
        castle.UnitChanged -= UpdateFlagIcon;
        castle.FortressUpdated -= HandleFortressLoaded;

        WorldController.Instance.FortressChanged -= UpdateFlagAnimation;
        WorldController.Instance.LoadingFinished -= HandleLoadingFinished;
        WorldController.Instance.FortressClaimed -= HandleFortressClaimed;
    }

    /// <summary>
    /// Scans the garrison for any hero; a null unit list counts as no units.
    /// </summary>
    private void InitFlag() {
        rulerID = castle.Owner;
        heroExist = false;
        List<Character> charList = castle.Units ?? new List<Character>();
        for (int i = 0; i < charList.Count; i++) {
            if (charList[i] != null) {
                if (charList[i].IsHero) {
                    heroExist = true;
                    break;
                }
            }
        }
        UpdateFlag();
    }

    private void HandleFortressLoaded(Fortress fort) {
        UpdateFlagIcon(fort.Units);
    }

    private void HandleFortressClaimed() {
        UpdateFlag();
    }

    /// <summary>
    /// Castle events are hooked here, not in Awake, so the flag reacts only after the world has
    /// loaded.
    /// </summary>
    private void HandleLoadingFinished() {
        castle.RulerChanged += UpdateFlagColor;
        castle.UnitChanged += UpdateFlagIcon;
        castle.FortressUpdated += HandleFortressLoaded;
        InitFlag();
    }

    private void UpdateCastleState(bool isolated) {
        UpdateFlag();
    }

    private void UpdateFlagColor(int rulerID) {
        StartCoroutine(SwitchFlag(rulerID));
    }

    /// <summary>
    /// Fades out in the old ruler's tint, then switches rulerID and fades in with the new tint,
    /// each over 0.3 seconds; at t = 0.15 the fade-out alpha is 1 - 0.15 / 0.3 = 0.5.
    /// </summary>
    private System.Collections.IEnumerator SwitchFlag(int newRuler) {
        float t = 0;
        float dur = 0.3f;
        while (t < dur) {
            t += Time.deltaTime;
            // Clamping makes the last frame of each phase land exactly on alpha 0 or 1.
            if (t > dur) {
                t = dur;
            }
            Color col = ZenvonixConstants.FLAG_TINT_COLOR[rulerID];
            col.a = 1 - t / dur;
            flag.Sprite.color = col;
            yield return null;
        }
        // rulerID changes only between the phases, so the fade-out still uses the previous tint.
        rulerID = newRuler;
        t = 0;
        while (t < dur) {
            t += Time.deltaTime;
            if (t > dur) {
                t = dur;
            }
            Color col = ZenvonixConstants.FLAG_TINT_COLOR[rulerID];
            col.a = t / dur;
            flag.Sprite.color = col;
            yield return null;
        }
        UpdateFlag();
    }

    private void UpdateFlagIcon(List<Character> charList) {
        heroExist = false;
        for (int i = 0; i < charList.Count; i++) {
            if (charList[i] != null) {
                if (charList[i].IsHero) {
                    heroExist = true;
                    break;
                }
            }
        }
        UpdateFlag();
    }

    /// <summary>
    /// Runs for every flag whenever any fortress is selected, so flags that are not picked fall
    /// back to their unselected animation.
    /// </summary>
    private void UpdateFlagAnimation(Fortress selectedFort) {
        selected = selectedFort == castle ? true : false;
        UpdateFlag();
    }

    private void UpdateFlag() {
        Color col = ZenvonixConstants.FLAG_TINT_COLOR[rulerID];
        col.a = ZenvonixConstants.FLAG_TINT_COLOR[rulerID].a;
        flag.Sprite.color = col;
        // Builds the clip name, for example "selectedhero" when selected with a hero or "idle"
        // when neither applies.
        string ani = selected ? "selected" : "idle";
        ani += heroExist ? "hero" : string.Empty;
        // An empty castle overrides both selection and hero state.
        if (castle.IsEmpty) {
            ani = "empty";
        }
        flag.Play(ani);
    }
}
