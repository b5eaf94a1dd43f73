/*
 * Shows the current ruler's gold, stone, EP, population and crowns on a top bar, and keeps them
 * current through the ruler's change events, which UpdateRuler subscribes to. The bar tweens in
 * and out on TopGUIChanged and enables its child buttons only once fully shown. It also runs short
 * effects: a red blink on a label, counting the resource labels up by an income, and widening the
 * EP bar when EP is upgraded. Show and Hide stop every running effect and reset its flags and
 * colours, so an interrupted effect leaves no label red and does not block the next resource
 * count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TopBarController : WorldManager {
    public static event System.Action<int> RulerEPChanged;

    private Ruler ruler;
    public UILabel goldLabel;
    public UILabel stoneLabel;
    public UILabel epLabel;
    public UIWidget epBar;
    public UISprite epBox;
    public ParticleSystem extendParticle;
    public UILabel populationLabel;
    public UILabel crownLabel;
    /// <summary>
    /// The length of the ep bar after the ep is extended.
    /// </summary>
    public float epBarExtendedLength = 198f;
    public float epBoxExtendedLength = 288f;
    public float epValueExtendedPos = 101f;

    private AzureTweener tweener;
    /// <summary>
    /// Maps each label that has blinked to whether its blink is still running, so a second blink
    /// request on the same label is ignored until the first ends.
    /// </summary>
    private Dictionary<UILabel, bool> labelPairs;
    /// <summary>
    /// Full-EP bar width in pixels; UpdateEP scales the fill against it.
    /// </summary>
    private float EpBarMax;
    private UIButton[] buttons;
    private bool isAnimatingResource = false;

    protected override void Awake () {
        base.Awake();
        labelPairs = new Dictionary<UILabel, bool>();
        // The bar is widened before its width is read, so EpBarMax starts at the extended length
        // rounded to an int.
        AdjustEpBar();
        EpBarMax = epBar.width;
    }

    protected override void Start () {
        buttons = GetComponentsInChildren<UIButton>();

        tweener = GetComponent<AzureTweener>();
        tweener.Reset();
        EnableButtons(false);

        WorldController.Instance.TopGUIChanged += HandleTopGUIChanged;
        EnergyBoostButton.EPUpgraded += HandleEPUpgraded;
    }

    private void OnDestroy () {
        WorldController.Instance.TopGUIChanged -= HandleTopGUIChanged;
        EnergyBoostButton.EPUpgraded -= HandleEPUpgraded;
        // These unsubscriptions need UpdateRuler to have set ruler first.
        ruler.ResourceChanged -= UpdateResource;
        ruler.EPChanged -= UpdateEP;
        ruler.PopulationChanged -= UpdatePopulation;
        ruler.CrownChanged -= UpdateCrown;
    }

    private void HandleTopGUIChanged (bool show) {
        if (show) Show();
        else Hide();
    }

    private void HandleEPUpgraded () {
        // The upgrade adds 2 EP and saves the world before the bar widens on screen.
        ruler.IncreaseEP(2);
        WorldManager.world.SaveWorld();
        StartCoroutine(ExtendEP());
    }

    private IEnumerator ExtendEP () {
        float t = 0f;
        float dur = 0.2f;

        int starting = epBox.width;
        float delta = epBoxExtendedLength - starting;
        int startingBar = epBar.width;
        // Keeps the fill fraction while the full width becomes epBarExtendedLength: a bar of 100
        // out of 150 gets a target of 100 / 150 * 198 = 132.
        float barMax = (epBar.width / EpBarMax) * epBarExtendedLength;
        EpBarMax = epBarExtendedLength;
        float deltaBar = barMax - epBar.width;

        Vector3 startingPos = epLabel.transform.localPosition;
        Vector3 targetPos = startingPos;
        targetPos.x = epValueExtendedPos;

        // The label must hold a plain integer, as UpdateEP writes it; the shown value counts up by
        // 2 to match IncreaseEP(2).
        int startingVal = int.Parse(epLabel.text);
        int deltaVal = (startingVal + 2) - startingVal;

        extendParticle.gameObject.SetActive(true);
        extendParticle.Play();

        while (t < dur) {
            t += Time.deltaTime;
            if (t > dur) t = dur;
            float tDur = t / dur;
            epBar.width = startingBar + (int)( deltaBar * tDur );
            epBox.width = starting + (int)(delta * tDur);
            epLabel.transform.localPosition = Vector3.Lerp(startingPos, targetPos, tDur);
            epLabel.text = (startingVal + (int)( deltaVal * tDur )).ToString( );

            yield return null;
        }

        while (extendParticle.isPlaying) yield return null;
        extendParticle.gameObject.SetActive(false);
    }

    /// <summary>
    /// For demo, to set EP from 4 to 6
    /// </summary>
    /// <remarks>
    /// 1. Widen the bar
    /// 2. Change ep value label pos
    /// </remarks>
    private void AdjustEpBar () {
        epBox.width = (int)epBoxExtendedLength;
        epBar.width = (int)epBarExtendedLength;
        Vector3 pos = epLabel.transform.localPosition;
        pos.x = epValueExtendedPos;
        epLabel.transform.localPosition = pos;
        extendParticle.gameObject.SetActive(false);
    }

    private void EnableButtons (bool enable) {
        for (int i = 0; i < buttons.Length; i++) {
            buttons[i].collider.enabled = enable;
        }
    }

    private void Show () {
        // Stopping coroutines can end a blink or count midway, so ResetEffectStates must follow to
        // restore white labels and clear isAnimatingResource.
        StopAllCoroutines();
        ResetEffectStates();
        StartCoroutine(ShowAndEnable());
    }

    private IEnumerator ShowAndEnable () {
        ruler.OnPopulationChanged();
        tweener.Tween();

        while (tweener.IsTweening) yield return null;

        EnableButtons(true);
    }

    private void Hide () {
        StopAllCoroutines();
        ResetEffectStates();
        EnableButtons(false);
        tweener.TweenBack();
    }

    private void ResetEffectStates () {
        isAnimatingResource = false;
        foreach (UILabel label in labelPairs.Keys) {
            label.color = Color.white;
        }
        labelPairs.Clear();
    }

    public void UpdateRuler (Ruler ruler) {
        // RemoveEvents is called on the incoming ruler before this bar adds its handlers to it.
        ruler.RemoveEvents();
        this.ruler = ruler;
        ruler.ResourceChanged += UpdateResource;
        ruler.EPChanged += UpdateEP;
        ruler.PopulationChanged += UpdatePopulation;
        ruler.CrownChanged += UpdateCrown;

        // The custom format "#,#" renders zero as an empty string, hence the explicit "0". With a
        // comma group separator, 12345 becomes "12,345".
        goldLabel.text = ruler.TotalResources.gold == 0 ? "0" : ruler.TotalResources.gold.ToString("#,#");
        stoneLabel.text = ruler.TotalResources.stone == 0 ? "0" : ruler.TotalResources.stone.ToString("#,#");
        UpdateEP(ruler.EP, ruler.MaxEP);
        crownLabel.text = ruler.Crown > 999 ? "999" : ruler.Crown.ToString();
        populationLabel.text = ruler.TotalPopulation + "/" + ruler.MaxPopulation;
    }

    public void UpdateResource (Resource res) {
        goldLabel.text = res.gold == 0 ? "0" : res.gold.ToString( "#,#" );
        stoneLabel.text = res.stone == 0 ? "0" : res.stone.ToString( "#,#" );
    }

    private void UpdateEP (int ep, int maxEp) {
        if (RulerEPChanged != null) {
            RulerEPChanged(ep);
        }
        epLabel.text = ep.ToString();
        // The fill width is the EP fraction of EpBarMax: 4 of 6 EP with a 198 max gives (4 / 6) *
        // 198 = 132.
        epBar.width = (int)(((float)ep / maxEp) * EpBarMax);
    }

    private void UpdatePopulation (int population, int maxPopulation) {
        populationLabel.text = population.ToString() + "/" + maxPopulation.ToString( );
    }

    private void UpdateCrown (int crown) {
        crownLabel.text = crown > 999 ? "999" : crown.ToString();

    }

    public void BlinkPopulation () {
        BlinkLabel(populationLabel);
    }

    public void BlinkCrown () {
        BlinkLabel(crownLabel);
    }

    public void BlinkGold () {
        BlinkLabel(goldLabel);
    }

    public void BlinkStone () {
        BlinkLabel(stoneLabel);
    }

    private void BlinkLabel(UILabel label) {

        // Starts a blink only if the label is not already blinking.
        if (labelPairs.ContainsKey(label)) {
            if (!labelPairs[label]) {
                StartCoroutine(StartBlinkingLabel(label));
            }
        } else {
            StartCoroutine(StartBlinkingLabel(label));
        }
    }

    private IEnumerator StartBlinkingLabel (UILabel label) {
        if (labelPairs.ContainsKey(label)) {
            labelPairs[label] = true;
        } else {
            labelPairs.Add(label, true);
        }
        int blinkCount = 5;
        float duration = 1f;
        // Five blinks over one second: each step waits 0.5 / 5 = 0.1 s, and ten steps alternate
        // white and red, ending white.
        float waitTime = (duration / 2f) / blinkCount;
        blinkCount *= 2;

        for (int i = 0; i < blinkCount; i++) {
            label.color = (i % 2 == 0) ? Color.white : Color.red;
            yield return new WaitForSeconds(waitTime);
        }
        label.color = Color.white;
        labelPairs[label] = false;
    }

    public Coroutine AnimateResources (Resource income) {
        // Returns null and starts nothing while another resource count is running.
        if (!isAnimatingResource) return StartCoroutine(StartAnimatingResources(income));

        return null;
    }

    public Coroutine AnimateResources (Resource from, Resource to) {
        if (!isAnimatingResource) return StartCoroutine(StartAnimatingResources(from, to));

        return null;
    }
    
    /// <summary>
    /// income is added to from in proportion to progress, so the second argument of the
    /// two-Resource AnimateResources acts as an amount to add.
    /// </summary>
    private IEnumerator StartAnimatingResources (Resource from, Resource income) {
        // The flag is set before waiting for the bar's tween, so no second count can start in the
        // meantime.
        isAnimatingResource = true;

        while (tweener.IsTweening) yield return null;

        float t = 0f;
        float dur = 0.3f;

        while (t < dur) {
            t += Time.deltaTime;
            if (t > dur) t = dur;

            float tDur = t / dur;

            // Over 0.3 s the labels count from the base toward base plus income: halfway through,
            // 100 gold with 50 income shows 125.
            int gold = from.gold + (int)(income.gold * tDur);
            int stone = from.stone + (int)(income.stone * tDur);

            goldLabel.text = gold == 0 ? "0" : gold.ToString("#,#");
            stoneLabel.text = stone == 0 ? "0" : stone.ToString("#,#");
            
            yield return null;
        }
        isAnimatingResource = false;
    }

    private IEnumerator StartAnimatingResources (Resource income) {
        isAnimatingResource = true;

        while (tweener.IsTweening) yield return null;

        Resource current = ruler.TotalResources;
        float t = 0f;
        float dur = 0.3f;

        while (t < dur) {
             t += Time.deltaTime;
            if (t > dur) t = dur;

            float tDur = t / dur;

            int gold = current.gold + (int)(income.gold * tDur);
            int stone = current.stone + (int)(income.stone * tDur);

            goldLabel.text = gold == 0 ? "0" : gold.ToString( "#,#" );
            stoneLabel.text = stone == 0 ? "0" : stone.ToString( "#,#" );

            yield return null;
        }
        isAnimatingResource = false;
    }
}
