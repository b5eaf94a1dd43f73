/*
 * Plays the fusion cutscene on a panel. It fades the panel in, loads the ingredient and result
 * sprites for a FusionData, and tweens the ingredients together while a shader whitens them. It
 * then swaps to the result with particles, sounds and a blinking success label. Show and Hide fade
 * the panel alpha over 0.2 seconds and are gated by isAnimating. Play is gated by isPlaying and
 * waits for its own fade-in before animating.
 */
using UnityEngine;
using System.Collections;

public class SpecialFusionAnimationController : MonoBehaviour
{
	public AzureTweener[] positionTweeners;
	public AzureTweener scaleTweener;
	
	public UISprite[] items;
	public UISprite itemResult;

	public AnimationCurve resultAlphaCurve;
	public UILabel fusionResult;
	public ParticleSystem effect;
	public ParticleSystem fireworks;
	public UIWidget lightDecor;
	public UISprite cupid;
	public AzureTweener cupidTweener;
	
	public AzureTweener resultTweener;
	public AzurePositionTweener resultPositionTweener;
	public Shader defaultShader;
	public Shader whiteShader;

	public UIPanel panel;
	
	/// <summary>
	/// Shader property ID for "_Whiteness", cached in Start, so SetWhiteness depends on Start
	/// having run.
	/// </summary>
	private int whiteness;
	private bool isPlaying;
	/// <summary>
	/// Set only during a fade, and any Show or Hide call made while it is set is ignored. isPlaying
	/// instead spans the whole Play sequence.
	/// </summary>
	private bool isAnimating;


	public bool IsPlaying
	{
		get{ return isPlaying; }
	}

	void Start()
	{
		whiteness = Shader.PropertyToID("_Whiteness");
	}

	public void Show()
	{
		if(!isAnimating)
		{
			StartCoroutine(StartShowing());
		}
	}

	IEnumerator StartShowing()
	{
		isAnimating = true;
		panel.alpha = 0;
		panel.gameObject.SetActive(true);
		
		float dur = 0.2f;
		float t = 0;
		
		while(t < dur)
		{
			t += Time.deltaTime;
			// Clamping makes the last frame land exactly on the end value: t of 0.19 plus a 0.03
			// frame gives 0.22, which becomes 0.2 and alpha 1.
			if(t > dur)
			{
				t = dur;
			}
			panel.alpha = t / dur;
			yield return null;
		}
		
		isAnimating = false;
	}

	public void Hide()
	{
		if(!isAnimating)
		{
			StartCoroutine(StartHiding());
		}
	}
	
	IEnumerator StartHiding()
	{
		isAnimating = true;
		
		float dur = 0.2f;
		float t = 0;
		
		while(t < dur)
		{
			t += Time.deltaTime;
			if(t > dur)
			{
				t = dur;
			}
			panel.alpha = 1 - (t / dur);
			yield return null;
		}
		
		// Restores the default shader before deactivating, so the next opening does not start with
		// whitened sprites.
		SetShader(defaultShader);
		panel.gameObject.SetActive(false);
		yield return null;
		
		isAnimating = false;
	}
	
	public void Play(FusionData data)
	{
		if(!isPlaying)
		{
			StartCoroutine(StartPlaying(data));
		}
	}
	
