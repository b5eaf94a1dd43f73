/*
 * Keeps a pool of tk2dSprite icons (ten made in Start, more made when the pool is empty) to mark
 * fortresses and play assassination results. ShowIcon takes the first pooled icon and records it
 * in shownIcons under its fortress. StartHidingIcon removes that entry at once, fades the icon out
 * over 0.25 seconds, then returns it to the pool. A fortress can hold only one shown icon, because
 * Dictionary.Add throws on a duplicate key.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AssassinateAnimationController : MonoBehaviour {
	public const string asinIcon = "WIconAssassinate";
	public const string asinFIcon = "WIconAssassinateF";
	public const string asinSIcon = "WIconAssassinateS";
	
	public GameObject iconPrefab;
	public ParticleSystem particle;
	public Transform root;
	
	/// <summary>
	/// icons holds the inactive pool; shownIcons maps each marked fortress to its active icon.
	/// </summary>
	private List<tk2dSprite> icons;
	private Dictionary<Fortress, tk2dSprite> shownIcons;
	
	private void Start() {
		icons = new List<tk2dSprite>();
		shownIcons = new Dictionary<Fortress, tk2dSprite>();
		for (int a = 0; a < 10; a++) {
			GenerateIcon();
		}
	}
	
	private void GenerateIcon() {
		GameObject go = Instantiate(iconPrefab) as GameObject;
		go.transform.parent = root;
		icons.Add(go.GetComponent<tk2dSprite>());
		go.SetActive(false);
	}
	
	public void ShowIcon(Fortress fort) {
		if (icons.Count == 0) {
			GenerateIcon();
		}
		
		tk2dSprite newIcon = icons[0];
		newIcon.color = Color.white;
		
		newIcon.SetSprite(asinIcon);
		newIcon.gameObject.SetActive(true);
		newIcon.transform.position = fort.transform.position;
		shownIcons.Add(fort, newIcon);
		icons.RemoveAt(0);
	}
	
	public void HideAll() {
		// Iterates over a copy because StartHidingIcon removes from shownIcons before its first
		// yield, which would break enumeration of the live dictionary.
		foreach (KeyValuePair<Fortress, tk2dSprite> pair in new List<KeyValuePair<Fortress, tk2dSprite>>(shownIcons)) {
			HideIcon(pair.Key);
		}
		shownIcons.Clear();
	}
	
	public void HideAllExcept(Fortress f) {
		// A default KeyValuePair has a null Key, so temp.Key stays null when f had no icon.
		KeyValuePair<Fortress, tk2dSprite> temp = new KeyValuePair<Fortress, tk2dSprite>();
		foreach (KeyValuePair<Fortress, tk2dSprite> pair in new List<KeyValuePair<Fortress, tk2dSprite>>(shownIcons)) {
			if (pair.Key == f) {
				temp = pair;
			}
			else {
				HideIcon(pair.Key);
			}
		}
		shownIcons.Clear();
		if (temp.Key != null) {
			shownIcons.Add(temp.Key, temp.Value);
		}
	}
	
	public void HideIcon(Fortress fort) {
		StartCoroutine(StartHidingIcon(fort));
	}
	
	private IEnumerator StartHidingIcon(Fortress fort) {
		float t = 0;
		float dur = 0.25f;
		// Throws KeyNotFoundException if the fortress has no shown icon.
		tk2dSprite ic = shownIcons[fort];
		shownIcons.Remove(fort);
		while (t < dur) {
			t += Time.deltaTime;
			if (t > dur) t = dur;
			Color col = ic.color;
			col.a = 1- t/dur;
			ic.color = col;
			yield return null;
		}
		
		ic.gameObject.SetActive(false);
		icons.Add(ic);
	}
	
	/// <summary>
	/// Returns the Coroutine so a caller can yield on the whole effect.
	/// </summary>
	public Coroutine PlayAnimation(Fortress fort, bool success) {
		return StartCoroutine(Animate(fort, success));
	}
	
	private IEnumerator Animate(Fortress fort, bool success) {
		if (!shownIcons.ContainsKey(fort)) {
			ShowIcon(fort);
		}
		
		tk2dSprite icon = shownIcons[fort];
		
		//Start hiding
		float t = 0;
		float dur = 0.5f;
		AzureGrowShrink grow = icon.GetComponent<AzureGrowShrink>();
		grow.Stop();
		Transform iconTransform = icon.transform;
		// The icon shrinks from its current scale to zero. It grows back from (0,0,1) to
		// Vector3.one, not to the captured scale.
		Vector3 currScale = iconTransform.localScale;
		while (t < dur) {
			t += Time.deltaTime;
			if (t > dur) t = dur;
			float tDur = 1-t/dur;
			Color col = icon.color;
			col.a = tDur;
			icon.color = col;
			iconTransform.localScale = Vector3.Lerp(Vector3.zero, currScale, tDur);
			yield return null;
		}
		
		icon.SetSprite(success? asinSIcon: asinFIcon);
		particle.transform.position = icon.transform.position + new Vector3(0, 0, -10);
		particle.gameObject.SetActive(true);
		particle.Play();
		fort.BlinkWhite(dur);
		AzureSoundManager2D.PlaySFX("SFX_DMG_Sword2");
		
		while (particle.isPlaying) {
			yield return null;
		}
		
		AzureSoundManager2D.PlaySFX(success? "SFX_AssassinateSuccess": "SFX_AssassinateFailed");
		
		//Start showing
		dur = 0.5f;
		t = 0;
		while (t < dur) {
			t += Time.deltaTime;
			if (t > dur) t = dur;
			float tDur = t/dur;
			Color col = icon.color;
			col.a = tDur;
			icon.color = col;
			iconTransform.localScale = Vector3.Lerp(new Vector3(0f, 0f, 1f), Vector3.one, tDur);
			yield return null;
		}
		
		yield return new WaitForSeconds(0.3f);
		// Yielding on the fade means the particle is disabled only after the icon has gone.
		yield return StartCoroutine(StartHidingIcon(fort));
		particle.gameObject.SetActive(false);
	}
}
