/*
 * Drives the guild item shop: fades the item panel in and out, slides a description panel for the
 * chosen item, and handles buying for ruler 0. isTweening is shared by the panel fade and the
 * description slide, so while either runs, Show, Hide and description requests start no new
 * coroutine. ShowDesc and HideDesc still update shouldShowDesc, which a running TweenDescription
 * reads every frame. Setting LastItemID raises ItemSelected, which the item buttons use to
 * highlight the chosen slot.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("World/GuildItemMenuController")]
public class GuildItemMenuController : MonoBehaviour
{
	public event System.Action<int> ItemSelected;
	
	public Camera GUICamera;
	
	public Transform ItemLeftAnchor;
	public Transform ItemRightAnchor;
	
	public GuildItemButton[] Items;
	
	public AzureTweener descTweener;
	public UISprite ItemImage;
	public UILabel ItemName;
	public UILabel ItemDesc;
	public UILabel ItemPrice;
	public UIButton BuyButton;
	public GameObject QuestOnly;
	
	public UIPanel panel;
	public UIScrollView scroll;
	
	public ParticleSystem[] ones;
	private Transform onePos;
	
	private TopBarController topbar;
	
	public UISprite glow;
	private bool isGlowing = false;
	
	private bool shouldShowDesc = false;
	private bool isTweening = false;
	
	private Vector3 startPos;
	
	public bool IsAnimating {
		get {
			return isTweening;
		}
	}
	
	private static WorldController world;
	
	void Awake ()
	{
		if (!world)
			world = FindObjectOfType<WorldController> ();
	}
	
	// Use this for initialization
	void Start ()
	{
		if (!topbar)
			topbar = FindObjectOfType<TopBarController> ();
		
		UpdateItemAmount ();
	}
	
	/// <summary>
	/// Loops a 2 s fade-in and a 2 s fade-out, then turns the glow by a random angle. isGlowing is
	/// checked only between cycles, so after Hide clears it the current cycle runs to its end.
	/// </summary>
	private IEnumerator StartGlowing()
	{
		isGlowing = true;
		float t = 0;
		float dur = 2;
		while (isGlowing)
		{
			while (t < dur)
			{
				t += Time.deltaTime;
				if (t > dur)
					t = dur;
				glow.alpha = t/dur;
				yield return null;
			}
			while (t > 0)
			{
				t -= Time.deltaTime;
				if (t < 0)
					t = 0;
				glow.alpha = t/dur;
				yield return null;
			}
			glow.transform.Rotate(0,0,UnityEngine.Random.Range(0f,360f));
		}
	}
	
	public void Show ()
	{
		if (!isTweening)
			StartCoroutine (StartShowing ());
	}
	
	private IEnumerator StartShowing()
	{
		isTweening = true;
		StartCoroutine(StartGlowing());
		scroll.ResetPosition ();
		
		panel.alpha = 0;
		
		float t = 0;
		float dur = 0.2f;
		while (t < dur) {
			t += Time.deltaTime;
			if (t > dur)
				t = dur;
			panel.alpha = t/dur;
			yield return null;
		}
		
		// isTweening is cleared before ShowDesc so that its description tween can start. Item 1 is
		// described on every opening.
		isTweening = false;
		ShowDesc (1);
	}
	
	
	public void Hide()
	{
		if (!isTweening)
			StartCoroutine (StartHiding ());
	}
	
	private IEnumerator StartHiding()
	{
		isTweening = true;
		
		float t = 0;
		float dur = 0.2f;
		while (t < dur) {
			t += Time.deltaTime;
			if (t > dur)
				t = dur;
			panel.alpha = 1 - t/dur;
			yield return null;
		}
		
		HideDesc ();
		
		descTweener.Reset ();
		isGlowing = false;
		isTweening = false;
	}

	public void SetOnePos(Transform pos)
	{
		onePos = pos;
	}
	
	private int lastItemID = 0;
	public void ShowDesc(int itemID)
	{
		shouldShowDesc = true;
		if (!isTweening)
			StartCoroutine (TweenDescription ());
		
		bool isQuestOnly = false;
		
		// An unknown ID leaves the previous texts in place, and because isQuestOnly stays false
		// the buy button is shown.
		if (ZenvonixData.ItemDictionary.ContainsKey (itemID)) {
			LastItemID = itemID;
			ItemData data = ZenvonixData.ItemDictionary [itemID];
			ItemImage.spriteName = data.Name;
			ItemName.text = HolyEmpireHelper.Capitalize (data.Name);
			ItemDesc.text = data.Description.Replace ("\\n", "\n");
			ItemPrice.text = data.Price.ToString ();
			
			// A price of zero or less marks a quest-only item: the QuestOnly object shows and the
			// buy button hides.
			isQuestOnly = data.Price <= 0;
		}
		
		QuestOnly.SetActive (isQuestOnly);
		BuyButton.gameObject.SetActive (!isQuestOnly);
	}
	
	public void HideDesc()
	{
		LastItemID = 0;
		shouldShowDesc = false;
		if (!isTweening)
			StartCoroutine (TweenDescription ());
	}
	
	private IEnumerator TweenDescription ()
	{
		isTweening = true;
		if (shouldShowDesc) {
			// The tween and its sound start only when the description is not already fully open,
			// or, in the hide case, fully closed.
			if (descTweener.CurrentT != descTweener.Duration) {
				AzureSoundManager2D.PlaySFX ("SFX_InventoryOpen");
				descTweener.Tween ();
			}
		} else {
			if (descTweener.CurrentT != 0) {
				AzureSoundManager2D.PlaySFX ("SFX_InventoryClose");
				descTweener.TweenBack ();
			}
		}		
		
		// If ShowDesc or HideDesc flips shouldShowDesc while the tween runs, the tweener is turned
		// around. A turn toward hiding also stops every particle effect.
		bool lastShow = shouldShowDesc;
		while (descTweener.IsTweening) {
			if (lastShow != shouldShowDesc) {
				if (shouldShowDesc) {
					descTweener.Tween ();
				} else {
					descTweener.TweenBack ();
					
					HideOnes();
				}
			}
			yield return null;
		}
		
		isTweening = false;
	}
	
	public void BuyItem ()
	{
		bool canBuy = world.GetRuler (0).CanBuyItem (lastItemID);
		if (canBuy) {
			
			world.BuyItem (lastItemID);
			AzureSoundManager2D.PlaySFX ("SFX_Purchase");
			// Describing the item again sets LastItemID, so ItemSelected fires and the selected
			// slot registers onePos before the effect plays there.
			ShowDesc (lastItemID);
			ShowOnes(onePos);
			UpdateItemAmount ();
		} else {
			topbar.BlinkGold ();
			AzureSoundManager2D.PlaySFX ("SFX_NextFail");
		}
	}
	
	private void UpdateItemAmount ()
	{
		Ruler ruler = world.GetRuler (0);
		for (int i = 0; i < Items.Length; i++) {
			Items [i].UpdateAmount (ruler.GetItemCount (Items [i].ItemID));
		}
	}
	
	
	private void ShowOnes(Transform par)
	{
		int index = -1;
		// Keeps the last idle system in the array, so the highest-index one that is not playing is
		// moved under par. If all are playing, nothing plays.
		for (int i = 0; i < ones.Length; i++) {
			if (!ones[i].isPlaying)
				index = i;
		}
		if (index > -1) {
			ones[index].transform.parent = par;
			ones[index].transform.localPosition = Vector3.zero;
			ones[index].Play();
		}
	}
	
	private void HideOnes()
	{
		for (int i = 0; i < ones.Length; i++) {
			ones[i].Stop();
		}
	}
	
	int LastItemID {
		set {
			lastItemID = value;
			if (ItemSelected != null)
				ItemSelected(lastItemID);
		}
	}
	
	
}