	IEnumerator StartPlaying(FusionData data)
	{
		isPlaying = true;

		Show();
		UpdateSprite(data);

		for(int a = 0; a < positionTweeners.Length; a++)
		{
			positionTweeners[a].gameObject.SetActive(true);
			positionTweeners[a].Reset();
		}

		scaleTweener.gameObject.SetActive(false);
		cupidTweener.gameObject.SetActive(false);
		fusionResult.gameObject.SetActive(false);
		lightDecor.gameObject.SetActive(false);

		SetShader(defaultShader);

		// Show runs as a separate coroutine, so this waits for its fade-in. If a fade was already
		// running, Show did nothing and this waits for that fade instead.
		while(isAnimating)
		{
			yield return null;
		}

		yield return new WaitForSeconds(1);

		for(int a = 0; a < positionTweeners.Length; a++)
		{
			positionTweeners[a].Tween();
		}

		AzureSoundManager2D.PlaySFX("SFX_Fusion");
		SetShader(whiteShader);
		SetWhiteness(0);

		float t = 0;
		// Whitening is timed to the first position tweener's duration, with t / duration rising
		// from 0 to 1.
		float duration = positionTweeners[0].Duration;
		
		while(t < duration)
		{
			t += Time.deltaTime;
			
			if(t > duration)
			{
				t = duration;
			}

			SetWhiteness(t / duration);
			panel.Refresh();

			yield return null;
		}

		// Polls every 0.1 s in case the tween is still running after the timed loop ends.
		while(positionTweeners[0].IsTweening)
		{
			yield return new WaitForSeconds(0.1f);
		}

		effect.Play();
		AzureSoundManager2D.PlaySFX("SFX_Chest");

		yield return new WaitForSeconds(0.5f);
		
		cupidTweener.gameObject.SetActive(true);
		cupidTweener.Reset();
		cupidTweener.Tween();

		yield return new WaitForSeconds(0.35f);

		for(int a = 0; a < positionTweeners.Length; a++)
		{
			positionTweeners[a].gameObject.SetActive(false);
		}

		scaleTweener.gameObject.SetActive(true);
		scaleTweener.Reset();
		scaleTweener.Tween();

		AzureSoundManager2D.PlaySFX("SFX_SuccessAnthem");

		lightDecor.gameObject.SetActive(true);
		fireworks.Play();
		fusionResult.gameObject.SetActive(true);
		fusionResult.text = "FUSION SUCCESS";
		StartCoroutine(BlinkText());

		t = 0;
		duration = scaleTweener.Duration;
		
		while(t < duration)
		{
			t += Time.deltaTime;
			
			if(t > duration)
			{
				t = duration;
			}

			// Whiteness runs back from 1 to 0 over the scale tween's duration, so the result comes
			// out of white as it scales in.
			SetWhiteness(1.0f - (t / duration));
			panel.Refresh();

			yield return null;
		}

		while(scaleTweener.IsTweening)
		{
			yield return new WaitForSeconds(0.1f);
		}

		// isPlaying stays true until the fireworks have stopped, so Play calls are refused until
		// then.
		while(fireworks.isPlaying)
		{
			yield return new WaitForSeconds(0.1f);
		}

		SetShader(defaultShader);

		isPlaying = false;
	}

	private void SetShader(Shader shader)
	{
		for(int a = 0; a < items.Length; a++)
		{
			items[a].material.shader = shader;
		}
		
		// SetShader does not touch cupid, but SetWhiteness also writes to cupid's material.
		itemResult.material.shader = shader;
	}
	
	private void SetWhiteness(float white)
	{
		for(int a = 0; a < items.Length; a++)
		{
			items[a].material.SetFloat(whiteness, white);
		}

		itemResult.material.SetFloat(whiteness, white);
		cupid.material.SetFloat(whiteness, white);
	}

	private void UpdateSpriteImage(UISprite sprite, int id)
	{
		var data = ZenvonixData.EquipmentDictionary[id];
		
		// Loads the atlas from Resources "Atlas/<AtlasName>" only when the sprite's current atlas
		// has a different name.
		if(sprite.atlas.name != data.AtlasName)
		{
			sprite.atlas = Resources.Load<UIAtlas>("Atlas/" + data.AtlasName);
		}
		
		sprite.spriteName = data.Name + ".psd";

		// Releases assets that are no longer referenced, such as an atlas that was just replaced.
		Resources.UnloadUnusedAssets();
	}
	
	private void UpdateSprite(FusionData data)
	{
		// Fills one items slot per requirement, in order, so the requirements count must not
		// exceed items.Length. Any unused slots keep their previous sprites.
		for(int a = 0; a < data.requirements.Length; a++)
		{
			UpdateSpriteImage(items[a], data.requirements[a]);
		}
		
		UpdateSpriteImage(itemResult, data.ID);
	}

	IEnumerator BlinkText()
	{
		resultTweener.Reset();
		resultTweener.Tween();

		resultPositionTweener.Reset();
		resultPositionTweener.Tween();

		fusionResult.alpha = 1;
		float t = 0;
		// The alpha curve runs over the position tween's duration minus 0.55 s, so a 1.5 s tween
		// gives 0.95 s of curve. If the result is 0 or less, the loop is skipped and alpha stays
		// 1.
		float duration = resultPositionTweener.Duration - 0.55f;
		
		while(t < duration)
		{
			t += Time.deltaTime;
			
			if(t > duration)
			{
				t = duration;
			}
			
			fusionResult.alpha = resultAlphaCurve.Evaluate(t / duration);
			
			yield return null;
		}

		// Nothing waits on this coroutine; it ends once resultTweener stops.
		while(resultTweener.IsTweening)
		{
			yield return null;
		}
	}
}
