/*
 * A difficulty page of map items with one dot per item and a scroller that centers on a chosen
 * map. Show and Hide run the same Interpolate coroutine, which moves t between 0 and the tweener
 * duration; t persists between calls, so a hide starts from wherever the last show stopped.
 * isAnimating makes Show and Hide return null instead of starting a second run.
 */
using UnityEngine;
using System.Collections;

public class SelectMapSet : MonoBehaviour {

    public SelectMapItem[] maps;
    public UISprite[] dots;
    public UICenterOnChild centerer;

    public AzureTweener tweener;

    public UIPanel container;

    /// <summary>
    /// Animation progress in seconds, from 0 when hidden to tweener.Duration when shown.
    /// </summary>
    private float t;
    private bool isAnimating;
    private bool isShowing;

    void Start()
    {
        centerer.onFinished += UpdateDots;
    }

    void OnDestroy()
    {
        centerer.onFinished -= UpdateDots;
    }

    /// <summary>
    /// Runs when centering finishes: the centered item's dot turns white and the rest grey; dots is
    /// indexed like maps, so it needs at least as many entries.
    /// </summary>
    void UpdateDots()
    {
        var centered = centerer.centeredObject.GetComponent<SelectMapItem>();

        for(int i = 0; i<maps.Length; ++i)
        {
            dots[i].color = maps[i] == centered ? Color.white : new Color(0.5f, 0.5f, 0.5f);
        }
    }

    public bool HasMap(SelectMapItem map)
    {
        for(int i = 0; i < maps.Length; ++i)
        {
            if(map == maps[i])
                return true;
        }

        return false;
    }

    public void Activate(bool active)
    {
        gameObject.SetActive(active);
    }

    public void UpdateInfos()
    {
        for(int i = 0; i < maps.Length; ++i)
        {
            maps[i].UpdateInfo();
        }
    }

    public Coroutine Show(SelectMapItem center)
    {
        if(!isAnimating)
        {
            isShowing = true;
            // Activated first because coroutines cannot start on an inactive object, and the info
            // is refreshed before the items are seen.
            gameObject.SetActive(true);

            UpdateInfos();

            return StartCoroutine(Interpolate(center));
        }

        return null;
    }

    public Coroutine Hide()
    {
        if(!isAnimating)
        {
            isShowing = false;
            return StartCoroutine(Interpolate(null));
        }

        return null;
    }

    public SelectMapItem GetOngoing()
    {
        for(int i = 0; i < maps.Length; ++i)
        {
            if(maps[i].IsOngoing)
                return maps[i];
        }

        return null;
    }

    IEnumerator Interpolate(SelectMapItem center)
    {
        isAnimating = true;

        if(isShowing)
        {
            // A null center falls back to the first map.
            if(center == null)
                center = maps[0];

            StartCoroutine(StartCentering(center));
        }

        var dur = tweener.Duration;

        // t counts up while showing and down while hiding, clamped at the ends; e.g. with a
        // 0.5-second duration, t of 0.25 gives alpha 0.5 and the matching tween position.
        while(isShowing ? t < dur : t > 0)
        {
            t += isShowing ? Time.deltaTime : -Time.deltaTime;
            if(isShowing ? t > dur : t < 0)
                t = isShowing ? dur : 0;

            container.alpha = t / dur;
            tweener.Interpolate(t);
            yield return null;
        }

        isAnimating = false;

        // The set stays active only if it was shown.
        gameObject.SetActive(isShowing);
    }

    IEnumerator StartCentering(SelectMapItem center)
    {
        // Centering waits until after the next fixed update.
        yield return new WaitForFixedUpdate();

        centerer.CenterOn(center.transform);
    }
}
