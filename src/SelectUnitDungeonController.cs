/*
 * Drives the dungeon team-selection screen: units picked from a scrolling list fill the slots of a
 * fixed row of preview sprites, and the battle is set up from that row. List items report clicks
 * through a static event, and slots are then filled, replaced, removed or swapped. Show and Hide
 * fade the panel from a shared progress value; once it is fully shown, a polling coroutine handles
 * tap-to-remove and drag-to-swap on the preview sprites. A reward overlay shows per-wave dungeon
 * rewards against the best wave reached and claims the next one through an open-box animation.
 * After a claim, the Reseted event makes every list item recheck its unlock state.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SelectUnitDungeonController : MonoBehaviour
{
	public UIPanel panel;
	public UIGrid grid;
	public UIScrollView scroll;

	public tk2dSpriteAnimator[] sprites;
	public UISprite[] circles;
	public Tk2dNGUIDrawOrder[] helpers;

	public GameObject disabler;

	/// <summary>
	/// Parallel to sprites, circles and helpers: slot i holds the item shown by sprites[i], or null
	/// when empty.
	/// </summary>
	SelectUnitDungeonItem[] selectedUnits;

	public Camera guiCamera;
	bool inputEnabled;
	/// <summary>
	/// Bit mask for the Character layer, built in Start and used by every raycast on the preview
	/// sprites.
	/// </summary>
	int layer;

	bool isAnimating = false;
	bool isShowing = false;
	/// <summary>
	/// Fade progress from 0 to 0.3 seconds, kept across calls so a Hide that follows an unfinished
	/// Show fades back from wherever the panel stopped.
	/// </summary>
	float t = 0.0f;

	public static event System.Action<SelectUnitDungeonItem, bool> SelectedChanged;
	public static event System.Action Reseted;

	public DungeonInfoPopup info;

	[Header("Rewards")]
	public UIPanel rewardPanel;
	public UIWidget rewardPaper;
	public GameObject rewardBack;
	public UILabel[] rewardRequirements;
	public UILabel[] rewardLabels;
	public Color textColorCurrent;
	public Color textColorDisabled;
	public Color textColorClaimed;
	public UISprite[] rewardFrames;
	public Color frameColorCurrent;
	public Color frameColorDisabled;
	public Color frameColorClaimed;
	public UILabel currentBest;
	public UILabel bestRequirement;
	public UISprite chestReward;
	public UISprite unitReward;
	public GameObject claimButton;
	public GameObject claimBlocker;
	bool isClaiming = false;
	public GameObject requirementFrame;
	public GameObject requirementWaveFrame;
	public GameObject claimed;
	/// <summary>
	/// Index of the next unclaimed reward; it equals rewards.Length once all are claimed.
	/// </summary>
	int highlightIndex = 0;
	OpenBoxController openBoxController;
	[Header("Reward Data")]
	public PlayerReward[] rewards;

	// Use this for initialization
	void Start ()
	{
		int layerEnemyChar = LayerMask.NameToLayer("Character");
		// Shifts the layer index into a one-bit mask, as Physics.Raycast expects a mask rather
		// than an index.
		layer = 1 << layerEnemyChar;
		for(int i = 0; i < sprites.Length; i++)
		{
			sprites[i].gameObject.layer = layerEnemyChar;
		}
		// The slot count follows the number of preview sprites, so circles and helpers must have
		// at least as many entries.
		selectedUnits = new SelectUnitDungeonItem[sprites.Length];
		EmptySelectedUnits();

		SelectUnitDungeonItem.ButtonPressed += HandleButtonPressed;
		SelectUnitDungeonButton.Pressed += HandlePressed;

		openBoxController = GameObject.FindObjectOfType<OpenBoxController>();
	}

	void OnDestroy()
	{
		SelectUnitDungeonItem.ButtonPressed -= HandleButtonPressed;
		SelectUnitDungeonButton.Pressed -= HandlePressed;
	}

	void HandlePressed (SelectUnitDungeonButton.ACTION action)
	{
		// Every panel button is ignored while a fade is running, so a begin or claim press cannot
		// overlap a show or hide.
		if(isAnimating) return;
		switch (action)
		{
		case SelectUnitDungeonButton.ACTION.BEGIN:
			BeginBattle();
			break;
		case SelectUnitDungeonButton.ACTION.HELP:
			info.Trigger();
			break;
		case SelectUnitDungeonButton.ACTION.REWARD_SHOW:
			ShowRewards();
			break;
		case SelectUnitDungeonButton.ACTION.REWARD_HIDE:
			HideRewards();
			break;
		case SelectUnitDungeonButton.ACTION.REWARD_CLAIM:
			Claim ();
			break;
		}
	}

	void EmptySelectedUnits()
	{
		if(selectedUnits == null) return;
		for(int i = 0; i < selectedUnits.Length; i++)
		{
			if(selectedUnits[i] != null) selectedUnits[i].Select(false);
			selectedUnits[i] = null;
		}
	}

	/*
	 * Find the first empty slot if there's no empty slot, return the last slot
	 * */
	int FindEmptyIndex()
	{
		for(int i = 0; i < selectedUnits.Length; i++)
		{
			if(selectedUnits[i] == null)
			{
				return i;
			}
		}
		// A full row therefore makes a new pick replace the last slot; with 6 slots all filled,
		// the next item goes into slot 5.
		return selectedUnits.Length -1;
	}

	/*
	 * Remove the same item in the selectedUnits, only one instance of the item can exist inside the array hence this function will only remove the first occurance of the item
	 * */
	bool RemoveSameItem(SelectUnitDungeonItem item)
	{
		for(int i = 0; i < selectedUnits.Length; i++)
		{
			if(selectedUnits[i] == item)
			{
				item.Select(false);
				selectedUnits[i] = null;
				AzureSoundManager2D.PlaySFX("SFX_Unassign");
				return true;
			}
		}
		return false;
	}

	int GetIndex(GameObject obj)
	{
		for(int i = 0; i < sprites.Length; i++)
		{
			if(sprites[i].gameObject == obj) return i;
		}
		return -1;
	}

	void RemoveSelected(int index)
	{
		if(selectedUnits[index] != null) selectedUnits[index].Select(false);
		selectedUnits[index] = null;
		UpdateSelected();
		AzureSoundManager2D.PlaySFX("SFX_Unassign");
	}

