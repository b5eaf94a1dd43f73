/*
 * Drives one character's HP and AP bars: each bar is a main sprite plus a trailing sprite, scaled
 * on X from 0 to 1, with text showing the raw values. ActivateHealthBar subscribes to the
 * character's health and AP change events and resets both bars to full. Later changes arrive
 * through UpdateHealthBar and UpdateAPBar, which compare the new fraction with the character's
 * LastPercentage or LastAPPercentage. A drop snaps the main bar and lets the trailing bar catch up
 * after a short delay, while a rise animates both together. When the GameObject is inactive, each
 * animation is replaced by setting its end state directly, since coroutines cannot be started on
 * an inactive object.
 */
using UnityEngine;
using System.Collections;
public class HealthBarController: MonoBehaviour
{
	/// <summary>
	/// Used both as the delay before a trailing bar catches up and as the full length of FadeIn.
	/// </summary>
	private const float FADE_IN_DURATION = 0.1f;
	public tk2dSprite mainFrame;
	public tk2dSprite bar;
	public tk2dSprite lastHPBar;
	public tk2dSprite apBar;
	public tk2dSprite lastAPBar;
	public tk2dTextMesh hp;
	public tk2dTextMesh ap;
	private Transform barTransform;
	private Transform lastBarTransform;
	private Transform apTransform;
	private Transform lastAPTransform;
	private int defaultJobIcon;
	private bool isBuffed;
	
	public InGameCharacter character;
	private readonly Color ALLY_COLOR = new Color(0.2f, 0.39f, 1f, 1f);
	private readonly Color ENEMY_COLOR = new Color(1f, 0.05f, 0.05f, 1f);
	
	private void Awake()
	{
		// Every scale change below goes through these cached transforms, so Awake must have run
		// before any bar is updated.
		barTransform = bar.transform;
		lastBarTransform = lastHPBar.transform;
		apTransform = apBar.transform;
		lastAPTransform = lastAPBar.transform;
	}
	
	private void Start()
	{
	}
	
	private void OnDestroy()
	{
		// Unity's object check also treats a destroyed character as absent.
		if (character)
		{
			character.OnHealthChanged -= UpdateHealthBar;
			character.OnAPChanged -= UpdateAPBar;
		}
	}

	public int CurrentShownHP
	{
		get
		{
			// Reads the displayed text back, so it throws if hp.text is not a whole number.
			return int.Parse(hp.text);
		}
	}

	public void AssignCharacter(InGameCharacter character)
	{
		this.character = character;
		// Only sets colours and resets the bars; it does not subscribe to the character's events,
		// which ActivateHealthBar does.
		bar.color = character.isEnemy ? ZenvonixConstants.COLOR_HEALTHBAR_ENEMY : ZenvonixConstants.COLOR_HEALTHBAR_ALLY;
		lastHPBar.color = character.isEnemy ? ZenvonixConstants.COLOR_HEALTHBAR_ENEMY_HALF : ZenvonixConstants.COLOR_HEALTHBAR_ALLY_HALF;
		InitHealthAndAPValue();
	}
	
	public bool IsVisible()
	{
		// Only the main HP bar's alpha is checked: FadeOut and InstantHide bring it to 0, while
		// FadeIn and InstantShow raise it above 0.
		return bar.color.a > 0f;
	}
	
	private void InitHealthAndAPValue()
	{
		// Both bars reset to full; when active, they animate from the character's last stored
		// fraction up to 1.
		float percentage = 1f;
		if(gameObject.activeInHierarchy)
		{
			StartCoroutine(LerpHP(percentage));
			StartCoroutine(LerpAP(percentage));
		}
		else
		{
			barTransform.localScale = new Vector3(percentage, 1f, 1f);
			lastBarTransform.localScale = barTransform.localScale;
			apTransform.localScale = new Vector3(percentage, 1f, 1f);
			lastAPTransform.localScale = apTransform.localScale;
		}
		hp.text = character.Health.ToString();
		ap.text = character.AP.ToString();

	}

	private void UpdateHealthBar(float percentage, int health)
	{
		// Equal fractions fall through both branches, so neither the bar nor the text changes.
		if(character.LastPercentage > percentage)
		{
			// On a drop, the main bar snaps to the new size at once and the trailing bar shrinks
			// after it, so the lost part stays visible briefly.
			barTransform.localScale = new Vector3(percentage, 1f, 1f);
			if(gameObject.activeInHierarchy)
			{
				StartCoroutine(LerpLastHP());
				// At zero HP the whole bar fades over one second and then deactivates itself.
				if(percentage <= 0)
				{
					StartCoroutine(FadeOut());		
				}
			}
			else
			{
				lastBarTransform.localScale = barTransform.localScale;
				if(percentage <= 0)
				{
					InstantHide();
				}
			}
			
			hp.text = health.ToString();
		}
		else if(character.LastPercentage < percentage)
		{
			// On a rise, both bars grow together, so no trailing gap appears.
			if(gameObject.activeInHierarchy)
				StartCoroutine(LerpHP(percentage));
			else
			{
				barTransform.localScale = new Vector3(percentage, 1f, 1f);
				lastBarTransform.localScale = barTransform.localScale;
			}
			hp.text = health.ToString();
		}
	}

