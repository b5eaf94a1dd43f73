/*
 * Shows and hides the fortress info panel and fills its portrait slots from the selected
 * fortress's units. Show and UnShow are guarded by isAnimating and isShown, so repeated calls are
 * ignored until the one-frame coroutine finishes. Enabling the component puts spriteShader on the
 * portrait and footing materials, and disabling it restores defaultShader.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("World/FortressInfoController")]
public class FortressInfoController : WorldManager {
    public GameObject FortressInfoPanel;
    public tk2dSpriteAnimator[] Sprites;
    public tk2dSprite[] FootingSprites;

    private bool isAnimating;
    private bool isShown;
    public Shader spriteShader;
    public Shader defaultShader;

    protected override void Start() {

    }

    void OnDisable() {
      UpdateSpriteShader(true);
    }

    void OnEnable() {
      UpdateSpriteShader(false);
    }

    /// <summary>
    /// Sprites and FootingSprites are walked in parallel, so FootingSprites needs at least as many
    /// entries as Sprites. Shared materials are changed, so every object using them is affected.
    /// </summary>
    void UpdateSpriteShader(bool reset) {
      Shader shader = reset ? defaultShader : spriteShader;
      for (int i = 0; i < Sprites.Length; i++) {
        Sprites[i].renderer.sharedMaterial.shader = shader;
        FootingSprites[i].renderer.sharedMaterial.shader = shader;
      }
    }

    /// <summary>
    /// Parameterless overload passed as the callback to animation loading, reapplying the sprite
    /// shader.
    /// </summary>
    void UpdateSpriteShader() {
      UpdateSpriteShader(false);
    }

    public void Show() {
        if (!isAnimating && !isShown)
            StartCoroutine(StartShowing());
    }

    System.Collections.IEnumerator StartShowing() {
        isAnimating = true;
        FortressInfoPanel.SetActive(true);

        List<Character> units = world.SelectedFortress.Units;

        // Slot i shows unit i; a null unit hides its slot, and the unit count must not exceed the
        // Sprites length.
        for (int i = 0; i < units.Count; i++) {
            if (units[i] != null) {
                Sprites[i].gameObject.SetActive(true);
                ZenvonixData.LoadAnimation(units[i].PortraitName, Sprites[i], UpdateSpriteShader);
                Sprites[i].Play("idle");
            }
            else {
                Sprites[i].gameObject.SetActive(false);
            }
        }

        yield return null;

        isAnimating = false;
        isShown = true;
    }

    public void UnShow() {
        if (!isAnimating && isShown)
            StartCoroutine(StartUnShowing());
    }

    System.Collections.IEnumerator StartUnShowing() {
        isAnimating = true;
        FortressInfoPanel.SetActive(false);
        yield return null;

        isAnimating = false;
        isShown = false;
    }
}