/*
 * This function will not only swap sprites, but also update drag drop
 * */
	void SwapSelectedIndex(int index1, int index2)
	{
		SelectUnitDungeonItem temp = selectedUnits[index1]; 
		selectedUnits[index1] = selectedUnits[index2]; 
		selectedUnits[index2] = temp;
		UpdateSelected();
		AzureSoundManager2D.PlaySFX("SFX_Assign");
	}

	void HandleButtonPressed(SelectUnitDungeonItem selected)
	{
		// A second click on an item already in the row removes it; only an item not yet in the row
		// is placed.
		if(!RemoveSameItem(selected))
		{
			int idx = FindEmptyIndex();
			// Only when the row was full does the found slot still hold an item, and that item is
			// deselected before being overwritten.
			if(selectedUnits[idx] != null)
			{
				selectedUnits[idx].Select(false);
			}
			selectedUnits[idx] = selected;
			selected.Select(true);
			AzureSoundManager2D.PlaySFX("SFX_Assign");
		}
		UpdateSelected();
	}

	void UpdateSelected()
	{
		bool anim = true;
		for(int i = 0; i < selectedUnits.Length; i++)
		{
			bool isEmpty = (selectedUnits[i] == null);
			// Empty slots are hidden by scaling to zero; filled ones keep their scale until
			// AnimateSprite sets it to one.
			sprites[i].Sprite.scale = isEmpty ? Vector3.zero : sprites[i].Sprite.scale;
			circles[i].spriteName = isEmpty ? "unit select.psd" : "unit select glow.psd";
			if(!isEmpty)
			{
				// The slot's unit ID selects the animation set to load, and AnimateSprite(i) is
				// handed to the loader to run its setup step.
				string name = ZenvonixData.UnitDictionary[selectedUnits[i].unitID].Name;
				ZenvonixData.LoadAnimation(name, sprites[i], AnimateSprite(i));
			}
			else
			{
				anim = false;
			}
		}
		// The disabler stays active while any slot is empty, so it is only switched off when every
		// slot holds a unit.
		disabler.SetActive(!anim);
	}

	IEnumerator AnimateSprite(int index)
	{
		helpers[index].UpdateDrawOrder(false);
		sprites[index].Play("idle");
		// The slot is checked again here, since by the time this runs the slot may have been
		// cleared.
		sprites[index].Sprite.scale = selectedUnits[index] == null ? Vector3.zero : Vector3.one;

		yield return null;
	}

	void RefreshUnitList()
	{
		if(Reseted != null) Reseted();

		grid.Reposition();
		scroll.ResetPosition();
		panel.Refresh();
	}

	/// <summary>
	/// Clears every slot, refreshes the row and list, and raises Reseted so items recheck their
	/// unlock state; Interpolate calls it each time the panel is shown.
	/// </summary>
	void Reset()
	{
		disabler.SetActive(true);
		EmptySelectedUnits();
		UpdateSelected();
		grid.Reposition();
		scroll.ResetPosition();
		if(Reseted != null) Reseted();
	}
	
	IEnumerator EnableInput()
	{
		// Runs once per frame for as long as the panel is shown; Hide and the reward overlay pause
		// it by clearing inputEnabled rather than stopping it.
		inputEnabled = true;

		Vector3 lastPos = Input.mousePosition;
		bool isDragging = false;
		int hitIndex = -1;
		GameObject hitObj =null;
		Vector3 objPos = Vector3.zero;
		while(isShowing)
		{
			if(!inputEnabled)
			{
				yield return null;
				continue;
			}
			else if(Input.GetMouseButtonDown(0))
			{
				RaycastHit hitInfo;
				// A press only counts when it lands on a preview sprite; a press on an empty slot
				// leaves nothing to drag or remove.
				if(Physics.Raycast(guiCamera.ScreenPointToRay(Input.mousePosition), out hitInfo, 1000, layer))
				{

					lastPos = Input.mousePosition;

					GameObject obj = hitInfo.collider.gameObject;
					hitIndex = GetIndex(obj);
					if(selectedUnits[hitIndex] != null)
					{
						hitObj = obj;
						objPos = obj.transform.position;
						// The picked sprite's collider is switched off so the drop raycast hits
						// the sprite underneath instead of the one being dragged.
						hitObj.collider.enabled = false;
					}
					else
					{
						hitObj = null;
					}
				}
				else
				{
					hitObj = null;
				}
			}
			else if(Input.GetMouseButton(0))
			{
				if(hitObj != null)
				{
					if(!isDragging)
					{
						float delta = (Input.mousePosition - lastPos).sqrMagnitude;
						// The squared distance must reach 100, a move of 10 pixels, before a hold
						// turns into a drag; a smaller move counts as a tap.
						if(delta >= 100)
						{
							isDragging = true;
						}
					}

					if(isDragging)
					{
						Vector3 mousePos = Input.mousePosition;
						// The z value sets how far in front of the GUI camera the dragged sprite
						// is placed.
						mousePos.z = -51;
						hitObj.transform.position = guiCamera.ScreenToWorldPoint(mousePos);
					}


				}
			}
			else if(Input.GetMouseButtonUp(0))
			{
				if(hitObj != null)
				{
					if(isDragging)
					{
						// The sprite goes back to its own position before the swap, because
						// UpdateSelected then loads the swapped units into the fixed slots.
						hitObj.transform.position = objPos;

						RaycastHit hitInfo;
						if(Physics.Raycast(guiCamera.ScreenPointToRay(Input.mousePosition), out hitInfo, 1000, layer))
						{
							SwapSelectedIndex(hitIndex, GetIndex(hitInfo.collider.gameObject));
						}

					}
					else
					{
						// A release without dragging is a tap, which empties that slot.
						RemoveSelected(hitIndex);
					}


					isDragging = false;
					hitObj.collider.enabled = true;
				}
			}


			yield return null;
		}

		// If the panel was hidden mid-drag, the dragged sprite's collider and position are
		// restored here.
		if(isDragging)
		{
			hitObj.collider.enabled = true;
			hitObj.transform.position = objPos;
		}

		inputEnabled = false;
	}

	public void Show()
	{
		isShowing = true;
		// A running fade reads isShowing on every frame, so no new coroutine is started; flipping
		// the flag makes that fade turn around.
		if(!isAnimating) StartCoroutine(Interpolate());
	}
	
	public void Hide()
	{
		isShowing = false;
		inputEnabled = isShowing;
		if(!isAnimating) StartCoroutine(Interpolate());
	}

	public void ShowRewards()
	{
		if(!isAnimating) StartCoroutine(InterpolateReward(true));
	}

	public void HideRewards() {
		if(!isAnimating) StartCoroutine(InterpolateReward(false));
	}


	IEnumerator InterpolateReward(bool show)
	{
		isAnimating = true;
		inputEnabled = false;
		float dur = 0.3f;
		float t = 0.0f;
		
		// The best wave is refreshed on both show and hide, while the reward rows are rebuilt only
		// when showing.
		currentBest.text = "WAVE " + Data.LoadDungeonBest();
		
		if(show)
		{
			UpdateRewardList();
		}
		
		rewardPanel.gameObject.SetActive(true);
		while(t < dur)
		{
			t += Time.deltaTime;
			if(t > dur) t = dur;
			
			// Alpha runs from 0 to 1 over 0.3 seconds when showing and from 1 to 0 when hiding;
			// this fade uses its own local t, not the panel's.
			rewardPanel.alpha = show ? t/dur : 1.0f - t/dur;
			yield return null;
		}
		
		rewardPanel.gameObject.SetActive(show);
		
		isAnimating = false;
		
		// Slot input returns only after the overlay is hidden; the dungeon panel stays without
		// input while rewards are open.
		if(!show) inputEnabled = true;
	}

	IEnumerator Interpolate()
	{
		isAnimating = true;
		float dur = 0.3f;

		panel.gameObject.SetActive(true);
		if(isShowing)
		{
			// On show the panel starts at the current fade value, and one frame passes before
			// Reset rebuilds the slots and list.
			panel.alpha = t/dur;
			SetSpriteAlpha(panel.alpha);
			yield return null;
			Reset();
			grid.Reposition();
			panel.Refresh();
		}

		while(isShowing ? t < dur : t > 0.0f)
		{
			t += isShowing ? Time.deltaTime : -Time.deltaTime;
			// Clamps t to 0.3 when showing or to 0 when hiding, so the last frame lands exactly on
			// full or zero alpha.
			if(isShowing ? t > dur : t < 0.0f) t = isShowing ? dur : 0.0f;

			panel.alpha = t/dur;
			SetSpriteAlpha(panel.alpha);

			yield return null;
		}


		panel.gameObject.SetActive(isShowing);
		inputEnabled = isShowing;
		// A new input loop starts after each completed show; the previous loop ended when
		// isShowing went false.
		if(inputEnabled) StartCoroutine(EnableInput());

		isAnimating = false;
	}

	void SetSpriteAlpha(float alpha)
	{
		for(int i = 0; i < sprites.Length; i++)
		{
			Color c = sprites[i].Sprite.color;
			c.a = alpha;
			sprites[i].Sprite.color = c;
		}
	}

	void BeginBattle()
	{
		// Each slot becomes an ally built from its unit ID and the values 5, 5, 5; the enemy list
		// is six nulls.
		List<Character> char_0 = new List<Character>(6);
		for(int i = 0; i < selectedUnits.Length; i++)
		{
			char_0.Add(new Character(selectedUnits[i].unitID, 5,5,5));
		}
		
		List<Character> char_1 = new List<Character>(6);
		for(int i = 0; i < 6; i++) char_1.Add(null);
		
		Communicator.Allies = char_0;
		Communicator.Enemies = char_1;
		
		Communicator.AICanUseItem = false;
		Communicator.AICanOrganize = false;
		
		Communicator.FortressIndex = 0;
		Communicator.FortressIndexAttacker = 0;
		Communicator.FortressLevel = 0;
		Communicator.FortressType = FORTRESS_TYPE.GOLD;
		Communicator.Isolated = false;
		Communicator.IsAttacking = true;
		Communicator.CurrentRegion = 99;
		Communicator.CurrentWeather = 0;
		// These static Communicator fields carry the battle setup into the BattleSimulator scene
		// loaded below.
		Communicator.Mode = Communicator.GameMode.Dungeon;
		
		Communicator.SetEnemyHeroPair(new HeroPair(),	new HeroPair());
		
		Dictionary<int, int> items = new Dictionary<int, int>();
		items.Add((int)ZenvonixConstants.EQUIPMENT.SWORD, 5);
		items.Add((int)ZenvonixConstants.EQUIPMENT.BOW, 5);
		items.Add((int)ZenvonixConstants.EQUIPMENT.SPEAR, 1);
		items.Add((int)ZenvonixConstants.EQUIPMENT.LEATHER, 5);
		items.Add((int)ZenvonixConstants.EQUIPMENT.CHAINMAIL, 5);
		items.Add((int)ZenvonixConstants.EQUIPMENT.PLATE, 1);
		items.Add((int)ZenvonixConstants.EQUIPMENT.WHITE, 5);
		items.Add((int)ZenvonixConstants.EQUIPMENT.RED, 5);
		items.Add((int)ZenvonixConstants.EQUIPMENT.MIXED, 5);
		items.Add((int)ZenvonixConstants.EQUIPMENT.GABEDA, 1);
		items.Add((int)ZenvonixConstants.EQUIPMENT.AXE, 1);
		
		Communicator.Items = items;
		
		LoadingController.LoadLevel("BattleSimulator");
	}

	void Claim()
	{
		// isClaiming stays set until ClaimedCallback runs, so presses during the box animation
		// start nothing.
		if(!isClaiming)
		{
			StartCoroutine(PlayClaimAnimation());
		}
	}

	IEnumerator PlayClaimAnimation()
	{
		isClaiming = true;
		rewardPaper.gameObject.SetActive(false);
		rewardBack.SetActive(false);

		string boxSprite = string.Empty;
		int rewardID = 1;

		switch(rewards[highlightIndex].RewardType)
		{
		case PlayerReward.Type.Equipment:
			int itemValue = rewards[highlightIndex].RewardValue;
			boxSprite = ZenvonixConstants.CHEST_SPRITE_NAMES[(ZenvonixConstants.CHEST)itemValue];
			// An equipment reward whose value is 6 opens a mystery box; any other value opens the
			// equipment box of that index.
			if(itemValue == 6)
			{
				rewardID = PlayerController.Instance.OpenMysteryBox();
			}
			else
			{
				rewardID = PlayerController.Instance.OpenEquipmentBox(itemValue);
			}
			break;
		case PlayerReward.Type.Hero:
			boxSprite = ZenvonixConstants.CHEST_SPRITE_NAMES[ZenvonixConstants.CHEST.CHARACTER];
			rewardID = rewards[highlightIndex].RewardValue;
			Data.UnlockHero(rewardID);
			break;
		}

		// The claim is saved before the box animation starts, so the saved reward index is already
		// advanced when ClaimedCallback rebuilds the list.
		Data.SaveRewardDungeon();

		// The reward paper stays hidden until the open-box animation calls ClaimedCallback.
		openBoxController.Animate(boxSprite, rewardID, ClaimedCallback);

		yield break;
	}


	void ClaimedCallback()
	{
		UpdateRewardList();
		rewardPaper.gameObject.SetActive(true);
		rewardBack.SetActive(true);
		// RefreshUnitList raises Reseted, so a hero unlocked by this claim appears in the unit
		// list.
		RefreshUnitList();
		isClaiming = false;
	}

	void UpdateRewardList()
	{
		highlightIndex = Data.GetRewardDungeonIndex();
		UpdateRewardList(highlightIndex);
	}

	/// <summary>
	/// Rows below idx show as claimed, row idx as current and later rows as disabled; with idx 2,
	/// rows 0 and 1 read Claimed and row 2 is highlighted.
	/// </summary>
	void UpdateRewardList(int idx)
	{
		for(int i = 0; i < rewards.Length; i++)
		{
			rewardRequirements[i].text = "WAVE " + rewards[i].Requirement;

			Color textColor = Color.white;
			Color frameColor = Color.white;
			if(idx > i) 
			{
				rewardLabels[i].text = "Claimed";
				textColor = textColorClaimed;
				frameColor = frameColorClaimed;
			}
			else
			{
				rewardLabels[i].text = rewards[i].RewardName;
				textColor = idx == i ? textColorCurrent : textColorDisabled;
				frameColor = idx == i ? frameColorCurrent : frameColorDisabled;
			}

			rewardFrames[i].color = frameColor;
			rewardLabels[i].color = textColor;
			rewardRequirements[i].color = textColor;
		}

		bool left = idx < rewards.Length;
		// The claim button is covered while the current reward needs a higher wave than the saved
		// best.
		claimBlocker.SetActive(left ? rewards[idx].Requirement > Data.LoadDungeonBest() : false);
		claimButton.SetActive(left);
		requirementWaveFrame.SetActive(left);
		requirementFrame.SetActive(left);
		claimed.SetActive(!left);

		// Once all rewards are claimed, idx is clamped to the last entry so the summary still has
		// a reward to show.
		if(idx >= rewards.Length) idx = rewards.Length - 1;
		bestRequirement.text = "WAVE " + rewards[idx].Requirement;
		switch(rewards[idx].RewardType)
		{
		case PlayerReward.Type.Equipment:
			chestReward.gameObject.SetActive(true);
			chestReward.spriteName = ZenvonixConstants.CHEST_SPRITE_NAMES[(ZenvonixConstants.CHEST)rewards[idx].RewardValue];
			unitReward.gameObject.SetActive(false);
			break;
		case PlayerReward.Type.Hero:
			chestReward.gameObject.SetActive(false);
			unitReward.gameObject.SetActive(true);
			break;
		}
	}
}