	private IEnumerator LerpHP(float percentage)
	{
		// Starts from the character's stored fraction rather than from the current scale.
		Vector3 currentPercentage = new Vector3(character.LastPercentage, 1f, 1f);
		Vector3 target = new Vector3(percentage, 1f, 1f);
		float t = 0;
        float duration = 0.15f;
        while(t < duration)
        {
            t += Time.deltaTime;
            // Clamping makes the last frame land exactly on the target: with 0.1 s frames, t goes
            // 0.1, then 0.2, which is clamped to 0.15, giving a ratio of 1.
            if(t > duration)
                t = duration;
			barTransform.localScale = Vector3.Lerp(currentPercentage, target, t / duration);
			lastBarTransform.localScale = barTransform.localScale;
            yield return null;
        }
	}

	private IEnumerator LerpLastHP()
	{
		// Reads both scales only after the 0.1 s wait, so the trailing bar moves from wherever it
		// is to the main bar's already snapped size over 0.15 s.
		yield return new WaitForSeconds(FADE_IN_DURATION);
		Vector3 currentPercentage = lastBarTransform.localScale;
		Vector3 target = barTransform.localScale;
		float t = 0;
        float duration = 0.15f;
        while(t < duration)
        {
            t += Time.deltaTime;
            if(t > duration)
                t = duration;
			lastBarTransform.localScale = Vector3.Lerp(currentPercentage, target, t / duration);
            yield return null;
        }
	}
	
	private void UpdateAPBar(float percentage, int currAP)
	{
		// Follows the same rules as UpdateHealthBar, but a drop to zero AP neither fades nor hides
		// anything.
		if(character.LastAPPercentage > percentage)
		{
			apTransform.localScale = new Vector3(percentage, 1f, 1f);
			if(gameObject.activeInHierarchy)
				StartCoroutine(LerpLastAP());
			else
			{
				lastAPTransform.localScale = apTransform.localScale;
			}
			ap.text = currAP.ToString();
		}
		else if(character.LastAPPercentage < percentage)
		{
			if(gameObject.activeInHierarchy)
				StartCoroutine(LerpAP(percentage));
			else
			{
				apTransform.localScale = new Vector3(percentage, 1f, 1f);
				lastAPTransform.localScale = apTransform.localScale;
			}
			ap.text = currAP.ToString();
		}			
	}

	private IEnumerator LerpAP(float percentage)
	{
		// Mirrors LerpHP for the AP pair, starting from LastAPPercentage.
		Vector3 currentPercentage = new Vector3(character.LastAPPercentage, 1f, 1f);
		Vector3 target = new Vector3(percentage, 1f, 1f);
		float t = 0;
        float duration = 0.15f;
        while(t < duration)
        {
            t += Time.deltaTime;
            if(t > duration)
                t = duration;
			apTransform.localScale = Vector3.Lerp(currentPercentage, target, t / duration);
			lastAPTransform.localScale = apTransform.localScale;
            yield return null;
        }
	}
	
	private IEnumerator LerpLastAP()
	{
		yield return new WaitForSeconds(FADE_IN_DURATION);
		Vector3 currentPercentage = lastAPTransform.localScale;
		Vector3 target = apTransform.localScale;
		float t = 0;
        float duration = 0.15f;
        while(t < duration)
        {
            t += Time.deltaTime;
            if(t > duration)
                t = duration;

			lastAPTransform.localScale = Vector3.Lerp(currentPercentage, target, t / duration);
            yield return null;
        }
	}

	public void InstantShow(bool show)
	{
		if(show)
			InstantShow();
		else
			InstantHide();
	}
	
	public void InstantShow()
	{
		const float alpha = 1f;
		Color barColor = bar.color;
		Color lastBarColor = lastHPBar.color;
		Color apColor = apBar.color;
		Color lastAPColor = lastAPBar.color;
		Color apValueColor = ap.color;
		Color hpValueColor = hp.color;
		
		barColor.a = alpha;
		// Trailing bars sit at half the main alpha here, in FadeIn and in FadeOut.
		lastBarColor.a = alpha * 0.5f;
		apColor.a = alpha;
		lastAPColor.a = alpha * 0.5f;
		apValueColor.a = alpha;
		hpValueColor.a = alpha;
		
		bar.color = barColor;
		lastHPBar.color = lastBarColor;
		apBar.color = apColor;
		lastAPBar.color = lastAPColor;
		ap.color = apValueColor;
		hp.color = hpValueColor;
		
		// The frame takes the AP bar's colour, alpha included.
		mainFrame.color = apColor;
	}
	
