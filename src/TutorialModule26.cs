/*
 * Guides the player back to their capital. StartShowing activates root, centres the view on player
 * 0's capital, hangs the pointer above it and starts EnableInput. While the step is shown,
 * releasing the mouse over touchArea calls world.GoToCapital. A FortressChanged event naming that
 * capital detaches the handler and hides the step. StartHiding moves the pointer back under root
 * before deactivating it, then raises the finished event.
 */
using UnityEngine;
using System.Collections;

public class TutorialModule26 : TutorialModule 
{
    public GameObject root;
    public Transform pointer;
    public GameObject touchArea;
    public Camera mainCam;

    WorldController world;
    bool isShown;

    public TutorialModule26 () {}

    protected override void Start()
    {
        base.Start();

        // world is fetched once here, so a WorldController must be in the scene before
        // StartShowing uses it.
        world = FindObjectOfType<WorldController>();
    }

    protected override IEnumerator StartShowing()
    {
        root.SetActive(true);
        world.FortressChanged += HandleFortressChanged;

        Fortress fort = world.GetPlayerCapital(0);
        world.GoToFortress(fort);

        // The pointer is parented to the fortress, so the 50-unit y offset below is measured from
        // that fortress.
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
        // Reparenting first means deactivating root also hides the pointer, instead of leaving it
        // on the fortress.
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

    IEnumerator EnableInput()
    {
        // The mask has one bit set, for the GUI layer, so the raycast within 100 units can only
        // hit colliders on that layer.
        int mask = 1 << LayerMask.NameToLayer("GUI");

        while (isShown)
        {
            RaycastHit hit;

            if (Input.GetMouseButtonUp(0) && Physics.Raycast(mainCam.ScreenPointToRay(Input.mousePosition),
                    out hit, 100f, mask) && hit.collider.gameObject == touchArea)
            {
                world.GoToCapital();
            }

            yield return null;
        }
    }
}
