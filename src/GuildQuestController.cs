/*
 * Runs the guild's quest panel: it shows the campaign heroes, tracks which one is selected and
 * starts a quest with it. Hero buttons and the begin button reach it through their static events.
 * Selection changes go back out through HeroChanged so the hero buttons can recolour. Show and
 * Hide return fade coroutines for GuildController to run, or null while a fade is already in
 * progress.
 */
using UnityEngine;
using System.Collections;

public class GuildQuestController : MonoBehaviour
{
	public UIPanel panel;
	public UISprite[] heroImages;
	public UILabel[] heroNames;
	public UISprite[] sprites;
	public UISprite[] circles;
	public AnimationCurve fadeCurve;
	
	public static event System.Action<int> HeroChanged;
	public static event System.Action NotEnoughEPTriggered;

	private bool isAnimating = false;
	
	private int selectedHero = 0;
	
	public int SelectedHero
	{
		set
		{
			selectedHero = value;
			HighlightHero(selectedHero);
		}
	}
	
	private WorldController world;
	private QuestEventController quest;
	
	// Use this for initialization
	void Start ()
	{
		world = FindObjectOfType<WorldController>();
		quest = FindObjectOfType<QuestEventController>();
		// Needs heroImages and heroNames to have at least as many entries as sprites. Index i
		// shows campaign hero i.
		for (int i = 0; i < sprites.Length; i++) {
			string s = ZenvonixData.UnitDictionary[Data.GetCampaignHero(i)].Name;
			sprites [i].spriteName = s;
			heroImages[i].spriteName = s;
			heroNames[i].text = HolyEmpireHelper.Capitalize(s);
		}
		
		GuildQuestSelectHeroButton.ButtonPressed += HandleButtonPressed;
		GuildQuestBeginButton.ButtonPressed += HandleBeginButtonPressed;
	}
	
	void OnDestroy()
	{
		GuildQuestSelectHeroButton.ButtonPressed -= HandleButtonPressed;
		GuildQuestBeginButton.ButtonPressed -= HandleBeginButtonPressed;
	}

	private void HandleBeginButtonPressed()
	{
		if (LoadingController.IsLoading)
			return;
		
		Ruler currentRuler = world.GetCurrentRuler();
		// Spends one EP on the quest. Selection 0 sends Hero1ID and any other value sends Hero2ID.
		// With no EP, NotEnoughEPTriggered fires instead.
		if (currentRuler.EP >= 1) {
			
			int heroID = selectedHero == 0 ? currentRuler.Hero1ID : currentRuler.Hero2ID;
			
			currentRuler.ReduceEP(1);
			
			quest.GoQuest(heroID, currentRuler);
			
		} else {
			if (NotEnoughEPTriggered != null)
				NotEnoughEPTriggered();
		}
	}
	
	private void HandleButtonPressed(int index)
	{
		if (LoadingController.IsLoading)
			return;
		SelectedHero = index;
		AzureSoundManager2D.PlaySFX ("SFX_Assign");
	}
	
	private void HighlightHero(int index)
	{
		for (int i = 0; i < sprites.Length; i++) {
			// Compares against the field, which the SelectedHero setter has already updated, and
			// dims unselected heroes to 30% grey.
			bool isSelected = i == selectedHero;
			sprites[i].color = isSelected ?  Color.white : new Color(0.3f, 0.3f, 0.3f, 1);
			circles[i].spriteName = isSelected ? "unit select glow.psd" : "unit select.psd";
		}
		
		if (HeroChanged != null)
			HeroChanged(index);
	}
	
	public IEnumerator Show ()
	{
		if (!isAnimating)
			return StartShowing ();
		else return null;
	}
	
	public IEnumerator Hide()
	{
		if (!isAnimating)
			return StartHiding ();
		else return null;
	}

	private IEnumerator StartShowing ()
	{
		panel.gameObject.SetActive (true);
		isAnimating = true;
		panel.alpha = 0;
		
		yield return null;
		
		// Every opening resets the selection to the first hero, one frame after activation, and
		// this also fires HeroChanged.
		SelectedHero = 0;
		
		float t = 0;
		float dur = 0.3f;
		while (t < dur) {
			t += Time.deltaTime;
			if (t > dur)
				t = dur;
			float alpha = fadeCurve.Evaluate(t/dur);
			panel.alpha = alpha;
			yield return null;
		}
		
		isAnimating = false;
	}
	
	private IEnumerator StartHiding ()
	{
		isAnimating = true;
		
		float t = 0;
		float dur = 0.3f;
		while (t < dur) {
			t += Time.deltaTime;
			if (t > dur)
				t = dur;
			float alpha = fadeCurve.Evaluate(1 - t/dur);
			panel.alpha = alpha;
			yield return null;
		}
		
		isAnimating = false;
		panel.gameObject.SetActive (false);
	}
}
