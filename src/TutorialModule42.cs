/*
 * Runs a two-dialog lead-in, then the capital guidance. After half a second StartShowing shows
 * dialog1 with dialog2 off, centres the view on player 0's capital, puts the pointer above it and
 * starts EnableInput. EnableInput goes through three tap phases in order: the first swaps the
 * label to descriptions[0], the second switches to dialog2 with a sound, and the third sends taps
 * on touchArea to the capital while the step is shown. A FortressChanged event naming that capital
 * detaches the handler and hides. StartHiding returns the pointer under root and raises the
 * finished event.
 */
using UnityEngine;
using System.Collections;

public class TutorialModule42 : TutorialModule 
{
    public GameObject root;
    public Transform pointer;
    public GameObject touchArea;
    public Camera mainCam;

    public UILabel text;
    public GameObject dialog1;
    public GameObject dialog2;
    public string[] descriptions;

    WorldController world;
    bool isShown;

    public TutorialModule42 () {}

    protected override void Start()
    {
        base.Start();

        // world is set here, before StartShowing uses it.
        world = FindObjectOfType<WorldController>();
    }

    protected override IEnumerator StartShowing()
    {
        yield return new WaitForSeconds(0.5f);

        dialog1.SetActive(true);
        dialog2.SetActive(false);
        root.SetActive(true);
        world.FortressChanged += HandleFortressChanged;

        Fortress fort = world.GetPlayerCapital(0);
        world.GoToFortress(fort);

        // Parenting to the fortress makes the 50-unit y offset relative to that fortress.
        pointer.parent = fort.transform;
        pointer.localScale = new Vector3(0.25f, 0.25f, 0.25f);
        pointer.localPosition = new Vector3(0f, 50f, 0f);

        isShown = true;
        StartCoroutine(EnableInput());

        yield return null;
    }

    void HandleFortressChanged (Fortress fort)
    {
        if (fort == world.GetPlayerCapital(0))
        {
            world.FortressChanged -= HandleFortressChanged;
            Hide();
        }
    }

    protected override IEnumerator StartHiding()
    {
        // The pointer moves back under root before root is deactivated, so it is hidden with root.
        pointer.parent = root.transform;
        root.SetActive(false);
        isShown = false;

        if (isShown)
            yield return null;

        ThrowFinishedEvent();
    }

    protected override void HandleModuleChanged(int module)
    {
        if (module == moduleID)
            Show();
    }

    /// <summary>
    /// Inside this method, text is the string parameter, which hides the label field of the same
    /// name. It waits for Fade with true, sets the text, then waits for Fade with false, using the
    /// same dur both times.
    /// </summary>
    IEnumerator SwapText (UILabel label, string text, float dur)
    {
        yield return Fade(label, true, dur);

        label.text = text;

        yield return Fade(label, false, dur);
    }

    IEnumerator EnableInput()
    {
        bool isTapped = false;

        while (true)
        {
            if (Input.GetMouseButtonDown(0))
            {
                isTapped = true;
            }
            else if (isTapped && Input.GetMouseButtonUp(0))
            {
                // descriptions must hold at least one entry. The loop breaks only after the whole
                // SwapText has finished.
                Coroutine swaptext = StartCoroutine(SwapText(text, descriptions[0], 0.01f));
                yield return swaptext;
                break;
            }

            yield return null;
        }

        // Clearing the flag means the next phase needs a fresh press, so the release that ended
        // the last phase cannot count again.
        isTapped = false;

        while (true)
        {
            if (Input.GetMouseButtonDown(0))
            {
                isTapped = true;
            }
            else if (isTapped && Input.GetMouseButtonUp(0))
            {
                dialog1.SetActive(false);
                dialog2.SetActive(true);

                AzureSoundManager2D.PlaySFX("SFX_Assign");
                break;
            }
            yield return null;
        }

        isTapped = false;
        // With the GUI layer at 5, for example, the mask is 32. The raycast then only sees
        // colliders on that layer.
        int mask = 1 << LayerMask.NameToLayer("GUI");

        while (isShown)
        {
            if (Input.GetMouseButtonDown(0))
            {
                isTapped = true;
            }
            else if (isTapped && Input.GetMouseButtonUp(0))
            {
                RaycastHit hit;

                if (Physics.Raycast(mainCam.ScreenPointToRay(Input.mousePosition), out hit, 100f, mask) && hit.collider.gameObject == touchArea)
                {
                    world.GoToCapital();
                }
            }

            yield return null;
        }
    }
}
