/*
 * Drives the retreat confirmation window: it listens for ConfirmRetreatButton actions, fades the
 * background and tweens the window in or out. On retreat it either fires Retreated directly in a
 * dungeon or runs a sequence that hides the window, switches input to RESULT, sends living allies
 * off screen and shows rewards or returns to the world map. The isAnimating flag is shared by all
 * coroutines and makes HandleButtonPressed drop presses while any of them runs.
 */
using UnityEngine;
using System.Collections;
using System;

[AddComponentMenu("Ingame/ConfirmRetreatController")]
public class ConfirmRetreatController : MonoBehaviour {

    public GameObject ConfirmRetreatWindow;
    public UISprite background;
    public AzureScaleTweener tweener;
    public UILabel miniLabel;

    public InGameCharacter[] allies;
    public static event Action Retreated;

    private bool isAnimating;
    private InGameInputController controller;
    private BattleResultController resultController;

    void Awake()
    {
        controller = FindObjectOfType<InGameInputController>();
        resultController = FindObjectOfType<BattleResultController>();
    }

	void Start () {
	    // Subscribed on Start and removed in OnDestroy, so a destroyed controller no longer
	    // receives the static button events.
	    ConfirmRetreatButton.ButtonPressed += HandleButtonPressed;
	}

    void OnDestroy () {
        ConfirmRetreatButton.ButtonPressed -= HandleButtonPressed;
    }

    private void EnableButton(UIButton button, bool enable)
    {
        button.collider.enabled = enable;
        button.defaultColor = Color.white;
        button.disabledColor = Color.white;
        button.UpdateColor(true);
    }

    private IEnumerator StartShowingConfirm()
    {
        isAnimating = true;

        if(Communicator.IsDungeon)
        {
            miniLabel.text = "You'll still get some rewards";
        }else
        {
            miniLabel.text = "You'll lose this battle but your units will survive";
        }

        ConfirmRetreatWindow.SetActive(true);
        tweener.Reset();
        tweener.Tween();

        float t = 0;
        float dur = 0.2f;
        // Background alpha rises linearly from 0 to 0.5 over 0.2 seconds, reaching 0.25 at t =
        // 0.1; the window tween runs alongside, and the flag clears only once both have finished.
        background.alpha = 0;
        yield return null;
        while (t < dur)
        {
            t += Time.deltaTime;
            if (t > dur) t = dur;
            background.alpha = 0.5f * t / dur;
            yield return null;
        }

        while (tweener.IsTweening)
        {
            yield return null;
        }

        isAnimating = false;
    }

    private IEnumerator StartHidingConfirm(bool disable)
    {
        isAnimating = true;
        ConfirmRetreatWindow.SetActive(true);
        tweener.TweenBack();

        float t = 0;
        float dur = 0.3f;

        while (t < dur)
        {
            t += Time.deltaTime;
            if (t > dur) t = dur;
            // Fades 0.5 down to 0 over 0.3 seconds, e.g. 0.25 at t = 0.15.
            background.alpha = 0.5f * (1 - t / dur);
            yield return null;
        }

        while (tweener.IsTweening)
        {
            yield return null;
        }

        // Passing false leaves the window object active after the fade; HideConfirmRetreat passes
        // true to deactivate it.
        ConfirmRetreatWindow.SetActive(!disable);

        isAnimating = false;
    }

    private IEnumerator RetreatAndShowResult()
    {
        isAnimating = true;
        if (Retreated != null)
        {
            Retreated();
        }
        yield return StartCoroutine(StartHidingConfirm(false));
        // The hide coroutine clears isAnimating when it ends, so it is set again here; nothing
        // later in this method clears it, so further button presses stay ignored.
        isAnimating = true;
        controller.ChangeState(InGameInputController.STATE.RESULT);
        
        AzureSoundManager2D.PlaySFX("Retreat");

        // Each living ally is moved 2272 units toward negative x over 3 seconds while flipped and
        // playing its dash animation.
        for (int i = 0; i < allies.Length; i++ )
        {
            if(!allies[i].IsDead)
            {
                var tweener = (allies[i].gameObject.GetComponent<ObjectTweener>());
                tweener.TweenTo(allies[i].transform.position - new Vector3(2272, 0, 0), 3.0f);
                allies[i].FlipSprite();
                allies[i].PlayAnimation("dash");
            }
        }

        BattleMiddleTextAnimation.Play("RETREAT");
        while(BattleMiddleTextAnimation.IsPlaying)
        {
            yield return null;
        }
        // A null or empty reward skips the result screen and loads WorldMap1; otherwise the result
        // is shown, input is stopped and the coroutine waits for the result animation.
        BattleReward playerReward = Communicator.IsAttacking ? Data.LoadBattleRewardAttacker(): Data.LoadBattleRewardDefender();
        if(playerReward!=null)
        {
            if(playerReward.IsEmpty)
            {
                LoadingController.LoadLevel("WorldMap1");
            }else
            {
                resultController.Show(false, playerReward.ResourceReward, playerReward.Crown);
                controller.StopAll();
                while(resultController.IsAnimating)
                {
                    yield return null;
                }
            }
            
        }
        else
        {
            LoadingController.LoadLevel("WorldMap1");
        }
    }

    public void ShowConfirmRetreat()
    {
        StartCoroutine(StartShowingConfirm());
    }

    public void HideConfirmRetreat()
    {
        StartCoroutine(StartHidingConfirm(true));
    }

    public void Retreat()
    {
        // In a dungeon the window is just hidden and Retreated fired here; other battles first
        // build a battle result and then run the full retreat sequence.
        if(Communicator.IsDungeon)
        {
            HideConfirmRetreat();
            if (Retreated != null)
            {
                Retreated();
            }
        }else
        {
            controller.CreateBattleResult(false, true);                   
            StartCoroutine(RetreatAndShowResult());
        }

    }

    private void HandleButtonPressed(ConfirmRetreatButton.ACTION action)
    {
        if (isAnimating) return;

        switch(action)
        {
            case ConfirmRetreatButton.ACTION.SHOW :
                ShowConfirmRetreat();
                break;

            case ConfirmRetreatButton.ACTION.HIDE :
                HideConfirmRetreat();
                break;

            case ConfirmRetreatButton.ACTION.RETREAT :
                Retreat();
                break;
        }
    }
}