	public void Show()
	{
		if(gameObject.activeInHierarchy)
			StartCoroutine(FadeIn());
	}
	
	private IEnumerator FadeIn()
	{
		// Resumes from the current alpha: a bar at 0.5 alpha starts at 0.05 s elapsed and fades in
		// over the remaining 0.05 s, while a bar already at alpha 1 skips the loop.
		float elapsed = FADE_IN_DURATION * bar.color.a;
		float alpha = 0f;

		Color barColor = bar.color;
		Color lastBarColor = lastHPBar.color;
		Color apColor = apBar.color;
		Color lastAPColor = lastAPBar.color;
		Color apValueColor = ap.color;
		Color hpValueColor = hp.color;
		Color jobColor = character.isEnemy ? ENEMY_COLOR : ALLY_COLOR;

		while(elapsed < FADE_IN_DURATION)
		{
            elapsed += Time.deltaTime;
            if(elapsed > FADE_IN_DURATION)
                elapsed = FADE_IN_DURATION;
				
			alpha = elapsed / FADE_IN_DURATION;

			barColor.a = alpha;
			lastBarColor.a = alpha * 0.5f;
			apColor.a = alpha;
			lastAPColor.a = alpha * 0.5f;
			apValueColor.a = alpha;
			hpValueColor.a = alpha;
			jobColor.a = alpha;

			bar.color = barColor;
			lastHPBar.color = lastBarColor;
			apBar.color = apColor;
			lastAPBar.color = lastAPColor;
			ap.color = apValueColor;
			hp.color = hpValueColor;
			mainFrame.color = apColor;
			
            yield return null;
        }
	}

	public void InstantHide()
	{
		const float alpha = 0f;
		Color barColor = bar.color;
		Color apColor = apBar.color;
		Color apValueColor = ap.color;
		Color hpValueColor = hp.color;
		
		barColor.a = alpha;
		apColor.a = alpha;
		apValueColor.a = alpha;
		hpValueColor.a = alpha;

		bar.color = barColor;
		// Both trailing bars are given the main bars' colours with alpha 0, replacing their own
		// colour.
		lastHPBar.color = barColor;
		apBar.color = apColor;
		lastAPBar.color = apColor;
		ap.color = apValueColor;
		hp.color = hpValueColor;
		
		mainFrame.color = apColor;
	}
	
	private IEnumerator FadeOut()
	{
		// Always starts from full alpha, whatever the current one is, and runs for one second with
		// alpha = 1 - elapsed.
		float alpha = 1f;
		float elapsed = (1f - alpha) * 1f;

		Color barColor = bar.color;
		Color lastBarColor = lastHPBar.color;
		Color apColor = apBar.color;
		Color lastAPColor = lastAPBar.color;
		Color apValueColor = ap.color;
		Color hpValueColor = hp.color;
		
		while(elapsed < 1f)
		{
            elapsed += Time.deltaTime;
            if(elapsed > 1f)
                elapsed = 1f;
				
			alpha = 1f - elapsed / 1f;
			
			barColor.a = alpha;
			lastBarColor.a = alpha * 0.5f;
			apColor.a = alpha;
			lastAPColor.a = alpha * 0.5f;
			apValueColor.a = alpha;
			hpValueColor.a = alpha;

			bar.color = barColor;
			lastHPBar.color = lastBarColor;
			apBar.color = apColor;
			lastAPBar.color = lastAPColor;
			ap.color = apValueColor;
			hp.color = hpValueColor;
			mainFrame.color = apColor;
			
            yield return null;
        }
		
		// Runs only after the fade ends; deactivating the GameObject also stops any coroutines
		// still running on it.
		DeactivateHealthBar();
	}

	private void DeactivateHealthBar()
	{
		// Unsubscribes so that a hidden bar no longer reacts to the character.
		character.OnHealthChanged -= UpdateHealthBar;
		character.OnAPChanged -= UpdateAPBar;
		enabled = false;
		gameObject.SetActive(false);
	}

	public void ActivateHealthBar()
	{
		// Each call adds the handlers again, so two calls without a DeactivateHealthBar between
		// them make each change run twice.
		character.OnHealthChanged += UpdateHealthBar;
		character.OnAPChanged += UpdateAPBar;
		enabled = true;
		gameObject.SetActive(true);
		// Runs after SetActive so that the lerp coroutines can start, provided the parents are
		// active too.
		InitHealthAndAPValue();
	}
}
