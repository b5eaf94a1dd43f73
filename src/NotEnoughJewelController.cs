using UnityEngine;
using System.Collections;

/// <summary>
/// Tells the player that the jewels are not enough; its store button asks the main menu to open
/// the jewel store through JewelStoreRequest.
/// </summary>
public class NotEnoughJewelController : MonoBehaviour
{
    public static event System.Action JewelStoreRequest;

    public UIPanel panel;

    public AzureTweener tweener;

    static NotEnoughJewelController instance;

    /// <summary>
    /// A show or hide request arriving mid-animation is ignored, not queued.
    /// </summary>
    bool isAnimating = false;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        NotEnoughJewelButton.ButtonPressed += HandleButtonPressed;
    }

    void OnDestroy()
    {
        NotEnoughJewelButton.ButtonPressed -= HandleButtonPressed;
        instance = null;
    }

    public static void Show()
    {
        if (!instance.isAnimating)
        {
            instance.StartCoroutine(instance.StartShowing());
        }
    }

    void HandleButtonPressed(NotEnoughJewelButton.ACTION act)
    {
        if (isAnimating) return;

        StartCoroutine(StartHiding());

        if (act == NotEnoughJewelButton.ACTION.GO_TO_STORE && JewelStoreRequest != null)
        {
            JewelStoreRequest();
        }
    }

    IEnumerator StartShowing()
    {
        panel.gameObject.SetActive(true);
        isAnimating = true;

        tweener.Reset();
        tweener.Tween();
        yield return StartCoroutine(FadePanel(false));

        isAnimating = false;
    }

    IEnumerator StartHiding()
    {
        isAnimating = true;

        tweener.TweenBack();
        yield return StartCoroutine(FadePanel(true));

        isAnimating = false;
        panel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Fades over 0.3 s, then waits for the tween too.
    /// </summary>
    IEnumerator FadePanel(bool fadeOut)
    {
        float t = 0f;
        float dur = 0.3f;

        while (t < dur)
        {
            t += Time.deltaTime;

            if (t > dur)
                t = dur;

            panel.alpha = fadeOut ? 1f - (t / dur) : t / dur;

            yield return null;
        }

        while (tweener.IsTweening)
        {
            yield return null;
        }
    }
}
