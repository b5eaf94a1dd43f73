/*
 * Shows a one-time event panel. Trigger runs a fade-and-tween opening, waits for the close button,
 * fades out, and saves that the panel was seen. A static flag loaded from saved data makes later
 * calls to Trigger in the same process return null without opening anything.
 */
using System.Collections;
using UnityEngine;

public class MainMenuEventPanelController : MonoBehaviour
{
    public UIPanel panel;
    public AzureTweener tweener;

    public MainMenuEventButton closeButton;

    private bool isShown;
    private bool shouldClose;

    /// <summary>
    /// Static, so it survives scene reloads; once true, it is never loaded from Data again.
    /// </summary>
    private static bool hasShown = false;

    void Awake()
    {
        // No need to load again after first loaded
        if (!hasShown)
        {
            hasShown = Data.LoadPromo3();
        }
    }

    void OnDestroy()
    {
        closeButton.Pressed -= HandlePressed;
    }

    void Start()
    {
        closeButton.Pressed += HandlePressed;
    }

    private void HandlePressed(MainMenuEventButton.ACTION act)
    {
        // Close presses made before the opening animation has finished are ignored.
        if (!isShown)
        {
            return;
        }

        switch (act)
        {
            case MainMenuEventButton.ACTION.CLOSE:
                {
                    shouldClose = true;
                    break;
                }
        }
    }

    public Coroutine Trigger()
    {
        return hasShown ? null : StartCoroutine(StartTrigger());
    }

    private IEnumerator StartTrigger()
    {
        tweener.Reset();

        panel.gameObject.SetActive(true);
        // Animate the opening
        float t = 0f;
        float dur = tweener.Duration;
        // Tween the tweener
        tweener.Tween();
        AzureSoundManager2D.PlaySFX("REV3 pop up");

        // Alpha rises linearly with time over the tweener's Duration; for example, 0.25 seconds of
        // a 0.5 Duration gives alpha 0.5. The next loop then waits for the tween itself to end.
        while (t < dur)
        {
            t += Time.deltaTime;
            if (t > dur)
            {
                t = dur;
            }

            panel.alpha = t / dur;
            yield return null;
        }

        while (tweener.IsTweening)
        {
            yield return null;
        }

        isShown = true;
        // Set once the panel is fully open, before it is closed or saved, so a Trigger from a
        // reloaded menu in the same run returns null.
        hasShown = true;

        // Wait here...
        while (!shouldClose)
        {
            yield return null;
        }

        // Tween back the tweener
        tweener.TweenBack();
        AzureSoundManager2D.PlaySFX("SFX_PopupClose");
        // Animate the closing
        t = 0f;
        while (t < dur)
        {
            t += Time.deltaTime;
            if (t > dur)
            {
                t = dur;
            }

            panel.alpha = 1f - t / dur;
            yield return null;
        }

        while (tweener.IsTweening)
        {
            yield return null;
        }

        panel.gameObject.SetActive(false);
        Data.SavePromo3();
    }
}
