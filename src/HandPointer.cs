/*
 * Loops a pointer tween forward and back for as long as the object stays enabled.
 */
using UnityEngine;
using System.Collections;

public class HandPointer : MonoBehaviour {
    public AzureTweener tweener;

    /// <summary>
    /// Keeps Start and OnEnable from both starting a loop; OnDisable clears it so the next enable
    /// restarts the animation.
    /// </summary>
    private bool isAnimating;

    private void Start() {
        if (!isAnimating) {
            StartCoroutine(Animate());
        }
    }

    private void OnEnable() {
        if (!isAnimating) {
            StartCoroutine(Animate());
        }
    }

    private void OnDisable() {
        isAnimating = false;
    }

    private IEnumerator Animate() {
        isAnimating = true;
        tweener.gameObject.SetActive(true);
        // Resetting first makes each restart begin from the start of the tween.
        tweener.Reset();

        while (isAnimating) {
            tweener.Tween();
            while (tweener.IsTweening) {
                yield return null;
            }
            tweener.TweenBack();
            while (tweener.IsTweening) {
                yield return null;
            }
        }

        isAnimating = false;
    }

    
}
