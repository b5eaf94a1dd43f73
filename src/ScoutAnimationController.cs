/*
 * Pools tk2d sprite icons that mark fortresses on the map, fades them out, and plays a scout
 * animation that swaps an icon to the scouted eye sprite. Idle sprites sit inactive in icons. A
 * shown sprite moves into shownIcons, keyed by its fortress, and goes back to the pool only when
 * its fade-out finishes. ShowIcon must come before PlayScoutAnimation or HideIcon for the same
 * fortress, since both look the sprite up in shownIcons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScoutAnimationController : MonoBehaviour {
    public const string scoutIcon = "WIconScout";
    public const string scoutedIcon = "WIconScoutEye";

    public GameObject iconPrefab;
    public ParticleSystem particle;
    public Transform root;

    /// <summary>
    /// Inactive sprites ready for reuse; index 0 is the next one handed out.
    /// </summary>
    private List<tk2dSprite> icons;
    private Dictionary<Fortress, tk2dSprite> shownIcons;

    private void Start() {
        icons = new List<tk2dSprite>();
        shownIcons = new Dictionary<Fortress, tk2dSprite>();
        // Ten sprites are made up front, and ShowIcon adds one more whenever the pool runs dry.
        for (int i = 0; i < 10; i++) {
            GenerateIcon();
        }
    }

    private void GenerateIcon () {
        GameObject icon = Instantiate(iconPrefab) as GameObject;
        icon.transform.parent = root;
        icons.Add(icon.GetComponent<tk2dSprite>());
        icon.SetActive(false);
    }

    public void ShowIcon (Fortress fort) {
        if (icons.Count == 0) {
            GenerateIcon();
        }
        tk2dSprite ic = icons[0];
        ic.color = Color.white;
        ic.SetSprite(fort.IsScouted ? scoutedIcon : scoutIcon);
        ic.gameObject.SetActive(true);

        ic.transform.position = fort.transform.position;
        // Dictionary.Add throws if the fortress already has a shown icon, so a fortress must be
        // hidden before it is shown again.
        shownIcons.Add(fort, ic);
        icons.RemoveAt(0);
    }

    public void HideAll () {
        // A copy is iterated because each fade looks its sprite up and removes its entry on its
        // first frame, which runs inside StartCoroutine.
        foreach (KeyValuePair<Fortress, tk2dSprite> pair in new List<KeyValuePair<Fortress, tk2dSprite>>(shownIcons)) {
            HideIcon(pair.Key);
        }
        // Clearing here leaves the map empty; the started fades have already taken their sprites
        // out of shownIcons.
        shownIcons.Clear();
    }

    public void HideIcon (Fortress fort) {
        StartCoroutine(StartHidingIcon(fort));
    }

    private IEnumerator StartHidingIcon (Fortress fort) {
        float t = 0f;
        float dur = 0.25f;

        tk2dSprite ic = shownIcons[fort];
        shownIcons.Remove(fort);
        // Alpha falls linearly from 1 to 0 over 0.25 s; t is clamped so the last frame writes
        // exactly 0.
        while (t < dur) {
            t += Time.deltaTime;
            if (t > dur) t = dur;

            Color col = ic.color;
            col.a = 1f - t / dur;
            ic.color = col;

            yield return null;
        }

        ic.gameObject.SetActive(false);
        icons.Add(ic);
    }

    public Coroutine PlayScoutAnimation (Fortress fort) {
        return StartCoroutine(Animate(fort));
    }

    private IEnumerator Animate (Fortress fort) {
        // Throws if ShowIcon was not called for this fortress, or if its icon has already started
        // fading out.
        tk2dSprite icon = shownIcons[fort];
        float t = 0f;
        float dur = 0.35f;
        AzureGrowShrink grow = icon.GetComponent<AzureGrowShrink>();
        // The idle grow-shrink effect is stopped so it does not fight the scale changes below; it
        // is played again at the end.
        grow.Stop();

        Transform iconTransform = icon.transform;
        Vector3 currScale = iconTransform.localScale;

        while (t < dur) {
            t += Time.deltaTime;
            if (t > dur) t = dur;

            // First phase: a 0.35 s fade and shrink toward zero. At t = 0.175 s, tDur is 0.5, so
            // alpha is 0.5 and scale is half the starting scale.
            float tDur = 1f - t / dur;
            
            Color col = icon.color;
            col.a = tDur;
            icon.color = col;

            iconTransform.localScale = Vector3.Lerp(Vector3.zero, currScale, tDur);

            yield return null;
        }

        icon.SetSprite(scoutedIcon);
        
        particle.transform.position = icon.transform.position;
        particle.gameObject.SetActive(true);
        particle.Play();

        AzureSoundManager2D.PlaySFX("StatsUp");
        
        dur = 0.5f;
        t = 0f;
        
        while (t < dur) {
            t += Time.deltaTime;
            if (t > dur) t = dur;

            float tDur = t / dur;
            
            Color col = icon.color;
            col.a = tDur;
            icon.color = col;

            // The second phase grows from a flat (1,0,1) to unit scale, not back to the starting
            // scale, while alpha rises from 0 to 1 over 0.5 s.
            iconTransform.localScale = Vector3.Lerp(new Vector3(1f, 0f, 1f), Vector3.one, tDur);

            yield return null;
        }

        grow.Play();
        particle.gameObject.SetActive(false);
    }
}
