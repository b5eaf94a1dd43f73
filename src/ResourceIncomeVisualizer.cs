/*
 * Shows floating resource icons over fortresses when RulerChanged reports the ruler with RulerID
 * 1. Once world loading finishes, it builds one hidden sprite child per fortress as a pool. Each
 * animation pairs a pooled sprite with a fortress owned by that ruler. A coroutine raises it by
 * yOffset along curve while fading it out, then hides it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class ResourceIncomeVisualizer : MonoBehaviour
{
    public Sprite goldSprite;
    public Sprite stoneSprite;
    public Sprite goldstoneSprite;

    public AnimationCurve curve;

    List<Fortress> forts;

    List<SpriteRenderer> childs;

    public float yOffset = 50f;
    public float duration = 1f;

    int count;

    /// <summary>
    /// Both resources pick the combined sprite, gold alone the gold one; anything else, including
    /// no income at all, falls back to stone.
    /// </summary>
    Sprite GetSprite(Fortress fort)
    {
        Resource incSprite = fort.Income;
        if (incSprite.gold > 0 && incSprite.stone > 0)
        {
            return goldstoneSprite;
        }
        else if (incSprite.gold > 0)
        {
            return goldSprite;
        }
        else
        {
            return stoneSprite;
        }
    }

    void Start()
    {
        WorldController.Instance.LoadingFinished += HandleLoadingFinished;
        WorldController.Instance.RulerChanged += HandleRulerChanged;
    }

    void OnDestroy()
    {
        WorldController.Instance.LoadingFinished -= HandleLoadingFinished;
        WorldController.Instance.RulerChanged -= HandleRulerChanged;
    }

    void HandleLoadingFinished()
    {
        forts = WorldController.Instance.GetFortresses();

        childs = new List<SpriteRenderer>(forts.Count);

        for (int i = 0; i < forts.Count; i++)
        {
            CreateChild();
        }
    }

    void HandleRulerChanged(Ruler ruler)
    {
        if (ruler.RulerID == 1)
        {
            Animate(ruler.RulerID);
        }
    }
    
    void Animate(int rulerID)
    {
        // Matches Owner against the ruler ID, so both use one numbering.
        List<Fortress> ourForts = new List<Fortress>(forts.Where(f => f.Owner == rulerID));

        AzureSoundManager2D.PlaySFX("SFX_ResourceGet");

        for (int i = 0; i < ourForts.Count; i++)
        {
            // The i-th owned fortress uses the i-th pooled sprite; with one sprite per fortress,
            // every owned fortress has one.
            StartCoroutine(AnimateChild(ourForts[i], childs[i]));
        }
    }

    void CreateChild()
    {
        SpriteRenderer rend = new GameObject("Resource" + count).AddComponent<SpriteRenderer>();
        rend.transform.localScale = new Vector3(25f, 25f, 1f);
        rend.transform.parent = transform;
        childs.Add(rend);
        count++;

        rend.gameObject.SetActive(false);
    }

    IEnumerator AnimateChild(Fortress fort, SpriteRenderer child)
    {
        Transform cTransform = child.transform;
        // Placed one unit lower on z than the fortress; the rise below starts from the resulting
        // local position.
        cTransform.position = fort.transform.position + Vector3.back;
        child.sprite = GetSprite(fort);

        child.gameObject.SetActive(true);

        float t = 0f;
    
        Color startCol = child.color;
        startCol.a = 1;
        Color targetCol = startCol;
        targetCol.a = 0;

        Vector3 startPos = cTransform.localPosition;
        Vector3 endPos = startPos + new Vector3(0, yOffset);

        while (t < duration)
        {
            t += Time.deltaTime;
            if (t > duration)
            {
                t = duration;
            }

            // The curve shapes only the movement; alpha fades linearly, e.g. halfway alpha is 0.5
            // whatever the curve returns.
            float tDur = curve.Evaluate(t / duration);

            child.color = Color.Lerp(startCol, targetCol, (t / duration));

            cTransform.localPosition = Vector3.Lerp(startPos, endPos, tDur);

            yield return null;
        }


        child.gameObject.SetActive(false);
    }
}
