/*
 * Pops up a panel listing a fortress's units, with a portrait and level per slot and a title and
 * decorations that differ for allies and enemies. The formation button hides it again. Showing and
 * hiding each run a 0.25 s alpha fade alongside the tweener, and while either runs, further show
 * or hide requests are dropped. When hidden, the panel is moved far off screen and its widgets are
 * marked static.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UnitFormationController : MonoBehaviour {
    public UIPanel panel;
    public AzureTweener tweener;
    public UISprite[] sprites;
    public UILabel[] levels;
    public UILabel title;
    public GameObject[] horses;
    public GameObject[] dragons;
    private bool isAnimating = false;

    private void OnDestroy () {
        UnitFormationButton.Pressed -= HandlePressed;
    }

    private void Start () {
        UnitFormationButton.Pressed += HandlePressed;
    }

    private void HandlePressed () {
        Hide();
    }

    public void ShowUnits (Fortress f, bool allies) {
        if (!isAnimating) {
            StartCoroutine(StartShowing(f, allies));
        }
    }

    private IEnumerator StartShowing (Fortress f, bool allies) {
        isAnimating = true;

        for (int i = 0; i < horses.Length; i++) {
            // horses and dragons are walked in pairs, so dragons needs at least as many entries as
            // horses.
            horses[i].SetActive(allies);
            dragons[i].SetActive(!allies);
        }
        title.text = allies ? "ALLIES" : "ENEmIES";
        
        panel.widgetsAreStatic = false;
        panel.alpha = 0.001f;
        panel.transform.localPosition = Vector3.zero;
        List<Character> units = f.Units;
        for (int i = 0; i < sprites.Length; i++) {
            UISprite spr = sprites[i];
            UILabel level = levels[i];
            // Slots past the unit count, or holding a null unit, are hidden by zero alpha; sprites
            // and levels are paired by index.
            if (units.Count > i && units[i] != null) {
                spr.alpha = 1f;
                spr.spriteName = units[i].PortraitName;
                level.alpha = 1f;
                level.text = "LEVEL " + units[i].Level.ToString( );
            } else {
                spr.alpha = 0f;
                level.alpha = 0f;
            }
        }

        AzureSoundManager2D.PlaySFX("REV3 pop up");

        tweener.Reset();
        tweener.Tween();

        float t = 0f;
        float dur = 0.25f;
        
        while (t < dur) {
            t += Time.deltaTime;
            if (t > dur) t = dur;

            float tDur = (t / dur);
            // Alpha is kept at 0.001 or more, and the show starts from 0.001 too, so the panel's
            // alpha never reaches exactly 0 during either fade.
            if (tDur == 0f) tDur = 0.001f;
            panel.alpha = tDur;

            yield return null;
        }

        isAnimating = false;
    }

    public void Hide () {
        if (!isAnimating) {
            StartCoroutine(StartHiding());
        }
    }

    private IEnumerator StartHiding () {
        isAnimating = true;
        AzureSoundManager2D.PlaySFX("SFX_PopupClose");

        tweener.TweenBack();
        
        float t = 0f;
        float dur = 0.25f;

        while (t < dur) {
            t += Time.deltaTime;
            if (t > dur) t = dur;

            float tDur = 1f - (t / dur);
            if (tDur == 0f) tDur = 0.001f;
            panel.alpha = tDur;
            
            yield return null;
        }

        panel.transform.localPosition = new Vector3(0f, 5000f, 0f);
        panel.widgetsAreStatic = true;

        isAnimating = false;
    }
}
