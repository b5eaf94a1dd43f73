/*
 * Shows riot icons over fortresses and plays the riot outcome animation. Icons come from a pool of
 * ten prefab instances under root, grown by one whenever ShowIcon finds it empty. shownIcons maps
 * each fortress to its displayed icon; StartHidingIcon fades an icon, removes its entry and
 * returns it to the pool. PlayAnimation shows an icon if needed and shrinks it. It then either
 * grows the failure icon or plays the success particle and refreshes the fortress sprite, and
 * finally fades the icon back to the pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RiotAnimationController : MonoBehaviour
{
    public GameObject iconPrefab;

    public ParticleSystem particle;

    public Transform root;

    public const string riotIcon = "WIconRiot";
    public const string riotFIcon = "WIconRiotF";

    List<tk2dSprite> icons;
    /// <summary>
    /// Holds at most one icon per fortress; Dictionary.Add in ShowIcon throws if the fortress
    /// already has one.
    /// </summary>
    Dictionary<Fortress, tk2dSprite> shownIcons;

    void Start()
    {
        icons = new List<tk2dSprite>();
        shownIcons = new Dictionary<Fortress, tk2dSprite>();

        for (int i = 0; i < 10; i++)
        {
            GenerateIcon();
        }
    }

    void GenerateIcon()
    {
        GameObject g = Instantiate(iconPrefab) as GameObject;
        g.transform.parent = root;
        icons.Add(g.GetComponent<tk2dSprite>());
        g.SetActive(false);
    }

    public void ShowIcon(Fortress fort)
    {
        if (icons.Count == 0)
        {
            GenerateIcon();
        }

        tk2dSprite sprite = icons[0];
        // Reset because pooled icons keep the alpha and scale left by their last fade or
        // animation.
        sprite.color = Color.white;
        sprite.SetSprite(riotIcon);
        sprite.gameObject.SetActive(true);

        sprite.transform.position = fort.transform.position;
        // Adds -10 to z in root's local space after matching the fortress's world position.
        sprite.transform.localPosition += new Vector3(0, 0, -10f);
        sprite.transform.localScale = Vector3.one;

        shownIcons.Add(fort, sprite);
        icons.RemoveAt(0);
    }

    public void HideAll()
    {
        // A copy is iterated because each fade looks its sprite up and removes its entry on its
        // first frame, which runs inside StartCoroutine; the fade puts the sprite back in the pool.
        foreach (var kv in new List<KeyValuePair<Fortress, tk2dSprite>>(shownIcons))
        {
            HideIcon(kv.Key);
        }

        // Each fade has already removed its own entry by now, so this leaves the dictionary empty
        // either way.
        shownIcons.Clear();
    }

    public void HideAllExcept(Fortress f)
    {
        // A default pair has a null key, which marks that f had no icon.
        KeyValuePair<Fortress, tk2dSprite> except = new KeyValuePair<Fortress, tk2dSprite>();
        foreach (var kv in new List<KeyValuePair<Fortress, tk2dSprite>>(shownIcons))
        {
            if (kv.Key == f)
            {
                except = kv;
            }
            else
            {
                HideIcon(kv.Key);
            }
        }

        // Cleared and refilled with only the kept pair, so f's icon stays shown and out of the
        // pool.
        shownIcons.Clear();

        if (except.Key != null)
        {
            shownIcons.Add(except.Key, except.Value);
        }
    }

    public void HideIcon(Fortress fort)
    {
        StartCoroutine(StartHidingIcon(fort));
    }

    IEnumerator StartHidingIcon(Fortress fort)
    {
        float t = 0f;
        float dur = 0.25f;

        // The fortress must have a shown icon or this lookup throws; removing the entry on the
        // first frame lets a new icon be shown for it during the fade.
        tk2dSprite ic = shownIcons[fort];
        shownIcons.Remove(fort);

        while (t < dur)
        {
            t += Time.deltaTime;

            if (t > dur)
            {
                t = dur;
            }

            Color col = ic.color;
            col.a = 1f - (t / dur);
            ic.color = col;


            yield return null;
        }

        ic.gameObject.SetActive(false);
        icons.Add(ic);
    }

    public Coroutine PlayAnimation(Fortress fort, bool success)
    {
        return StartCoroutine(Animate(fort, success));
    }

    IEnumerator Animate(Fortress fort, bool success)
    {
        // if the icon is not yet shown, show it
        if (!shownIcons.ContainsKey(fort))
        {
            ShowIcon(fort);
        }

        tk2dSprite icon = shownIcons[fort];
        
        // start shrinking icon
        float t = 0f;
        float dur = 0.35f;

        AzureGrowShrink grow = icon.GetComponent<AzureGrowShrink>();
        // Stopped before the loop below drives the icon's scale itself.
        grow.Stop();

        // The fortress blinks for the same 0.35 s the icon shrinks.
        fort.BlinkWhite(dur);

        AzureSoundManager2D.PlaySFX("sword-click");

        Transform iconTransform = icon.transform;
        Vector3 currScale = iconTransform.localScale;

        while (t < dur)
        {
            t += Time.deltaTime;

            if (t > dur)
            {
                t = dur;
            }

            // Runs from 1 to 0: e.g. at t = 0.175 the icon is at half alpha and half its starting
            // scale.
            float tDur = 1f - (t / dur);

            Color col = icon.color;
            col.a = tDur;
            icon.color = col;

     
            iconTransform.localScale = Vector3.Lerp(Vector3.zero, currScale, tDur);

            yield return null;
        }


        yield return new WaitForSeconds(0.5f);

        if (!success)
        {
            icon.SetSprite(riotFIcon);

            AzureSoundManager2D.PlaySFX("SFX_RiotFailed");

            dur = 0.5f;
            t = 0f;

            while (t < dur)
            {
                t += Time.deltaTime;

                if (t > dur)
                {
                    t = dur;
                }

                float tDur = 1f - (t / dur);
                // The double inversion leaves t / dur, so the failure icon fades in and grows from
                // 0 to 1.2; e.g. at t = 0.25, alpha 0.5 and x and y scale 0.6.
                tDur = 1f - tDur;

                Color col = icon.color;
                col.a = tDur;
                icon.color = col;

     
                iconTransform.localScale = Vector3.Lerp(new Vector3(0, 0, 1), Vector3.one * 1.2f, tDur);

                yield return null;
            }
            
            yield return new WaitForSeconds(0.5f);
        }
        else
        {

            //start particle and play particle
            particle.transform.position = fort.transform.position;
            // Moved +3 on z in its parent's local space after matching the fortress position.
            particle.transform.localPosition += new Vector3(0, 0, 3f);
            particle.gameObject.SetActive(true);
            particle.Play();

            AzureSoundManager2D.PlaySFX("SFX_RiotSuccess");

            // wait for particle to stop
            while (particle.isPlaying)
            {
                yield return null;
            }

            // The fortress sprite is refreshed only after the particle has stopped.
            fort.UpdateSprite();

            yield return new WaitForSeconds(0.2f);
        }
        // hide the icon at the end of the last animation

        yield return StartCoroutine(StartHidingIcon(fort));

        // Runs after the icon fade completes, since the nested coroutine is awaited; on failure
        // the particle was never activated.
        particle.gameObject.SetActive(false);
    }
}
