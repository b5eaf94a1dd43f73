/*
 * Runs the campaign world map of a turn-based strategy scene. Awake caches layer masks and scene
 * controllers and instantiates the stage prefab; SetupWorld, once called with a StageData, fills
 * the fortress and ruler lists and sets isLoaded, which Start polls before it either builds a
 * fresh campaign or restores a saved one through Parse and LoadWorld. Turns rotate through the
 * rulers list with playerTurn as the index: index 0 is the human player and every other ruler
 * plays through Act, while player input in Update depends on the STATE value that the invade,
 * scout, riot and assassinate buttons switch. Almost every change to rulers or forts is followed
 * by SaveWorld, whose campaign string comes from ToString and is read back by Parse, and every
 * camera move goes through CenterCamera, which clamps the target to the map and tweens toward it.
 */
using UnityEngine;
using System;
using System.Linq;

using System.Collections;
using System.Collections.Generic;

using CodeStage.AntiCheat.ObscuredTypes;

[AddComponentMenu("World/WorldController")]
public class WorldController : MonoBehaviour {
	/// <summary>
	/// Public, but LoadMapTexture overwrites it with Data.GetLastStage() while the world is being
	/// set up.
	/// </summary>
	public int stage = 1;
	
	/// <summary>
	/// Serves both as the length of the MoveCamera tween and as the pause after a march starts, so
	/// the camera begins panning to the target while the march is still under way.
	/// </summary>
	private const float CAMERA_MOVE_DURATION = 0.3f;
	
	/// <summary>
	/// MapParts holds the four map quarters that StartLoadingTexture fills with sprites; topLeft
	/// and bottomRight are the corner markers whose positions AdjustCamera turns into half-extents
	/// of the map.
	/// </summary>
	private GameObject[] MapParts;
	private Transform topLeft;
	private Transform bottomRight;
	
	public Camera mainCamera;
	/// <summary>
	/// Indexed by part - 1. Sprite pivots are normalized, so part 1's pivot is its bottom-right
	/// corner, part 2 bottom-left, part 3 top-right and part 4 top-left; when the four part
	/// transforms sit at the same point, the four images grow outward from that shared corner.
	/// </summary>
	private Vector2[] pivotTable = new Vector2[] {
		new Vector2(1f,0f), new Vector2(0f,0f), new Vector2(1,1), new Vector2(0,1)
	};
	private float minOrthoSize;
	
	public Camera HUDCamera;
	private Vector3 boundary;
	private float aspectRatio;
	/// <summary>
	/// Drag scale: a finger movement equal to the full screen height pans the camera by this many
	/// world units, for x and y alike.
	/// </summary>
	private float normalLength = 320f;
	private Vector3 screenVector;
	/// <summary>
	/// Distance that totalTouchDistance must exceed before a press stops counting as a tap on a
	/// fortress; Awake sets it to Screen.width / 1136 * 20, so 20 at 1136 pixels wide and 40 at
	/// 2272.
	/// </summary>
	private float touchToleranceDistance;
	/// <summary>
	/// Half the width (x) and half the height (y) of the map, recomputed on every AdjustCamera
	/// call.
	/// </summary>
	private Vector3 deltas;
	
	/// <summary>
	/// The masks are 1 &lt;&lt; layer index, used as raycast filters; fortressLayer and
	/// overlayLayer also keep the bare index so a hit object's GameObject.layer can be compared
	/// with it.
	/// </summary>
	private int guiLayerMask;
	private int fortressLayerMask;
	private int fortressLayer;
	private int overlayLayerMask;
	private int overlayLayer;
	private int positionLayerMask;
	private int characterLayerMask;
	
	private Fortress selectedFortress;
	/// <summary>
	/// The setter runs in a fixed order: unhighlight the old fort, store the new one, highlight it,
	/// raise FortressChanged, and, on the player's turn while shouldShowSides is set, show the side
	/// panel only when nothing is selected. Assigning the same fort again still unhighlights,
	/// rehighlights and raises the event, and assigning null clears the highlight and brings the
	/// side panel back.
	/// </summary>
	public Fortress SelectedFortress {
		get { return selectedFortress; }
		set {
			if (selectedFortress != null) {
				selectedFortress.Highlight(false);
			}
			selectedFortress = value;
			if (selectedFortress != null) {
				selectedFortress.Highlight(true);
			}
			if (FortressChanged != null) {
				FortressChanged(selectedFortress);
			}
			if (IsPlayerTurn && shouldShowSides) {
				ShowSidesPanel(selectedFortress == null);
			}
		}
	}
	
	private Fortress targetFortress;
	/// <summary>
	/// Set in Update's INVADE branch when the player taps a fort other than the selected one.
	/// </summary>
	public Fortress TargetFortress {
		get{ return targetFortress; }
		set{ targetFortress = value; }
	}
	
	/// <summary>
	/// Ruler index 0 is the human player; every other index is played by Act.
	/// </summary>
	public bool IsPlayerTurn {
		get { return playerTurn == 0; }
	}
	
	/// <summary>
	/// Filled by OnInvasion with the selected fort's enemy neighbours that are also in
	/// attackableForts, so it is a subset of both lists; HighlightNeighbors does nothing while it
	/// is still null.
	/// </summary>
	private List<Fortress> enemyNeighbors;
	/// <summary>
	/// Index into rulers for the ruler whose turn it is; ToString writes it as the last section of
	/// the save string and Parse restores it from there.
	/// </summary>
	private int playerTurn;
	
	/// <summary>
	/// When false, Update returns at once; the action coroutines and ShowNotification clear it
	/// while they animate.
	/// </summary>
	private bool enableInput = true;
	public bool EnableInput {
		get { return enableInput; }
		set { enableInput = value; }
	}
	
	public event Action<Fortress> FortressChanged;
	public event Action<bool> TurnChanged;
	
	private void ShowSidesPanel(bool show) {
		if (ShowIssued != null) {
			ShowIssued(show);
		}
	}
	
	/// <summary>
	/// Switches touch input on every UICamera in the scene, so GUI buttons cannot fire while a
	/// scout, riot or assassination sequence is playing.
	/// </summary>
	private void EnableGUIInput(bool enable) {
		var lengths = FindObjectsOfType<UICamera>();
		for(int i=0; i<lengths.Length; i++) {
			lengths[i].useTouch = enable;
		}
	}
	
	#region Setup World
	/// <summary>
	/// Set in Awake, so the last WorldController to wake is the one every caller reaches.
	/// </summary>
	private static WorldController instance;
	public static WorldController Instance {
		get{ return instance; }
	}
	
	public ClockController clockController;
	
	private LeprechaunController leprechaunController;
	private UnitMarchController marchController;
	private HintPanelController hintController;
	private QuestEventController questController;
	private WorldStagePopupController popupController;
	private UnitFormationController formationController;
	private TutorialTactics tutorTacticsController;
	
	void Awake()
	{
		instance = this;
		// Screen size is read once here; the drag scaling in Update divides by its y component.
		screenVector = new Vector3(Screen.width, Screen.height,0);
		touchToleranceDistance = Screen.width / 1136f * 20f;
		
		// LayerMask.NameToLayer returns a layer index, so shifting 1 by it gives the single-bit
		// mask that Physics.Raycast expects.
		guiLayerMask = 1 << LayerMask.NameToLayer("GUI");
		fortressLayer = LayerMask.NameToLayer("Fortress");
		fortressLayerMask = 1 << fortressLayer;
		overlayLayer = LayerMask.NameToLayer("Overlay");
		overlayLayerMask = 1 << overlayLayer;
		positionLayerMask = 1 << LayerMask.NameToLayer("BattlePosition");
		characterLayerMask = 1 << LayerMask.NameToLayer("Character");
		
		attackableForts = new List<Fortress>();
		
		topBar = FindObjectOfType<TopBarController>();
		marchController = FindObjectOfType<UnitMarchController>();
		hintController = FindObjectOfType<HintPanelController>();
		questController = FindObjectOfType<QuestEventController>();
		popupController = FindObjectOfType<WorldStagePopupController>();
		tutorTacticsController = FindObjectOfType<TutorialTactics>();
		
		scoutController = FindObjectOfType<ScoutAnimationController>();
		riotController = FindObjectOfType<RiotAnimationController>();
		assassinController = FindObjectOfType<AssassinateAnimationController>();
		
		formationController = FindObjectOfType<UnitFormationController>();
		
		// Loads the prefab named after the last played stage, for example "Stages/Stage3" when
		// Data.GetLastStage() returns 3.
		GameObject.Instantiate(Resources.Load("Stages/Stage" + Data.GetLastStage(), typeof(GameObject)));
	}
	
	/// <summary>
	/// The order matters here: the fort list must exist before RandomizeNeutralForts, rulers must
	/// exist before AssignTopBarRuler reads rulers[0], and isLoaded comes last because Start waits
	/// on it before touching any of this state.
	/// </summary>
	public void SetupWorld(StageData stageData) {
		MapParts = stageData.MapParts;
		topLeft = stageData.topLeft;
		bottomRight = stageData.bottomRight;
		
		forts = new List<Fortress>();
		// The position of each fort in this list is its index everywhere else: in the save string,
		// the attackable list, Communicator.FortressIndex and BattleResult. Parse applies saved
		// fort records by position, so a save relies on this list coming back in the same order.
		Fortress[] list = FindObjectsOfType(typeof(Fortress)) as Fortress[];
		for (int i=0; i < list.Length; i++) {
			forts.Add(list[i]);
		}
		
		LoadMapTexture();
		
		// Every stage starts at the same minimum zoom; AdjustCamera later derives the pan limits
		// from this size.
		minOrthoSize = ZenvonixConstants.STAGE_MIN_ORTHO;
		mainCamera.orthographicSize = minOrthoSize;
		
		GenerateRulers(stageData);
		AssignTopBarRuler(rulers[0]);
		
		RandomizeNeutralForts();
		
		isLoaded = true;
	}
	#endregion
	
	
	#region LOAD AND SETUP MAP
	/// <summary>
	/// A stage number of 0 or below falls back to map 1. Each of the four part coroutines is handed
	/// to LoadingController.WaitFor.
	/// </summary>
	private void LoadMapTexture()
	{		
		stage = Data.GetLastStage();
		int mapNumber = stage;
		
		if (mapNumber <=0) mapNumber = 1;
		
		for (int i=0; i < 4; i++) {
			LoadingController.WaitFor(StartCoroutine(StartLoadingTexture(mapNumber, i+1)));
		}
	}
	
	/// <summary>
	/// isHD is fixed to false, so ppu is 1 and the file suffix is "SD". For part 2 the path is
	/// FILE_PATH, then the streaming assets folder, then "/map" + MAP_FILE_NAME[stage] +
	/// "-2SD.jpg".
	/// </summary>
	private IEnumerator StartLoadingTexture(int stage,int part){
		bool isHD = false;
		float offset = 1f;
		float ppu = isHD ? 2.4f : 1f;
		string path = ZenvonixConstants.FILE_PATH
		              + Application.streamingAssetsPath + "/" +
				"map"+ ZenvonixConstants.MAP_FILE_NAME[stage] +"-"+part+(isHD ? "HD" : "SD")+".jpg";
		
		WWW www = new WWW(path);
		yield return www;
		
		if (www.error == null) {
			// The 2x2 size is only a placeholder; LoadImageIntoTexture replaces it with the size
			// of the downloaded image.
			Texture2D tex = new Texture2D(2,2,TextureFormat.RGB24, false);
			tex.wrapMode = TextureWrapMode.Repeat;
			www.LoadImageIntoTexture(tex);
			
			GameObject o =  MapParts[part-1];
			// With offset 1 a 1024x1024 image gives the rect (1, 1, 1023, 1023), which ends at the
			// far edge, so only the first column and first row of pixels are left out of the
			// sprite.
			Sprite sprite = Sprite.Create(tex, 
				new Rect(offset,offset,tex.width-offset,tex.height-offset),
				pivotTable[part-1],
				ppu);
			o.AddComponent<SpriteRenderer>().sprite = sprite;
			o.transform.localScale = Vector3.one;
			
			tex = null;
		}
		else {
			// On a failed download the map part keeps no sprite; the game goes on with a warning
			// in the log.
			Debug.LogWarning("map"+stage + " not found");
		}
		// Reached on both paths, so the WWW request is disposed whether or not the image arrived.
		www.Dispose();
	}
	#endregion
	
	
	/// <summary>
	/// Each ruler takes one of the stage's fortress groups and that group's first fortress becomes
	/// its capital. RemoveAt keeps any two rulers from sharing a group: with three groups the first
	/// ruler picks from 3, the second from the 2 left, and the third gets the last one. In the
	/// tutorial, and on stage 13, index 0 is always taken, so rulers get the groups in stage order.
	/// </summary>
	private void GenerateRulers(StageData data)
	{
		bool isTutorial = !Data.IsFinishedTutorial();
		bool isWarrant = Data.GetLastStage() == 13;
		
		int rCount = data.RulerCount;
		rulers = new List<Ruler>(rCount);
		
		List<Fortress[]> fortList = new List<Fortress[]>(rCount);
		
		for (int i=0; i < rCount; i++) {
			fortList.Add(data.rulers[i].fortresses);
		}
		
		// The hero pool is every unit of Category 2 except ID 24; the first ruler's campaign
		// heroes are removed from it and so is each AI hero drawn, so no two rulers get the same
		// hero.
		List<int> heroList = new List<int>(rCount * 2);
		foreach (var item in ZenvonixData.UnitDictionary) {
			if (item.Value.Category == 2) {
				if (item.Value.ID == 24) continue;
				heroList.Add(item.Value.ID);
			}
		}
		
		for (int i = 0; i < rCount; i++) {
			RulerData r = data.rulers[i];
			
			Ruler ru = new Ruler();
			ru.SetRulerID(i + 1);
			
			int forIndex = isTutorial ? 0 : UnityEngine.Random.Range(0, fortList.Count);
			if (isWarrant) forIndex = 0;
			
			ru.SetInitialFortresses(fortList[forIndex]);
			ru.SetInitialCapital(fortList[forIndex][0]);
			fortList.RemoveAt(forIndex);
			
			rulers.Add(ru);
			
			// Ruler index 0 is the human player: its two heroes, their equipment and its EP come
			// from stored data rather than from the random pool.
			if (i == 0) {
				Data.SaveCampaignHero(0, Data.GetCampaignHero(0));
				Data.SaveCampaignHero(1, Data.GetCampaignHero(1));
				
				for (int j=0; j < 2; j++) {
					int heroID = Data.GetCampaignHero(j);
					
					HeroPair hero = new HeroPair(heroID, Data.LoadHeroEquipment(heroID), 0);
					ru.SetHero(j, hero);
					heroList.Remove(heroID);
				}
				
				// In the tutorial the stored EP is replaced with 1.
				ru.SetEP(Data.LoadAP());
				if (isTutorial) ru.EP = 1;
				
				// The player starts with three of item 1 and three of item 5.
				ru.AddItem(1);
				ru.AddItem(1);
				ru.AddItem(1);
				ru.AddItem(5);
				ru.AddItem(5);
				ru.AddItem(5);
			}
			else {
				// AI heroes are drawn at random from the pool, with equipment from row weaponRank
				// - 1 of ZenvonixData.Equipments, so weaponRank 1 uses row 0.
				for (int j=0; j < 2; j++) {
					// On stage 13 the second ruler's first hero slot always gets hero 24 with
					// equipment from row 5.
					if (isWarrant && i == 1 && j == 0) {
						int heroID = 24;
						int equipIndex = UnityEngine.Random.Range(0, ZenvonixData.Equipments[5].Length);
						HeroPair hero = new HeroPair(heroID, ZenvonixData.Equipments[5][equipIndex].ID, 0);
						ru.SetHero(j, hero);
					}
					else {
						int heroID = heroList[UnityEngine.Random.Range(0, heroList.Count)];
						int equipIndex = UnityEngine.Random.Range(0, ZenvonixData.Equipments[r.weaponRank - 1].Length);
						
						HeroPair hero = new HeroPair(heroID, ZenvonixData.Equipments[r.weaponRank - 1][equipIndex].ID, 0);
						ru.SetHero(j, hero);
						heroList.Remove(heroID);
					}
				}
			}
		}
	}
	
	public void AssignTopBarRuler(Ruler ruler)
	{
		topBar.UpdateRuler(ruler);
		ruler.OnPopulationChanged();
	}
	
	/// <summary>
	/// Owner 0 marks a neutral fort; only those get random bandit garrisons.
	/// </summary>
	private void RandomizeNeutralForts()
	{
		for (int i=0; i < forts.Count; i++) {
			if (forts[i].Owner == 0) {
				RandomizeFort(forts[i]);
			}
		}
	}
	
	/// <summary>
	/// Random.Range with int arguments leaves out its upper bound. The cases give: 0 → 1 to 2
	/// bandits at levels 1 to 2; 1 → 2 to 3 bandits at 1 to 3; 2 → 3 to 4 bandits at 2 to 3; 3 → 3
	/// to 5 bandits at 2 to 4; 4 → 3 to 5 bandits at 2 to 5; 5 → two melee and two ranged units at
	/// level 5; 6 → two of unit 23. Any other difficulty leaves the fort unchanged.
	/// </summary>
	private void RandomizeFort(Fortress fort)
	{
		int num = 1;
		switch (fort.difficulty) {
		case 0:
			num = UnityEngine.Random.Range(1, 3);
			for (int i = 0; i < num; i++) {
				fort.AssignUnit(CreateRandomBandit(1, 2), i);
			}
			break;
		case 1:
			num = UnityEngine.Random.Range(2, 4);
			for (int i = 0; i < num; i++) {
				fort.AssignUnit(CreateRandomBandit(1, 3), i);
			}
			break;
		case 2:
			num = UnityEngine.Random.Range(3, 5);
			for (int i = 0; i < num; i++) {
				fort.AssignUnit(CreateRandomBandit(2, 3), i);
			}
			break;
		case 3:
			num = UnityEngine.Random.Range(3, 6);
			for (int i = 0; i < num; i++) {
				fort.AssignUnit(CreateRandomBandit(2, 4), i);
			}
			break;
		case 4:
			num = UnityEngine.Random.Range(3, 6);
			for (int i = 0; i < num; i++) {
				fort.AssignUnit(CreateRandomBandit(2, 5), i);
			}
			break;
		case 5:
			fort.AssignUnit(CreateRandomMeleeUnit(5), 0);
			fort.AssignUnit(CreateRandomMeleeUnit(5), 1);
			fort.AssignUnit(CreateRandomRangedUnit(5), 2);
			fort.AssignUnit(CreateRandomRangedUnit(5), 3);
			break;
		case 6:
			fort.AssignUnit(new Character(23,5,5,5), 0);
			fort.AssignUnit(new Character(23,5,5,5), 1);
			break;
		}
	}
	
	/// <summary>
	/// Picks unit 17 or 19 on a coin flip. Adding 1 to max makes max itself possible. The second
	/// constructor argument uses num while the last two share num2, so CreateRandomBandit(2, 3) can
	/// give Character(17, 3, 2, 2).
	/// </summary>
	private Character CreateRandomBandit(int min, int max) {
		int uid = AzureRNG.FlipCoin() ? 17 : 19;
		int num = UnityEngine.Random.Range(min, max + 1);
		int num2 = UnityEngine.Random.Range(min, max + 1);
		return new Character(uid, num, num2, num2);
	}
	
	/// <summary>
	/// Any difficulty below 1 is raised to 1; the unit type is a random entry of MELEE_ID, and the
	/// ranged version below works the same way with RANGED_ID.
	/// </summary>
	private Character CreateRandomMeleeUnit(int difficulty) {
		if (difficulty < 1) {
			difficulty = 1;
		}
		int uid = ZenvonixConstants.MELEE_ID[UnityEngine.Random.Range(0, ZenvonixConstants.MELEE_ID.Length)];
		Character character = new Character(uid, difficulty, difficulty, difficulty);
		return character;
	}
	
	private Character CreateRandomRangedUnit(int difficulty) {
		if (difficulty < 1) {
			difficulty = 1;
		}
		int uid = ZenvonixConstants.RANGED_ID[UnityEngine.Random.Range(0, ZenvonixConstants.RANGED_ID.Length)];
		Character character = new Character(uid, difficulty, difficulty, difficulty);
		return character;
	}
	
	/// <summary>
	/// A coroutine: the static event subscriptions are made before waiting on isLoaded, and
	/// OnDestroy removes the same set. With no saved campaign it builds a new one; otherwise it
	/// restores the save through LoadWorld. Both paths end with TutorialController.Begin.
	/// </summary>
	private IEnumerator Start () {
		AzureSoundManager2D.PlayBGM(ZenvonixSounds.STAGE_BGM[(ZenvonixConstants.STAGES)Data.GetLastStage()]);
		AzureSoundManager2D.SetBGMVolume(1f, 1f);
		LoadingController.LoadingStarted += DisableInputs;
		Fortress.FortressUpgraded += HandleFortressUpgraded;
		Ruler.RulerDefeated += HandleRulerDefeated;
		LeprechaunController.LeprechaunShowing += HandleLeprechaunShowing;
		TutorialLeprechaun.Shown += HandleShown;
		
		ClockController.WeatherChanged += HandleWeatherChanged;
		
		InvadeButton.ButtonPressed += OnInvasion;
		ScoutButton.Pressed += OnScout;
		RiotButton.Pressed += OnRiot;
		AssassinateButton.Pressed += OnAssassinate;
		
		// World input stays off through loading, the opening and the first turn setup; StartTurn
		// or LoadWorld turns it back on.
		enableInput = false;
		while (!isLoaded) {
			yield return null;		
		}
		
		// New campaign: connectivity is computed before LoadingFinished fires, and the AI fortress
		// distances are computed before any ruler acts.
		if (!Data.HasCampaign()) {
			for(int i=0; i<rulers.Count; i++) {
				if (!rulers[i].IsDefeated) rulers[i].UpdateConnectedCastles();
			}
			
			if (LoadingFinished != null) {
             	LoadingFinished();
			}
			
			ZenvonixAI.CalculateFortressDistances(forts, rulers);
			
			for (int i = 0; i < rulers.Count; i++) {
				Ruler player = rulers[i];
				player.AddResources(ZenvonixConstants.CAMPAIGN_STARTING_RESOURCES);
				
				player.Crown = 5;
				
				// Every ruler, the human player included, starts with the campaign resources, 5
				// crowns and a random favorite.
				int favID = AzureRNG.PickRandomIndex(ZenvonixAIConstants.FAVORITES.Count);
				player.SetFavorite(favID);
				
				List<Fortress> rForts = player.Forts;
				// Fills slots 0 and 1 of every starting fort. Fort index 1 gets unit types 4 and 3
				// and every other fort gets 1 and 2, so a ruler with three forts gets (1,2),
				// (4,3), (1,2). Each unit is added with AddNewUnit just before PickUnit takes it
				// out for the slot.
				for(int j=0; j < rForts.Count; j++) {
					bool isLast = j == 1;
					
					int back = isLast ? 4 : 1;
					player.AddNewUnit(back);
					rForts[j].AssignUnit(player.PickUnit(back), 0);
					
					int front = isLast ? 3 : 2;
					player.AddNewUnit(front);
					rForts[j].AssignUnit(player.PickUnit(front), 1);
				}
				
				// In the tutorial the player also gets five more units, then its capital gets
				// slots 0, 1 and 2 filled with PickUnit(9), PickUnit(12) and PickUnit(2); the
				// first two slots are the ones the loop above already filled.
				if (i == 0 && !Data.IsFinishedTutorial()) {
					//HARDCODED set for tutorial
					player.AddNewUnit(1);
					player.AddNewUnit(2);
					player.AddNewUnit(4);
					player.AddNewUnit(3);
					player.AddNewUnit(3);
					
					player.Capital.AssignUnit(player.PickUnit(9), 0);
					player.Capital.AssignUnit(player.PickUnit(12), 1);
					player.Capital.AssignUnit(player.PickUnit(2), 2);
				}
			}
			
			// CheckDuelist is told whether another popup is waiting; the duelist and popup
			// coroutines are only awaited when one is returned.
			bool hasPopup = popupController.PopUpAvailable();
			var duelist = popupController.CheckDuelist(!hasPopup);
			if (duelist != null) yield return duelist;
			
			var popup = popupController.CheckPopup();
			if (popup != null) yield return popup;
			
			// The opening animation must finish before the first turn starts, and the tactics
			// tutorial is shown only after StartTurn has finished.
			opening.Show();
			while (opening.IsAnimating) {
				yield return null;
			}
			
			Coroutine start = StartCoroutine(StartTurn());
			yield return start;
			
			var tactic = tutorTacticsController.Show();
			if (tactic != null) yield return tactic;
		}
		else {
			// Saved campaign: the opening is skipped and LoadWorld restores the state.
			opening.InstantHide();
			Coroutine load = StartCoroutine(LoadWorld());
			yield return load;
		}
		
		TutorialController.Begin();
	}
	
	/// <summary>
	/// The subscribed events are static, so without this they would keep calling into a destroyed
	/// controller after the scene unloads; the AI distance table is cleared along with them.
	/// </summary>
	private void OnDestroy() {
		LoadingController.LoadingStarted -= DisableInputs;
		Fortress.FortressUpgraded -= HandleFortressUpgraded;
		Ruler.RulerDefeated -= HandleRulerDefeated;
		LeprechaunController.LeprechaunShowing -= HandleLeprechaunShowing;
		TutorialLeprechaun.Shown -= HandleShown;
		
		ClockController.WeatherChanged -= HandleWeatherChanged;
		
		InvadeButton.ButtonPressed -= OnInvasion;
		ScoutButton.Pressed -= OnScout;
		RiotButton.Pressed -= OnRiot;
		AssassinateButton.Pressed -= OnAssassinate;
		
		ZenvonixAI.ClearFortressDistances();
	}
	
	#region SCOUT, RIOT AND ASSASSINATE
	public UIPanel scoutPanel;
	public UIPanel scoutCancel;
	public AzureTweener[] scoutTweeners;
	private bool isAnimatingScout;
	private ScoutAnimationController scoutController;
	
	public UIPanel riotPanel;
	public UIPanel riotCancel;
	public AzureTweener[] riotTweeners;
	private bool isAnimatingRiot;
	private RiotAnimationController riotController;
	
	public UIPanel assassinatePanel;
	public UIPanel assassinateCancel;
	public AzureTweener[] assassinateTweeners;
	private bool isAnimatingAssassin;
	private AssassinateAnimationController assassinController;
	
	/// <summary>
	/// ON only acts when not already in ASSASSINATE, and OFF only when in it. If a panel animation
	/// is still running, the state changes but no new animation starts.
	/// </summary>
	private void OnAssassinate(AssassinateButton.ACTION action) {
		switch (action) {
		case AssassinateButton.ACTION.ASSASSINATE_ON:
			if (state != STATE.ASSASSINATE) {
				ChangeState(STATE.ASSASSINATE);
				if (!isAnimatingAssassin) {
					StartCoroutine(ShowAssassin(true, true));
				}
			}
			break;
		case AssassinateButton.ACTION.ASSASSINATE_OFF:
			if (state == STATE.ASSASSINATE) {
				ChangeState(STATE.NORMAL);
				if (!isAnimatingAssassin) {
					StartCoroutine(ShowAssassin(false, true));
				}
			}
			break;
		}
	}
	
	/// <summary>
	/// Every tweener is sent back, but only the last one in the array is waited on, so all of them
	/// are expected to take the same time.
	/// </summary>
	private IEnumerator HideAssassin() {
		AzureTweener tween = null;
		for (int i=0; i < assassinateTweeners.Length; i++) {
			tween = assassinateTweeners[i];
			tween.TweenBack();
		}
		while (tween.IsTweening) {
			yield return null;
		}
	}
	
	/// <summary>
	/// Showing moves the panel to the origin and makes its widgets non-static; hiding waits for the
	/// tween, then parks the panel at y = 5000 and makes the widgets static again. The targets are
	/// every fort not owned by the player that holds units. withIcon is false after an
	/// assassination, since HideAll has already removed the icons.
	/// </summary>
	private IEnumerator ShowAssassin(bool show, bool withIcon) {
		isAnimatingAssassin = true;
		if (show) {
			ShowSidesPanel(false);
			assassinatePanel.widgetsAreStatic = false;
			assassinatePanel.transform.localPosition = Vector3.zero;
		}
		
		for (int i=0; i < assassinateTweeners.Length; i++) {
			if (show) {
				assassinateTweeners[i].Reset();
				assassinateTweeners[i].Tween();
			}
			else {
				assassinateTweeners[i].TweenBack();
			}
		}
		
		var targets = forts.Where(f => !f.IsOwnedByPlayer && !f.IsEmpty).ToList();
		for (int i=0; i < targets.Count; i++) {
			targets[i].Highlight(show);
			if (withIcon) {
				if (show) {
					assassinController.ShowIcon(targets[i]);
				}
				else {
					assassinController.HideIcon(targets[i]);
				}
			}
		}
		
		if (show) {
			LevelUnitLabelController.Show(targets);
		}
		else {
			LevelUnitLabelController.Hide();
		}
		
		// Waits on the first tweener only.
		while (assassinateTweeners[0].IsTweening) {
			yield return null;
		}
		
		if (!show) {
			for (int i=0; i < targets.Count; i++) {
				targets[i].Highlight(false);
			}
			assassinatePanel.transform.localPosition = new Vector3(0f, 5000f, 0f);
			assassinatePanel.widgetsAreStatic = true;
			ShowSidesPanel(true);
		}
		isAnimatingAssassin = false;
	}
	
	/// <summary>
	/// Shared by the player (from Update) and the AI (from Act). It costs 3 EP and kills a random
	/// unit with a 65% chance; a second, different unit dies with another 65% chance, so two kills
	/// happen 0.65 × 0.65 ≈ 42% of the time. The outcome is saved before any animation plays.
	/// </summary>
	private IEnumerator DoAssassinate(Fortress fort) {
		bool isPlayer = IsPlayerTurn;
		if (isPlayer) {
			enableInput = false;
			EnableGUIInput(false);
			for (int i=0; i < forts.Count; i++) {
				if (forts[i] != fort) {
					forts[i].Highlight(false);
				}
			}
		}
		
		// The unit labels are cut down to the targeted fort alone.
		LevelUnitLabelController.Hide();
		var shown = new List<Fortress>();
		shown.Add(fort);
		LevelUnitLabelController.Show(shown);
		
		GetCurrentRuler().ReduceEP(3);
		
		bool success = AzureRNG.TryChance(65f);
		if (success) {
			// Only filled slots can be hit. IndexOf finds the slot the chosen unit sits in, and
			// RemoveAt keeps the second pick from landing on the same unit.
			var targets = fort.Units.Where(u => u != null).ToList();
			int index = AzureRNG.PickRandomIndex(targets.Count);
			Character killed = targets[index];
			targets.RemoveAt(index);
			fort.AssignUnitNoUpdate(null, fort.Units.IndexOf(killed));
			
			// A killed hero of an owned fort loses one life and gains one death on whichever of
			// its ruler's two hero slots matches; while it still has life it goes back into the
			// ruler's units through AddUnit. Neutral forts (Owner 0) have no ruler, so nothing is
			// recorded for them.
			if (killed.IsHero) {
				Ruler ruler = fort.Owner > 0 ? GetRuler(fort.Owner - 1) : null;
				if (ruler != null) {
					if (ruler.Hero1ID == killed.ID) {
						HeroPair hero = ruler.Hero1;
						hero.deathCount++;
						hero.life--;
						ruler.Hero1 = hero;
						if (hero.life > 0) {
							ruler.AddUnit(killed, false);
						}
					}
					else if (ruler.Hero2ID == killed.ID) {
						HeroPair hero = ruler.Hero2;
						hero.deathCount++;
						hero.life--;
						ruler.Hero2 = hero;
						if (hero.life > 0) {
							ruler.AddUnit(killed, false);
						}
					}
				}
			}
			
			if (AzureRNG.TryChance(65f) && targets.Count > 0) {
				index = AzureRNG.PickRandomIndex(targets.Count);
				killed = targets[index];
				fort.AssignUnitNoUpdate(null, fort.Units.IndexOf(killed));
				
				if (killed.IsHero) {
					Ruler ruler = fort.Owner > 0 ? GetRuler(fort.Owner - 1) : null;
					if (ruler != null) {
						if (ruler.Hero1ID == killed.ID) {
							HeroPair hero = ruler.Hero1;
							hero.deathCount++;
							hero.life--;
							ruler.Hero1 = hero;
							if (hero.life > 0) {
								ruler.AddUnit(killed, false);
							}
						}
						else if (ruler.Hero2ID == killed.ID) {
							HeroPair hero = ruler.Hero2;
							hero.deathCount++;
							hero.life--;
							ruler.Hero2 = hero;
							if (hero.life > 0) {
								ruler.AddUnit(killed, false);
							}
						}
					}
				}
			}
			
			// Run once after both kills, so the fort's slots are rearranged only after every
			// removal.
			fort.OrganizeUnits();
		}
		
		SaveWorld();
		
		assassinController.HideAllExcept(fort);
		// GoToFortress returns null when the camera is already there, and yielding null just waits
		// one frame.
		yield return GoToFortress(fort);
		yield return StartCoroutine(HideAssassin());
		yield return assassinController.PlayAnimation(fort, success);
		
		LevelUnitLabelController.Hide();
		LevelUnitLabelController.Show(shown);
		yield return new WaitForSeconds(CAMERA_MOVE_DURATION);
		
		fort.UpdateSprite();
		SelectedFortress = null;
		assassinController.HideAll();
		
		// Only the player's path gives input back and returns to NORMAL; the AI path only hides
		// the labels.
		if (isPlayer) {
			yield return StartCoroutine(ShowAssassin(false, false));
			enableInput = true;
			EnableGUIInput(true);
			ChangeState(STATE.NORMAL);
		}
		else {
			LevelUnitLabelController.Hide();
		}
	}
	
	/// <summary>
	/// Mirrors OnAssassinate for the riot panel.
	/// </summary>
	private void OnRiot(RiotButton.ACTION action) {
		switch (action) {
		case RiotButton.ACTION.RIOT_ON:
			if (state != STATE.RIOT) {
				ChangeState(STATE.RIOT);
				if (!isAnimatingRiot) {
					StartCoroutine(ShowRiot(true, true));
				}
			}
			break;
		case RiotButton.ACTION.RIOT_OFF:
			if (state == STATE.RIOT) {
				ChangeState(STATE.NORMAL);
				if (!isAnimatingRiot) {
					StartCoroutine(ShowRiot(false, true));
				}
			}
			break;
		}
	}
	
	private IEnumerator HideRiot() {
		AzureTweener tween = null;
		for (int i=0; i < riotTweeners.Length; i++) {
			tween = riotTweeners[i];
			tween.TweenBack();
		}
		while (tween.IsTweening) {
			yield return null;
		}
	}
	
	private IEnumerator ShowRiot(bool show, bool withIcon) {
		isAnimatingRiot = true;
		if (show) {
			ShowSidesPanel(false);
			riotPanel.widgetsAreStatic = false;
			riotPanel.transform.localPosition = Vector3.zero;
		}
		
		for (int i=0; i < riotTweeners.Length; i++) {
			if (show) {
				riotTweeners[i].Reset();
				riotTweeners[i].Tween();
			}
			else {
				riotTweeners[i].TweenBack();
			}
		}
		
		// Unlike scout and assassinate, empty forts can be riot targets; forts that are already
		// rioted are left out.
		var targets = forts.Where(f => !f.IsOwnedByPlayer && !f.IsRioted).ToList();
		for (int i=0; i < targets.Count; i++) {
			targets[i].Highlight(show);
			if (withIcon) {
				if (show) {
					riotController.ShowIcon(targets[i]);
				}
				else {
					riotController.HideIcon(targets[i]);
				}
			}
		}
		
		if (show) {
			LevelUnitLabelController.Show(targets);
		}
		else {
			LevelUnitLabelController.Hide();
		}
		
		while (riotTweeners[0].IsTweening) {
			yield return null;
		}
		
		if (!show) {
			for (int i=0; i < targets.Count; i++) {
				targets[i].Highlight(false);
			}
			riotPanel.transform.localPosition = new Vector3(0f, 5000f, 0f);
			riotPanel.widgetsAreStatic = true;
			ShowSidesPanel(true);
		}
		isAnimatingRiot = false;
	}
	
	/// <summary>
	/// Costs 2 EP. The chance comes from RIOT_CHANCE indexed by the number of filled slots, so a
	/// fort holding 3 units uses RIOT_CHANCE[3]. The state is saved only when the riot succeeds.
	/// </summary>
	private IEnumerator DoRiot(Fortress fort) {
		bool isPlayer = IsPlayerTurn;
		if (isPlayer) {
			enableInput = false;
			EnableGUIInput(false);
			for (int i=0; i < forts.Count; i++) {
				if (forts[i] != fort) {
					forts[i].Highlight(false);
				}
			}
			
			LevelUnitLabelController.Hide();
			var shown = new List<Fortress>();
			shown.Add(fort);
			LevelUnitLabelController.Show(shown);
		}
		
		GetCurrentRuler().ReduceEP(2);
		
		int unitCount = fort.Units.Count(u => u != null);
		bool success = AzureRNG.TryChance(ZenvonixConstants.RIOT_CHANCE[unitCount]);
		if (success) {
			// The number of rulers is passed to SetRiot.
			fort.SetRiot(rulers.Count);
			SaveWorld();
		}
		
		riotController.HideAllExcept(fort);
		yield return GoToFortress(fort);
		yield return StartCoroutine(HideRiot());
		yield return riotController.PlayAnimation(fort, success);
		
		SelectedFortress = null;
		riotController.HideAll();
		
		if (isPlayer) {
			yield return StartCoroutine(ShowRiot(false, false));
			fort.Highlight(false);
			enableInput = true;
			EnableGUIInput(true);
			ChangeState(STATE.NORMAL);
		}
	}
	
	/// <summary>
	/// Called from NextTurn only at the end of the player's turn, so a scout report lasts until
	/// that turn ends.
	/// </summary>
	private void ResetScout() {
		for (int i=0; i < forts.Count; i++) {
			forts[i].IsScouted = false;
		}
	}
	
	/// <summary>
	/// Runs on every NextTurn, so riots advance once for every ruler turn that ends, including
	/// turns skipped for defeated rulers.
	/// </summary>
	private void ProgressRiot() {
		for (int i=0; i < forts.Count; i++) {
			forts[i].ProgressRiot();
			forts[i].UpdateSprite();
		}
	}
	
	/// <summary>
	/// Mirrors OnAssassinate for the scout panel.
	/// </summary>
	private void OnScout(ScoutButton.ACTION action) {
		switch (action) {
		case ScoutButton.ACTION.SCOUT_ON:
			if (state != STATE.SCOUT) {
				ChangeState(STATE.SCOUT);
				if (!isAnimatingScout) {
					StartCoroutine(ShowScout(true, true));
				}
			}
			break;
		case ScoutButton.ACTION.SCOUT_OFF:
			if (state == STATE.SCOUT) {
				ChangeState(STATE.NORMAL);
				if (!isAnimatingScout) {
					StartCoroutine(ShowScout(false, true));
				}
			}
			break;
		}
	}
	
	private IEnumerator ShowScout(bool show, bool withIcon) {
		isAnimatingScout = true;
		if (show) {
			ShowSidesPanel(false);
			scoutPanel.widgetsAreStatic = false;
			scoutPanel.transform.localPosition = Vector3.zero;
		}
		
		for (int i=0; i < scoutTweeners.Length; i++) {
			if (show) {
				scoutTweeners[i].Reset();
				scoutTweeners[i].Tween();
			}
			else {
				scoutTweeners[i].TweenBack();
			}
		}
		
		// Same target rule as assassination: forts not owned by the player that hold units.
		var targets = forts.Where(f => !f.IsOwnedByPlayer && !f.IsEmpty).ToList();
		for (int i=0; i < targets.Count; i++) {
			targets[i].Highlight(show);
			if (withIcon) {
				if (show) {
					scoutController.ShowIcon(targets[i]);
				}
				else {
					scoutController.HideIcon(targets[i]);
				}
			}
		}
		
		if (show) {
			LevelUnitLabelController.Show(targets);
		}
		else {
			LevelUnitLabelController.Hide();
		}
		
		while (scoutTweeners[0].IsTweening) {
			yield return null;
		}
		
		if (!show) {
			for (int i=0; i < targets.Count; i++) {
				targets[i].Highlight(false);
			}
			scoutPanel.transform.localPosition = new Vector3(0f, 5000f, 0f);
			scoutPanel.widgetsAreStatic = true;
			ShowSidesPanel(true);
		}
		isAnimatingScout = false;
	}
	
	/// <summary>
	/// Player only: spends 1 EP and marks the fort as scouted before saving, so a reload keeps the
	/// report. The formation view opens with false after the scout animation.
	/// </summary>
	private IEnumerator DoScout(Fortress fort) {
		enableInput = false;
		EnableGUIInput(false);
		
		fort.IsScouted = true;
		GetCurrentRuler().ReduceEP(1);
		SaveWorld();
		
		yield return GoToFortress(fort);
		yield return scoutController.PlayScoutAnimation(fort);
		
		enableInput = true;
		EnableGUIInput(true);
		formationController.ShowUnits(fort, false);
	}
	#endregion
	
	#region Skill flags
	/// <summary>
	/// waiting is set while the leprechaun animates and waitingTutorial while the tutorial
	/// leprechaun shows; ChangeTurn waits for both to clear before wrapping to ruler 0.
	/// </summary>
	private bool waiting;
	private bool waitingTutorial;
	
	/// <summary>
	/// Kept so StartTurn can wait for it after the clock update; it stays null if no weather change
	/// has been raised yet.
	/// </summary>
	private UnityEngine.Coroutine weatherHighlightAnimation;
	
	private void HandleWeatherChanged(int weather) {
		if (Data.HasCampaign()) {
			weatherHighlightAnimation = StartCoroutine(HighlightWeatherRegion(weather));
		}
	}
	
	/// <summary>
	/// The weather value also serves as a region index: the camera pans to the centre of that
	/// region's forts, those forts are highlighted, weathers 1 to 4 each play a sound, and a
	/// notification uses the name tables indexed by weather. Afterwards the camera goes back to the
	/// current ruler's capital and every highlight is cleared, including the selected fort's.
	/// </summary>
	private IEnumerator HighlightWeatherRegion(int weather) {
		yield return GoToRegion(weather);
		for(int i=0; i<forts.Count; i++) {
			if (forts[i].Region == weather) {
				forts[i].Highlight(true);
			}
		}
		switch(weather) {
		case 1: AzureSoundManager2D.PlaySFX("ACID rAIN"); break;
		case 3: AzureSoundManager2D.PlaySFX("SNOwSTOrm"); break;
		case 4: AzureSoundManager2D.PlaySFX("mIASmA"); break;
		case 2: AzureSoundManager2D.PlaySFX("WeatherVolcano"); break;
		}
		
		if (WeatherChangeAnimated != null) {
			WeatherChangeAnimated(true);
		}
		yield return StartCoroutine(ShowNotificationWeather(ZenvonixConstants.WEATHER_PHENOMENON_NAME[weather] + " may occur in " + ZenvonixConstants.WEATHER_REGION_NAME[weather] + " region"));
		
		if (WeatherChangeAnimated != null) {
			WeatherChangeAnimated(false);
		}
		
		yield return GoToFortress(rulers[playerTurn].Capital);
		for(int i=0; i<forts.Count; i++) {
			forts[i].Highlight(false);
		}
	}
	
	private void HandleShown(bool showing) {
		waitingTutorial = showing;
	}
	
	/// <summary>
	/// The finish handler is added here and removes itself when called, so it fires once for each
	/// appearance; ShowNotification with its second argument true waits for waiting to clear
	/// instead of holding for a fixed time.
	/// </summary>
	private void HandleLeprechaunShowing(bool firstTime) {
		LeprechaunController.LeprechaunFinishAnimating += HandleLeprechaunFinishAnimating;
		StartCoroutine(ShowNotification(firstTime ? "Leprechaun has showed up" : "Leprechaun has moved", true, false));
		waiting = true;
	}
	
	private void HandleLeprechaunFinishAnimating() {
		LeprechaunController.LeprechaunFinishAnimating -= HandleLeprechaunFinishAnimating;
		waiting = false;
	}
	
	private void HighlightNeighbors(bool yes) {
		if (enemyNeighbors == null) return;
		
		for (int i=0; i < enemyNeighbors.Count; i++) {
			enemyNeighbors[i].Highlight(yes);
		}
	}
	
	/// <summary>
	/// ON checks in order: enough EP, then a non-empty selected fort (so a fort must be selected),
	/// and only then enters INVADE and highlights the valid targets. OFF reverts from any
	/// non-NORMAL state and reselects the source fort, which also recentres the camera on it.
	/// </summary>
	private void OnInvasion(InvadeButton.ACTION action) {
		switch(action) {
		case InvadeButton.ACTION.INVADE_ON:
			bool isEPAvailable = GetCurrentRuler().IsApEnoughToInvade;
			if (!isEPAvailable) {
				hintController.Show(HintPanelController.HINT.MARCH_NO_EP);
				AzureSoundManager2D.PlaySFX("SFX_NextFail");
			}
			else if (selectedFortress.IsEmpty) {
				hintController.Show(HintPanelController.HINT.MARCH_NO_UNIT);
				AzureSoundManager2D.PlaySFX("SFX_NextFail");
			}
			else if (state != STATE.INVADE) {
				ChangeState(STATE.INVADE);
				AzureSoundManager2D.PlaySFX("sword-click");
				
				var others = selectedFortress.GetEnemyNeighbors();
				enemyNeighbors = new List<Fortress>();
				for (int i=0; i < others.Count; i++) {
					if (attackableForts.Contains(others[i])) {
						enemyNeighbors.Add(others[i]);
					}
				}
				
				HighlightNeighbors(true);
			}
			break;
		case InvadeButton.ACTION.INVADE_OFF:
			if (state != STATE.NORMAL) {
				ChangeState(STATE.NORMAL);
				HighlightNeighbors(false);
				if (selectedFortress != null) {
					HighlightFortress(selectedFortress);
				}
			}
			break;
		}
	}
	
	/// <summary>
	/// Set through Ruler.RulerDefeated; BeginInstantWin and ApplyBattleResult each clear it after
	/// showing a single "Has defeated" notification.
	/// </summary>
	private Ruler lastDefeatedRuler;
	private void HandleRulerDefeated(Ruler ruler) {
		lastDefeatedRuler = ruler;
	}
	
	/// <summary>
	/// A FIFO of forts waiting for their upgrade animation. HandleFortressUpgraded starts the
	/// processing coroutine only when none is running, and Act waits on isUpgradingFortress before
	/// it moves on.
	/// </summary>
	private List<Fortress> fortUpgradeQueue = new List<Fortress>();
	private bool isUpgradingFortress;
	public bool IsUpgradingFortress {
		get { return isUpgradingFortress; }
	}
	
	private void HandleFortressUpgraded(Fortress fort) {
		fortUpgradeQueue.Add(fort);
		if (!isUpgradingFortress) {
			StartCoroutine(StartUpgradingFortress());
		}
		SaveWorld();
	}
	
	/// <summary>
	/// Only acts when loading starts: the UICamera components are disabled outright, not just their
	/// touch, and world input goes off as well.
	/// </summary>
	private void DisableInputs(bool isLoading) {
		if (isLoading) {
			var inputs = FindObjectsOfType(typeof(UICamera)) as UICamera[];
			for (int i=0; i < inputs.Length; i++) {
				inputs[i].enabled = false;
			}
			enableInput = false;
		}
	}
	
	/// <summary>
	/// Loops until the queue is empty, so forts added during an animation are handled in the same
	/// run. The head stays in the queue until both its upgrade animation and its notification are
	/// done, which keeps index 0 pointing at the fort being shown.
	/// </summary>
	private IEnumerator StartUpgradingFortress() {
		isUpgradingFortress = true;
		if (FortressUpgradeAnimated != null) {
			FortressUpgradeAnimated(true);
		}
		ThrowTopGUIChangedEvent(false);
		while (fortUpgradeQueue.Count > 0) {
			HighlightFortress(fortUpgradeQueue[0]);
			Coroutine up = fortUpgradeQueue[0].AnimateUpgrade();
			AzureSoundManager2D.PlaySFX("SFX_Upgrade");
			// One frame passes between starting the upgrade animation and starting the
			// notification.
			yield return null;
			
			Coroutine noti = StartCoroutine(ShowNotification("Upgrading " + fortUpgradeQueue[0].CastleName));
			yield return up;
			yield return noti;
			
			fortUpgradeQueue.RemoveAt(0);
		}
		isUpgradingFortress = false;
		if (FortressUpgradeAnimated != null) {
			FortressUpgradeAnimated(false);
		}
		ThrowTopGUIChangedEvent(true);
	}
	#endregion
	
	
	#region PARSE WORLD CONTROLLER
	/// <summary>
	/// Save format: rulers joined by "&lt;/ru&gt;", forts joined by "&lt;/fo&gt;", attackable forts
	/// as indices into forts joined by ",", then playerTurn, with the four sections joined by '^'.
	/// Two rulers, three forts, attackable forts 1 and 2 and turn 0 give
	/// "R0&lt;/ru&gt;R1^F0&lt;/fo&gt;F1&lt;/fo&gt;F2^1,2^0". Parse splits on '^' first, so no ruler
	/// or fort record may contain it.
	/// </summary>
	public override string ToString ()
	{
		string result = string.Empty;
		
		string rulerResult = string.Empty;
		for (int i=0; i < rulers.Count; i++) {
			rulerResult += rulers[i].ToString() + (i == rulers.Count - 1 ? 
										   string.Empty : "</ru>");
		}
		
		string fortResult = string.Empty;
		for (int i=0; i < forts.Count; i++) {
			fortResult += forts[i].ToString() + (i == forts.Count - 1 ?
										   string.Empty : "</fo>");
		}
		
		string attackableResult = string.Empty;
		for (int i=0; i < attackableForts.Count; i++) {
			attackableResult += forts.IndexOf(attackableForts[i]) + (i == attackableForts.Count - 1 ?
														  string.Empty : ",");
		}
		
		result = rulerResult + "^" + 
				fortResult + "^" + 
				attackableResult + "^" + 
				playerTurn;
		
		return result;
	}
	
	/// <summary>
	/// Rulers are rebuilt from their records, while forts already found by SetupWorld are updated
	/// in place by position. The separators come from Tag and have to match the ones ToString
	/// writes.
	/// </summary>
	private void Parse (string data, WorldController world)
	{
		string[] temp = data.Split('^');
		
		string[] rulerresults = temp[0].Split(Tag.RulerSeparator, StringSplitOptions.None);
		rulers = new List<Ruler>(rulerresults.Length);
		for (int i=0; i < rulerresults.Length; i++) {
			rulers.Add(Ruler.Parse(rulerresults[i]));
		}
		
		string[] fortresults = temp[1].Split(Tag.FortressSeparator, StringSplitOptions.None);
		for (int i=0; i < fortresults.Length; i++) {
			Fortress.Parse(fortresults[i], forts[i]);
		}
		
		string[] attacklist = temp[2].Split(Tag.AttackableFortSeparator, StringSplitOptions.None);
		for (int i=0; i < attacklist.Length; i++) {
			// An empty attackable list is saved as an empty string, which Split turns into one
			// empty entry; skipping it avoids int.Parse(""). Entries are appended to
			// attackableForts, which is still empty at this point in a load.
			if (attacklist[i] != string.Empty) {
				attackableForts.Add(forts[int.Parse(attacklist[i])]);
			}
		}
		
		// Each ruler's fort list is rebuilt from the forts' Owner values, so the fort records
		// decide ownership after a load.
		for(int i=0; i<rulers.Count; i++) {
			var list = forts.Where(fort => fort.Owner == rulers[i].RulerID);
			rulers[i].SetFortresses(list.ToArray());
			rulers[i].AdjustPopulation();
		}
		
		playerTurn = int.Parse(temp[3]);
		AssignTopBarRuler(rulers[0]);
	}
	#endregion
	
	
	#region SAVING WORLD CONTROLLER
	/// <summary>
	/// Writes the campaign string (taken from this controller), the scene, the clock and the
	/// leprechaun, then calls Data.Save after all of them have been handed to Data. The leprechaun
	/// controller is looked up the first time it is needed.
	/// </summary>
	public void SaveWorld()
	{
		Data.SaveCampaign(this, false);
		Data.SaveScene(0, false);
		
		clockController.Save();
		
		if (!leprechaunController) {
			leprechaunController = FindObjectOfType<LeprechaunController>();
		}
		
		leprechaunController.Save(false);
		
		Data.Save();
	}
	
	/// <summary>
	/// Top GUI changes are announced only on the player's turn.
	/// </summary>
	private void ThrowTopGUIChangedEvent(bool show) {
		if (IsPlayerTurn && TopGUIChanged != null) {
			TopGUIChanged(show);
		}
	}
	
	/// <summary>
	/// Restores a saved campaign and, when a battle result is waiting, applies it before play
	/// resumes. The player's hero equipment is read back from stored data through a read, modify
	/// and write back on each HeroPair property.
	/// </summary>
	private IEnumerator LoadWorld()
	{
		enableInput = false;
		
		Parse(Data.LoadCampaign(), this);
		
		clockController.Load();
		
		HeroPair hero = rulers[0].Hero1;
		hero.equipID = Data.LoadHeroEquipment(hero.heroID);
		rulers[0].Hero1 = hero;
		
		HeroPair hero2 = rulers[0].Hero2;
		hero2.equipID = Data.LoadHeroEquipment(hero2.heroID);
		rulers[0].Hero2 = hero2;
		
		UpdateConnectedCastles();
		if (LoadingFinished != null) {
			LoadingFinished();
		}
		
		for (int i=0; i < forts.Count; i++) {
			forts[i].UpdateSprite();
			forts[i].UpdateParticle(clockController.CurrentWeather);
		}
		
		// A stored battle result means the map was left for the battle scene. Nothing is applied
		// until LoadingController finishes, and a quest battle then goes through Communicator's
		// quest flags, while a campaign battle goes through ApplyBattleResult.
		BattleResult result = Data.LoadBattleResult();
		if (result != null)
		{
			while (LoadingController.IsLoading) {
				yield return null;
			}
			
			if (Communicator.IsQuesting) {
				GoToFortress(rulers[playerTurn].Capital);
				
				if (result.inventory != null) {
					// The battle's inventory replaces the player's items, so items used in battle
					// stay used.
					rulers[0].Items = result.inventory;
				}
				
				if (result.isAttackerWin) {
					rulers[playerTurn].CompleteQuest(Communicator.QuestID);
					BattleReward rewardAttacker = Data.LoadBattleRewardAttacker();
					if (rewardAttacker != null) {
						rulers[playerTurn].AddResources(rewardAttacker.ResourceReward);
						for (int i=0; i < rewardAttacker.Items.Count; i++) {
							rulers[playerTurn].AddItem(rewardAttacker.Items[i]);
						}
					}
					yield return StartCoroutine(ShowNotification("Quest completed"));
				}
				else {
					yield return StartCoroutine(ShowNotification("Quest failed"));
				}
				// Quest rewards are removed after use, so a later load cannot give them again.
				Data.DeleteBattleRewards();
			}
			else if (Communicator.IsCampaign) {
				yield return StartCoroutine(ApplyBattleResult(result));
			}
			
			if (!isEnded && TurnChanged != null) {
				if (TurnChanged != null) {
					TurnChanged(playerTurn == 0);
				}
				ThrowTopGUIChangedEvent(true);
			}
		}
		else {
			// No pending battle: the turn is announced, the side panel is shown and the camera
			// returns to the current ruler's capital.
			if (TurnChanged != null) {
				TurnChanged(playerTurn == 0);
			}
			ThrowTopGUIChangedEvent(true);
			shouldShowSides = true;
			ShowSidesPanel(true);
			
			GoToCurrentRulerCapital();
		}
		
		// Recomputed after Parse, because the saved state may have changed who owns each fort.
		ZenvonixAI.CalculateFortressDistances(forts, rulers);
		
		// A save made during an AI turn resumes that AI's Act once loading ends; on the player's
		// turn input comes back and the attackable list is published.
		if (playerTurn > 0) {
			while (LoadingController.IsLoading) {
				yield return null;
			}
			ShowSidesPanel(false);
			StartCoroutine(Act());
		}
		else {
			enableInput = true;
			shouldShowSides = true;
			ShowSidesPanel(true);
			
			if (AttackablesChanged != null) {
				AttackablesChanged(attackableForts);
			}
		}
	}
	#endregion
	
	
	#region NOTIFICATION BAR + END GAME
	public event Action<bool> NotifShown;
	public event Action<bool> EnteringBattle;
	public event Action<bool> FortressUpgradeAnimated;
	public event Action<STATE> StateChanged;
	public event Action<Ruler> RulerChanged;
	public event Action PhaseChanged;
	public event Action<bool> WeatherChangeAnimated;
	
	public event Action<bool> TopGUIChanged;
	public event Action<bool> ShowIssued;
	
	/// <summary>
	/// Three phases: slide from anchor 1 to 2 while fading in over the tweener's duration; hold for
	/// 2 seconds, or until the leprechaun finishes when lepre is set; slide from anchor 2 to 3
	/// while alpha drops from 1 to 0.5. All timers advance at notifSpeed, so at speed 2.5 the hold
	/// lasts 2 / 2.5 = 0.8 s.
	/// </summary>
	private IEnumerator ShowNotification(string text, bool lepre, bool weather)
	{
		// The earlier input flag is put back at the end, so a notification shown while input is
		// already off does not turn it on.
		var lastInput = enableInput;
		enableInput = false;
		
		isShowingNotif = true;
		if (NotifShown != null) {
			NotifShown(true);
		}
		
		ThrowTopGUIChangedEvent(false);
		StartCoroutine(ReadInputNotif());
		
		// Weather notifications always use index 0, whatever the turn.
		int playerIndex = lepre ? 3 : playerTurn + 1;//0. neutral | 1. player |  2. enemy | 3. lepre
		if (weather) {
			playerIndex = 0;
		}
		
		string colorSet = ZenvonixConstants.TEXT_TINT_COLOR[playerIndex];
		
		string header = 	lepre ? "LEPrECHAUN" : weather ? "wEATHEr CHANGE" : 
							HolyEmpireHelper.Capitalize(ZenvonixConstants.PLAYER_NAME[playerIndex]);
		
		brigade.text = colorSet + header;
		notifDesc.text = text;
		
		notifFlag.color = ZenvonixConstants.FLAG_TINT_COLOR[playerIndex];
		
		notifLepre.gameObject.SetActive(lepre);
		
		notifPanel.gameObject.SetActive(true);
		
		// Speed resets to 1 only on the player's turn or for the leprechaun, so a tap that sped up
		// an AI notification keeps later AI notifications fast until StartTurn resets it for the
		// player.
		if (playerTurn == 0 || lepre) {
			notifSpeed = 1f;
		}
		
		notifT = 0f;
		notifTweener.startPosition = notifAnchor1;
		notifTweener.targetPosition = notifAnchor2;
		notifTweener.Reset();
		float duration = notifTweener.Duration;
		while (notifT < duration) {
			notifT += Time.deltaTime * notifSpeed;
			if (notifT > duration) {
				notifT = duration;
			}
			notifTweener.Interpolate(notifT);
			
			// Alpha follows elapsed time over duration, from 0 to 1, and the flag sprite copies it
			// because it sits outside the panel's alpha.
			notifPanel.alpha = notifT / duration;
			Color col = notifFlag.color;
			col.a = notifPanel.alpha;
			notifFlag.color = col;
			
			yield return null;
		}
		
		if (lepre) {
			while (waiting) {
				yield return null;
			}
		}
		else {
			notifT = 0f;
			duration = 2f;
			while (notifT < duration) {
				notifT += Time.deltaTime * notifSpeed;
				if (notifT > duration) {
					notifT = duration;
				}
				yield return null;
			}
		}
		
		notifT = 0f;
		duration = notifTweener.Duration;
		notifTweener.startPosition = notifAnchor2;
		notifTweener.targetPosition = notifAnchor3;
		notifTweener.Reset();
		while (notifT < duration) {
			notifT += Time.deltaTime * notifSpeed;
			if (notifT > duration) {
				notifT = duration;
			}
			notifTweener.Interpolate(notifT);
			
			notifPanel.alpha = 1f - (notifT / duration) * 0.5f;
			Color col = notifFlag.color;
			col.a = notifPanel.alpha;
			notifFlag.color = col;
			
			yield return null;
		}
		
		notifPanel.gameObject.SetActive(false);
		
		isShowingNotif = false;
		if (NotifShown != null) {
			NotifShown(false);
		}
		enableInput = lastInput;
	}
	
	private IEnumerator ShowNotification(string text)
	{
		return ShowNotification(text, false, false);
	}
	
	private IEnumerator ShowNotificationWeather(string text)
	{
		return ShowNotification(text, false, true);
	}
	
	/// <summary>
	/// Any click while a notification is showing raises its speed to 2.5; the loop ends when
	/// isShowingNotif clears.
	/// </summary>
	private IEnumerator ReadInputNotif()
	{
		while (isShowingNotif) {
			if (Input.GetMouseButtonDown(0)) {
				notifSpeed = 2.5f;
			}
			yield return null;
		}
	}
	
	private bool isShowingNotif = false;
	public bool IsShowingNotif { get { return isShowingNotif; } }
	
	private float notifT;
	private float notifSpeed = 1f;
	/// <summary>
	/// Set by ShowGameOver and ShowVictory after their notification waits; once set, ChangeTurn,
	/// ApplyBattleResult's save and the end of Act stop.
	/// </summary>
	private bool isEnded;
	
	public UILabel brigade;
	public UILabel notifDesc;
	public tk2dSprite notifFlag;
	public UI2DSprite notifLepre;
	public AzurePositionTweener notifTweener;
	
	public Transform notifAnchor1;
	public Transform notifAnchor2;
	public Transform notifAnchor3;
	public UIPanel notifPanel;
	
	public void ProcessPlayerAttackRequest (AttackRequest req)
	{
		StartCoroutine(ProcessAttackRequest(req));
	}
	
	/// <summary>
	/// Every unit is rebuilt from its ID and the owning ruler, so the levels the unit carried are
	/// replaced by whatever the ruler now gives; empty slots stay null.
	/// </summary>
	private void NormalizeUnitsLevel(List<Character> units, Ruler ruler)
	{
		for (int i=0; i < units.Count; i++) {
			if (units[i] == null) continue;
			
			units[i] = new Character(units[i].ID, ruler);
		}
	}
	
	private void NormalizeAttackRequest(AttackRequest req)
	{
		NormalizeUnitsLevel(req.attackingUnits, req.attackingRuler);
		
		// Owner minus 1 is the ruler index, so a neutral fort (Owner 0) gives -1 and its bandits
		// keep their random levels.
		int defIndex = req.target.Owner - 1;
		if (defIndex > -1) {
			NormalizeUnitsLevel(req.target.Units, rulers[defIndex]);
		}
	}
	
	/// <summary>
	/// Three paths: an empty target is taken without a battle; a battle involving the player goes
	/// to the battle scene through Attack; a battle between AI rulers is simulated at once, costs 3
	/// EP, plays the march and applies its result here.
	/// </summary>
	private IEnumerator ProcessAttackRequest (AttackRequest req)
	{
		ThrowTopGUIChangedEvent(false);
		if (req.target.IsEmpty) {
			yield return StartCoroutine(BeginInstantWin(req));
			if (!CheckVictory()) {
				ThrowTopGUIChangedEvent(true);
			}
		}
		else if (req.isPlayerInvolved) {
			NormalizeAttackRequest(req);
			yield return StartCoroutine(Attack(req));
		}
		else {
			NormalizeAttackRequest(req);
			BattleResult result = ZenvonixAI.SimulateAIBattle(req, GetFortressIndex(req.target));
			rulers[playerTurn].ReduceEP(3);
			
			Fortress attackerFort = req.attackerFort;
			Fortress attackedFort = req.target;
			// With no attacker fort given, a random fort next to the target owned by the attacking
			// ruler is used as the march origin.
			if (attackerFort == null) {
				var attackers = attackedFort.GetEnemyNeighbors().Where(f => f.Owner == req.attackingRuler.RulerID);
				attackerFort = attackers.ElementAt(AzureRNG.PickRandomIndex(attackers.Count()));
			}
			
			// The colour prefix and name come from tables indexed by the defender's owner id, and
			// "[-]" closes the NGUI colour tag.
			string textToShow = ZenvonixConstants.TEXT_TINT_COLOR[attackedFort.Owner] + 
				ZenvonixConstants.PLAYER_NAME[attackedFort.Owner] + "[-]'s ";
			
			if (EnteringBattle != null) {
				EnteringBattle(true);
			}
			
			// The camera moves to the attacker first, then the notification and march start
			// together; after CAMERA_MOVE_DURATION the camera starts toward the target while the
			// march is still running, and both are awaited before the blink.
			yield return GoToFortress(attackerFort);
			
			Coroutine notif = StartCoroutine(ShowNotification("Invading " + textToShow + attackedFort.CastleName));
			Coroutine march = marchController.MarchUnit(attackerFort.Owner, attackerFort, attackedFort);
			yield return new WaitForSeconds(CAMERA_MOVE_DURATION);
			
			Coroutine move = GoToFortress(attackedFort);
			
			yield return march;
			yield return move;
			
			attackedFort.BlinkWhite();
			yield return notif;
			yield return StartCoroutine(ApplyBattleResult(result));
		}
	}
	
	/// <summary>
	/// Needs 3 EP. All battle parameters go through the static Communicator to the BattleSimulator
	/// scene. The player's side is always Allies: its own units when attacking, the fort's units
	/// when defending. The AI may use items and reorganize only when the target is owned, and a
	/// rioted fort fights at level 0.
	/// </summary>
	private IEnumerator Attack(AttackRequest req)
	{
		if (rulers[playerTurn].EP >= 3) {
			ChangeState(STATE.ATTACK);
			rulers[playerTurn].ReduceEP(3);
			Communicator.Allies = req.isPlayerAttacking ? req.attackingUnits : 
												new List<Character>(req.target.Units);
			Communicator.Enemies = req.isPlayerAttacking ? 
											new List<Character>(req.target.Units) : req.attackingUnits;
			Communicator.AICanUseItem = req.target.Owner != 0;
			Communicator.AICanOrganize = req.target.Owner != 0;
			
			Communicator.FortressIndex = GetFortressIndex(req.target);
			Fortress aFort = req.attackerFort;
			
			if (aFort == null) {
				var attackers = req.target.GetEnemyNeighbors().Where(f => f.Owner == req.attackingRuler.RulerID);
				aFort = attackers.ElementAt(AzureRNG.PickRandomIndex(attackers.Count()));
			}
			Communicator.FortressIndexAttacker = GetFortressIndex(aFort);
			
			Communicator.FortressLevel = req.target.IsRioted ? 0 : req.target.Level;
			Communicator.FortressType = req.target.type;
			Communicator.Isolated = !req.target.IsConnected();
			Communicator.IsAttacking = req.isPlayerAttacking;
			Communicator.CurrentRegion = req.target.Region;
			Communicator.CurrentWeather = CurrentWeather;
			Communicator.Mode = Communicator.GameMode.Campaign;
			
			Ruler defendingRuler = GetRuler(req.target.Owner - 1);
			// When the defender has RulerID 1 (the player), the allied heroes and items are the
			// defender's; in every other case they are the attacker's, and a neutral defender gets
			// two default HeroPairs.
			if (defendingRuler != null && defendingRuler.RulerID == 1) {
				Communicator.SetAllyHeroPair(defendingRuler.Hero1, defendingRuler.Hero2);
				Communicator.SetEnemyHeroPair(req.attackingRuler.Hero1, req.attackingRuler.Hero2);
				Communicator.Items = new Dictionary<int,int>(defendingRuler.Items);
			}
			else {
				Communicator.SetAllyHeroPair(req.attackingRuler.Hero1, req.attackingRuler.Hero2);
				if (defendingRuler != null) {
					Communicator.SetEnemyHeroPair(defendingRuler.Hero1, defendingRuler.Hero2);
				} else {
					Communicator.SetEnemyHeroPair(new HeroPair(), new HeroPair());
				}
				Communicator.Items = new Dictionary<int, int>(req.attackingRuler.Items);
			}
			
			Communicator.SaveData();
			
			// The result stored before the scene loads has the player's side losing: false when
			// the player attacks, true when the player defends. LoadWorld applies whatever result
			// is stored when the map loads again.
			bool attackerWin = Communicator.IsAttacking ? false : true;
			BattleResult result = new BattleResult(attackerWin,
												   req.attackingUnits,
												   req.target.Units,
												   new List<Character>(), new List<Character>(),
												   Communicator.FortressIndex,
				                                   Communicator.FortressIndexAttacker,
												  attackerWin,
												  !attackerWin,
												  Communicator.Items);
			Data.SaveBattleResult(result);
			
			Character[] attacker = req.attackingUnits.ToArray();
			Character[] defender = req.target.Units.ToArray();
			// Rewards for both outcomes are worked out and stored now, before the battle is
			// fought.
			BattleReward attackerReward = BattleRewardCalculator.CalculateRewards(attacker, defender, attackerWin, true);
			BattleReward defenderReward = BattleRewardCalculator.CalculateRewards(defender, attacker, !attackerWin, true);
			Data.SaveBattleRewards(attackerReward, defenderReward);
            
            Fortress attackerFort = forts[Communicator.FortressIndexAttacker];
			Fortress attackedFort = forts[Communicator.FortressIndex];
			string textToShow = ZenvonixConstants.TEXT_TINT_COLOR[attackedFort.Owner] + 
				ZenvonixConstants.PLAYER_NAME[attackedFort.Owner] + "[-]'s ";			
			
			// The target's units are cleared and the world is saved before the battle, so the
			// defenders then exist only in the stored battle result and Communicator.
			attackedFort.ClearUnits(false);
			SaveWorld();
			
			if (EnteringBattle != null) {
				EnteringBattle(true);
			}
			
			yield return GoToFortress(attackerFort);
			
			Coroutine notif = StartCoroutine(ShowNotification("Invading " + textToShow + attackedFort.CastleName));
			Coroutine march = marchController.MarchUnit(attackerFort.Owner, attackerFort, attackedFort);
			yield return new WaitForSeconds(CAMERA_MOVE_DURATION);
			
			Coroutine move = GoToFortress(attackedFort);
			
			yield return march;
			yield return move;
			
			attackedFort.BlinkWhite();
			
			yield return notif;
			
			LoadingController.LoadLevel("BattleSimulator");
		}
		else {
			// Without 3 EP the state goes back to NORMAL after a notification.
			yield return StartCoroutine(ShowNotification("Not enough EP"));
			ChangeState(STATE.NORMAL);
		}
	}
	
	public bool CanInstantWin() {
		return selectedFortress.IsEmpty;
	}
	
	/// <summary>
	/// An empty fort is taken with only the march animation. EP is spent after the animation, and
	/// attackers fill the target's slots by their position in attackingUnits, null entries
	/// included.
	/// </summary>
	private IEnumerator BeginInstantWin(AttackRequest req)
	{
		ChangeState(STATE.ATTACK);
		Fortress attackedFort = req.target;
		Fortress attackerFort = req.attackerFort;
		
		// Same fallback as ProcessAttackRequest: a random adjacent fort owned by the attacker
		// becomes the origin.
		if (attackerFort == null) {
			var attackers = attackedFort.GetEnemyNeighbors().Where(f => f.Owner == req.attackingRuler.RulerID);
			attackerFort = attackers.ElementAt(AzureRNG.PickRandomIndex(attackers.Count()));
		}
		
		if (EnteringBattle != null) {
			EnteringBattle(true);
		}
		
		yield return GoToFortress(attackerFort);
		
		string textToShow = ZenvonixConstants.TEXT_TINT_COLOR[attackedFort.Owner] + 
			ZenvonixConstants.PLAYER_NAME[attackedFort.Owner] + "[-]";
		
		Coroutine notif = StartCoroutine(ShowNotification("Invading " + textToShow + "'s " + attackedFort.CastleName));
		Coroutine march = marchController.MarchUnit(req.attackingRuler.RulerID, attackerFort, attackedFort);
		yield return new WaitForSeconds(CAMERA_MOVE_DURATION);
		
		Coroutine move = GoToFortress(attackedFort);
		
		yield return march;
		yield return move;
		
		Coroutine blink = attackedFort.BlinkWhite();
		
		yield return notif;
		yield return blink;
		
		rulers[playerTurn].ReduceEP(3);
		
		ClaimFortress(attackedFort);
		for (int i=0; i < req.attackingUnits.Count; i++)  {
			attackedFort.AssignUnit(req.attackingUnits[i], i);
		}
		
		// A capture that ended the campaign has deleted its save: it is not written again.
		if (!rulers[0].IsDefeated && !CheckVictory()) SaveWorld();
		
		shouldShowSides = false;
		SelectedFortress = null;
		yield return StartCoroutine(ShowNotification("Invasion Success"));
		
		if (lastDefeatedRuler != null) {
			lastDefeatedRuler = null;
			yield return StartCoroutine(ShowNotification("Has defeated " + textToShow));
		}
		
		bool ended = CheckVictory();
		if (!ended) {
			if (EnteringBattle != null) {
				EnteringBattle(false);
			}
			shouldShowSides = true;
		}
		
		ChangeState(STATE.NORMAL);
		SelectedFortress = null;
	}
	
	/// <summary>
	/// The attacker is always rulers[playerTurn], so this must run during the attacking ruler's
	/// turn; after a battle-scene return, Parse has restored that turn. The defender is null for
	/// neutral forts.
	/// </summary>
	private IEnumerator ApplyBattleResult(BattleResult result)
	{
		Fortress attackedFort = forts[result.fortressIndex];
		Fortress attackingFort = result.fortressIndexAttacker > -1 ? 
									forts[result.fortressIndexAttacker] : null;
		
		Ruler attacker = rulers[playerTurn];
		Ruler defender = attackedFort.Owner > 0 ? rulers[attackedFort.Owner - 1] : null;
		
		string textToShow = ZenvonixConstants.TEXT_TINT_COLOR[attackedFort.Owner] + 
							ZenvonixConstants.PLAYER_NAME[attackedFort.Owner] + "[-]";
		
		HighlightFortress(attackedFort);
		// On a win the fort is claimed first. If that ended the campaign, only the success
		// notification is shown and the method stops before rewards and survivors are handled.
		if (result.isAttackerWin) {
			ClaimFortress(attackedFort);
			var victory = CheckVictory();
			
			SelectedFortress = null;
			
			if(victory) {
				ShowSidesPanel(false);
			}
			
			yield return StartCoroutine(ShowNotification("Invasion Success"));
			
			if (victory) {
				yield break;
			}
		}
		else {
			SelectedFortress = null;
			yield return StartCoroutine(ShowNotification("Invasion failed"));
		}
		
		// The battle's inventory replaces the player's items, as in a quest battle.
		if (result.inventory != null) {
			rulers[0].Items = result.inventory;
		}
		
		//give resource
		BattleReward rewardAttacker = Data.LoadBattleRewardAttacker();
		// Rewards stored before the battle are paid now and then deleted, so a later load cannot
		// pay them twice.
		if (rewardAttacker != null) {
			attacker.AddResources(rewardAttacker.ResourceReward);
			attacker.Crown += rewardAttacker.Crown;
			for (int i = 0; i < rewardAttacker.Items.Count; i++) {
				attacker.AddItem(rewardAttacker.Items[i]);
			}
		}
		
		if (defender != null) {
			BattleReward rewardDefender = Data.LoadBattleRewardDefender();
			if (rewardDefender != null) {
				defender.AddResources(rewardDefender.ResourceReward);
				defender.Crown += rewardDefender.Crown;
				for (int i = 0; i < rewardDefender.Items.Count; i++) {
					defender.AddItem(rewardDefender.Items[i]);
				}
			}
		}
		Data.DeleteBattleRewards();
		
		//found a survivor, add it to player
		if (result.survivorAttacker != null) {
			// When the attacker wins, its survivors occupy the target fort. On a loss they go back
			// to their own fort's free slots after a retreat, or into the ruler's pool otherwise
			// and for what does not fit.
			for (int i=0; i < result.survivorAttacker.Count; i++) {
				if (result.isAttackerWin) {
					attackedFort.AssignUnit(result.survivorAttacker[i], i);
				}
				else if (result.survivorAttacker[i] != null) {
					// IndexOf(null) is the attacker fort's first free slot. With slots [A, null,
					// B, null] and three survivors after a retreat, the first goes to slot 1, the
					// second to slot 3 and the third to the ruler's units.
					int slot = result.isAttackerRetreated ? attackingFort.Units.IndexOf(null) : -1;
					if (slot < 0 || !attackingFort.TryAssignUnit(result.survivorAttacker[i], slot)) {
						attacker.AddUnit(result.survivorAttacker[i], true);
					}
				}
			}
			if (result.isAttackerWin) {
				attackedFort.OrganizeUnits();
			}
		}
		
		//found a survivor, add it to enemy
		if (result.survivorDefender != null) {
			for (int i=0; i < result.survivorDefender.Count; i++) {
				// On a win, defending survivors go back into their owner's units (neutral
				// survivors are dropped); on a loss they return to the target's slots by index.
				if (result.isAttackerWin) {
					if (result.survivorDefender[i] != null && defender != null) {
						defender.AddUnit(result.survivorDefender[i], true);
					}
				}
				else {
					attackedFort.AssignUnit(result.survivorDefender[i], i);
				}
			}
		}
		
		if (attackingFort != null) {
			attackingFort.OrganizeUnits();
		}
		if (attackingFort != null) {
			attackedFort.OrganizeUnits();
		}
		
		// A killed attacker hero always gains a death and loses a life, and returns to the ruler's
		// units while it still has life.
		if (result.killedAttackerHero != null) {
			for (int i=0; i < result.killedAttackerHero.Count; i++) {
				if (attacker.Hero1ID == result.killedAttackerHero[i].ID) {
					HeroPair hero = attacker.Hero1;
					hero.deathCount++;
					hero.life --;
					attacker.Hero1 = hero;
					if (hero.life > 0) {
						attacker.AddUnit(result.killedAttackerHero[i], true);
					}
				}
				else if (attacker.Hero2ID == result.killedAttackerHero[i].ID) {
					HeroPair hero = attacker.Hero2;
					hero.deathCount++;
					hero.life --;
					attacker.Hero2 = hero;
					if (hero.life > 0) {
						attacker.AddUnit(result.killedAttackerHero[i], true);
					}
				}
			}
		}
		
		// Defender heroes lose a life too, but their death count only rises when life reaches 0.
		// Neutral forts are skipped because they have no ruler.
		if (result.killedDefenderHero != null && attackedFort.Owner != 0) {
			for (int i=0; i < result.killedDefenderHero.Count; i++) {
				if (defender.Hero1ID == result.killedDefenderHero[i].ID) {
					HeroPair hero = defender.Hero1;
					hero.life --;
					if (hero.life <= 0) {
						hero.deathCount ++;
					}
					defender.Hero1 = hero;
					if (hero.life > 0) {
						defender.AddUnit(result.killedDefenderHero[i], true);
					}
				}
				else if (defender.Hero2ID == result.killedDefenderHero[i].ID) {
					HeroPair hero = defender.Hero2;
					hero.life --;
					if (hero.life <= 0) {
						hero.deathCount ++;
					}
					defender.Hero2 = hero;
					if (hero.life > 0) {
						defender.AddUnit(result.killedDefenderHero[i], true);
					}
				}
			}
		}
		
		// Deleting the applied result keeps a later LoadWorld from applying it again.
		Data.DeleteBattleResult();
		
		if (!isEnded) {
			SaveWorld();
		}
		
		if (lastDefeatedRuler != null) {
			lastDefeatedRuler = null;
			yield return StartCoroutine(ShowNotification("Has defeated " + textToShow));
		}
		
		if (IsPlayerTurn) {
			shouldShowSides = true;
			ShowSidesPanel(true);
		}
	}
	
	/// <summary>
	/// Runs when the player has lost. The losing reward scales with the crowns gathered, capped at
	/// 50: 20 crowns give 0.4, so a table Jewel of 100 becomes (int)(0.4 × 100 × 0.5) = 20 and a GP
	/// of 1000 becomes (int)(0.4 × 1000 × 0.75) = 300.
	/// </summary>
	private IEnumerator ShowGameOver()
	{
		shouldShowSides = false;
		
		var stage = (ZenvonixConstants.STAGES)Data.GetLastStage();
		
		// A copy: the scaling below must not change the table's entry for the next campaign.
		CampaignReward reward = CampaignReward.Parse(ZenvonixConstants.CAMPAIGN_REWARD_LOSE[stage].ToString());
		float percent = rulers[0].AccumulatedCrown / 50f;
		if (percent > 1f) percent = 1f;
		reward.Jewel = (int)(percent * reward.Jewel * 0.5f);
		reward.GP = (int)(percent * reward.GP * 0.75f);
		Data.SaveCampaignReward(reward);
		// Campaign data is deleted before any popup shows, so reopening the game cannot resume the
		// lost campaign.
		Data.DeleteCampaignData();
		
		// The end screen waits for the running notification to finish; isEnded is set only after
		// that wait.
		while (isShowingNotif) {
			yield return null;
		}
		
		isEnded = true;
		
		clockController.HandleEndShown();
		
		ShowSidesPanel(false);
		
		// Each defeat popup is held back 3 seconds and then waits for any notification before it
		// shows.
		if (popupController.DefeatedAvailable((int)stage)) {
			yield return new WaitForSeconds(3f);
			
			while (isShowingNotif) {
				yield return null;
			}
		}
		var dialog = popupController.CheckDefeatedPopup((int)stage);
		if (dialog != null) {
			yield return new WaitForSeconds(3f);
			
			while (isShowingNotif) {
				yield return null;
			}
			
			yield return dialog;
		}
		
		var gameOver = FindObjectOfType<WorldGameOverController>();
		gameOver.Show(this);
	}
	
	/// <summary>
	/// The win reward is saved as the table stores it, the campaign data is deleted and the stage's
	/// victory count goes up.
	/// </summary>
	private IEnumerator ShowVictory()
	{
		shouldShowSides = false;
		
		var stage = (ZenvonixConstants.STAGES)Data.GetLastStage();
		
		CampaignReward reward = ZenvonixConstants.CAMPAIGN_REWARD_WIN[stage];
		Data.SaveCampaignReward(reward);
		Data.DeleteCampaignData();
		Data.IncreaseVictory(stage);
		
		while (isShowingNotif) {
			yield return null;
		}
		
		isEnded = true;
		
		ShowSidesPanel(false);
		
		WorldVictoryController victory = FindObjectOfType<WorldVictoryController>();
		victory.Show(stage);
	}
	
	/// <summary>
	/// Starts at 1, so the player's own state is ignored: victory means every AI ruler is defeated,
	/// and with a single ruler it is true at once.
	/// </summary>
	private bool CheckVictory()
	{
		for (int i = 1; i < rulers.Count; i++) {
			if (!rulers[i].IsDefeated) {
				return false;
			}
		}
		return true;
	}
	#endregion
	
	
	public event Action<Fortress, bool> CapitalClaimed;
	public event Action FortressClaimed;
	
	/// <summary>
	/// Gives the capital bonus to the current ruler, moves the fort from its old owner to the
	/// current ruler, and on the player's turn drops it from attackableForts. Connectivity is then
	/// recomputed for every living ruler, the riot is stopped, and the world is saved before the
	/// end checks.
	/// </summary>
	private void ClaimFortress(Fortress fort)
	{
		if (fort.IsCapital) {
			GetCurrentRuler().AddResources(ZenvonixConstants.CAPITAL_CLAIM_REWARD);
			if (CapitalClaimed != null) {
				CapitalClaimed(fort, IsPlayerTurn);
			}
		}
		
		if (fort.Owner > 0) { //LOSE
			rulers[fort.Owner - 1].RemoveFortress(fort);
		}
		
		rulers[playerTurn].AddFortress(fort);
		
		if (playerTurn == 0) {
			attackableForts.Remove(fort);
			if (AttackablesChanged != null) {
				AttackablesChanged(attackableForts);
			}
			rulers[0].OnPopulationChanged();
			
		}
		
		for (int i=0; i < rulers.Count; i++) {
			if (!rulers[i].IsDefeated) rulers[i].UpdateConnectedCastles();
		}
		
		fort.StopRiot();
		fort.UpdateSprite();
		
		// The camera move is started but not awaited.
		GoToFortress(fort);
		SaveWorld();
		
		if (FortressClaimed != null) {
			FortressClaimed();
		}
		
		// The player's defeat is checked before victory, so it wins out when both hold.
		if (rulers[0].IsDefeated) {
			StartCoroutine(ShowGameOver());
		}
		else if (CheckVictory()) {
			StartCoroutine(ShowVictory());
		}
	}
	
	#region BUTTONS AND TEXTS FUNCTION
	/// <summary>
	/// Affordability is checked before population, and it blinks each resource that falls short, so
	/// gold and stone can both blink. On success the unit is added, its cost is spent and the world
	/// is saved.
	/// </summary>
	public bool BuyUnit(int unitID) {
		if (!rulers[playerTurn].CanBuyUnit(unitID)) {
			Resource cost = ZenvonixConstants.UNIT_COST[unitID];
			Resource total = rulers[playerTurn].TotalResources;
			
			if (total.gold < cost.gold) topBar.BlinkGold();
			if (total.stone < cost.stone) topBar.BlinkStone();
			
			AzureSoundManager2D.PlaySFX("SFX_NextFail");
			return false;
		}
		
		if (rulers[playerTurn].IsPopulationMaxed) {
			topBar.BlinkPopulation();
			AzureSoundManager2D.PlaySFX("SFX_NextFail");
			return false;
		}
		
		rulers[playerTurn].AddNewUnit(unitID);
		rulers[playerTurn].SpendResources(ZenvonixConstants.UNIT_COST[unitID]);
		
		SaveWorld();
		
		AzureSoundManager2D.PlaySFX(ZenvonixSounds.ButtonNames[ZenvonixSounds.Button.Button1]);
		AzureSoundManager2D.PlaySFX("SFX_Extension");
		return true;
	}
	
	/// <summary>
	/// The crown cost is subtracted here after Ruler.UnlockUnit succeeds; a refusal only blinks the
	/// crown counter.
	/// </summary>
	public bool UnlockUnit(int unitID) {
		if (rulers[playerTurn].CanUnlockUnit(unitID)){
			rulers[playerTurn].UnlockUnit(unitID);
			rulers[playerTurn].Crown -= ZenvonixConstants.UNLOCK_CROWN_REQUIREMENT[unitID];
			
			SaveWorld();
			return true;
		}
		
		topBar.BlinkCrown();
		return false;
	}
	
	/// <summary>
	/// Population is checked first; any other refusal from Ruler.Revive is shown as a gold
	/// shortage.
	/// </summary>
	public bool Revive(int heroID) {
		if (rulers[playerTurn].IsPopulationMaxed) {
			topBar.BlinkPopulation();
			AzureSoundManager2D.PlaySFX("SFX_NextFail");
			return false;
		}
		
		if (rulers[playerTurn].Revive(heroID, true)) {
			SaveWorld();
			AzureSoundManager2D.PlaySFX("SFX_Revive");
			return true;
		}
		
		topBar.BlinkGold();
		AzureSoundManager2D.PlaySFX("SFX_NextFail");
		return false;
	}
	
	public void Expel(int unitID) {
		rulers[playerTurn].Expel(unitID);
		
		SaveWorld();
	}
	
	/// <summary>
	/// The cost is looked up at the current level before UpgradeUnit raises it; at level 2 the
	/// price is UNIT_UPGRADE_COST[unitID][2]. Swapping the two calls would charge the next level's
	/// price.
	/// </summary>
	public void BuyUpgrade(int unitID) {
		
		rulers[playerTurn].SpendResources(
			ZenvonixConstants.UNIT_UPGRADE_COST[unitID][rulers[playerTurn].GetCurrentUnitLevel(unitID)]);
		rulers[playerTurn].UpgradeUnit(unitID);
		
		SaveWorld();
	}
	
	/// <summary>
	/// Skill upgrade costs are keyed by the skill's ID, not the unit's, and indexed by the current
	/// skill level before the upgrade.
	/// </summary>
	public void BuyUpgradeSkill1(int unitID) {
		int skill1ID = ZenvonixData.UnitDictionary[unitID].Skill1;
		rulers[playerTurn].SpendResources(
			ZenvonixConstants.UNIT_UPGRADE_SKILL_COST[skill1ID][rulers[playerTurn].GetCurrentSkill1Level(unitID)]);
		rulers[playerTurn].UpgradeSkill1(unitID);
		
		SaveWorld();
	}
	
	public void BuyUpgradeSkill2(int unitID) {
		int skill2ID = ZenvonixData.UnitDictionary[unitID].Skill2;
		rulers[playerTurn].SpendResources(
			ZenvonixConstants.UNIT_UPGRADE_SKILL_COST[skill2ID][rulers[playerTurn].GetCurrentSkill2Level(unitID)]);
		rulers[playerTurn].UpgradeSkill2(unitID);
		
		SaveWorld();
	}
	
	/// <summary>
	/// The cost is a Resource built from the item's price and 0.
	/// </summary>
	public void BuyItem(int itemID) {

		rulers[playerTurn].SpendResources(new Resource(ZenvonixData.ItemDictionary[itemID].Price,0));
		rulers[playerTurn].AddItem(itemID);
		
		SaveWorld();
	}
	
	public Fortress GetPlayerCapital(int playerIndex) {
		return rulers[playerIndex].Capital;
	}
	
	public List<Fortress> GetFortresses() {
		return forts;
	}
	
	public List<Ruler> GetRulers() {
		return rulers;
	}
	
	/// <summary>
	/// Callers pass Owner - 1, so a neutral fort maps to null here.
	/// </summary>
	public Ruler GetRuler(int index) {
		if (index < 0) return null;
		return rulers[index];
	}
	
	public Ruler GetCurrentRuler() {
		return rulers[playerTurn];
	}
	
	/// <summary>
	/// Matches the selected fort's Owner against RulerID, so a neutral fort gives null; a fort must
	/// be selected.
	/// </summary>
	public Ruler GetRulerOfSelectedFortress()
	{
		int rulerID = selectedFortress.Owner;
		
		for (int i=0; i<rulers.Count; i++) {
			if (rulers[i].RulerID == rulerID) return rulers[i]; 
		}
		
		return null;
	}
	
	public int CurrentWeather {
		get { return clockController.CurrentWeather; }
	}
	
	public int GetFortressIndex(Fortress fort)
	{
		return forts.IndexOf(fort);
	}
	
	public int GetSelectedFortressIndex()
	{
		return forts.IndexOf(selectedFortress);
	}
	
	public bool CanAttackFortress(Fortress fort) {
		return attackableForts.Contains(fort);
	}
	
	private void UpdateConnectedCastles()
	{
		for (int i=0; i < rulers.Count; i++) {
			if (!rulers[i].IsDefeated) {
				rulers[i].UpdateConnectedCastles();
			}	
		}
	}
	#endregion
	
	
	#region TURN PROCEDURE
	public event Action<List<Fortress>> AttackablesChanged;
	public event Action<GameObject, bool> ObjectDragged;
	public event Action LoadingFinished;
	
	public TurnTransitionController turnController;
	
	private TopBarController topBar;
	private List<Ruler> rulers;
	private List<Fortress> forts;
	/// <summary>
	/// Only kept for the player: filled in StartTurn, shrunk by ClaimFortress, and saved as fort
	/// indices.
	/// </summary>
	private List<Fortress> attackableForts = new List<Fortress>();
	
	private bool isLoaded;
	public bool IsLoaded {
		get { return isLoaded; }
	}
	/// <summary>
	/// Gates the side-panel toggling in the SelectedFortress setter; it is cleared during turn
	/// changes, instant wins and endings.
	/// </summary>
	private bool shouldShowSides;
	
	/// <summary>
	/// Sets up a turn and then hands it to the player or to Act.
	/// </summary>
	private IEnumerator StartTurn()
	{
		shouldShowSides = false;
		ShowSidesPanel(false);
		
		enableInput = false;
		SelectedFortress = null;
		bool isPlayerTurn = playerTurn == 0;
		if (isPlayerTurn) {
			notifSpeed = 1f;
		}
		
		UpdateConnectedCastles();
		
		GoToCurrentRulerCapital();
		
		// The full-screen banner plays on the player's turn and on the first living AI ruler after
		// the player; later AI rulers get a short "Start turn" notification.
		bool isTransition = false;
		
		if (playerTurn == 0) {
			isTransition = true;
		}
		else {
			int current = playerTurn;
			if (current - 1 == 0) {
				isTransition = true;
			}
			else {
				int counter = 1;
				bool finish = false;
				// Walks back over defeated rulers. With four rulers and ruler 1 defeated, turn 2
				// steps back to index 0, so it gets the banner; with rulers 1 and 2 alive, turn 3
				// stops at index 2 and gets the notification. If the walk reaches index 0 and the
				// player is also defeated, no banner plays.
				while (rulers[current - counter].IsDefeated) {
					if (current - counter == 0) {
						finish = true;
						break;
					}
					counter++;
				}
				if (!finish) {
					isTransition = current - counter == 0;
				}
			}
		}
		
		if (isTransition) {
			if (NotifShown != null) {
				NotifShown(true);
			}
			yield return turnController.Show(isPlayerTurn ? "PLAYEr TUrN" : "ENEmY TUrN");
			if (NotifShown != null) {
				NotifShown(false);
			}
		}
		else {
			yield return StartCoroutine(ShowNotification("Start turn"));
		}
		
		// The clock update and any weather animation it starts happen only at the start of the
		// player's turn in an existing campaign.
		if (isPlayerTurn && Data.HasCampaign()) {
			yield return clockController.ShowAndUpdate();
			yield return weatherHighlightAnimation;
		}
		
		rulers[playerTurn].RefreshEP();
		
		if (TurnChanged != null) {
			TurnChanged(isPlayerTurn);
		}
		
		ThrowTopGUIChangedEvent(isPlayerTurn);
		
		if (isPlayerTurn) {
			// Recomputed only for the player, and before AttackablesChanged fires.
			rulers[playerTurn].GetAttackableFortress(ref attackableForts);
			if (AttackablesChanged != null) {
				AttackablesChanged(attackableForts);
			}
		}
		
		if (RulerChanged != null) {
			RulerChanged(rulers[playerTurn]);
		}
		
		// Income is shown only on the player's turn, then added and saved for every ruler.
		Resource income = rulers[playerTurn].GetIncome();
		if (isPlayerTurn) {
			yield return topBar.AnimateResources(income);
		}
		
		rulers[playerTurn].AddResources(income);
		SaveWorld();
		
		if (isPlayerTurn) {
			enableInput = true;
			shouldShowSides = true;
			ShowSidesPanel(true);
		}
		else {
			StartCoroutine(Act());
		}
	}
	
	/// <summary>
	/// Ends the current turn: on the player's turn scout reports are cleared, riots advance for
	/// every ruler's turn, and ChangeTurn picks the next ruler.
	/// </summary>
	public void NextTurn()
	{
		ThrowTopGUIChangedEvent(false);
		
		if (IsPlayerTurn) {
			shouldShowSides = false;
			ShowSidesPanel(false);
			ResetScout();
		}
		
		ProgressRiot();
		StartCoroutine(ChangeTurn());
	}
	
	/// <summary>
	/// Does nothing after the campaign has ended or when only one ruler is left. Wrapping past the
	/// last ruler raises PhaseChanged, waits for both leprechauns, returns to ruler 0 and advances
	/// the clock. A defeated next ruler is skipped through NextTurn, so riots also advance once for
	/// each skipped ruler.
	/// </summary>
	private IEnumerator ChangeTurn()
	{
		if (isEnded) yield break;
		
		enableInput = false;
		
		int counter = 0;
		for (int i=0; i < rulers.Count; i++) {
			if (!rulers[i].IsDefeated) counter++;
		}
		
		if (counter > 1) {
			playerTurn ++;
			if (playerTurn >= rulers.Count) {
				if (PhaseChanged != null) {
					PhaseChanged();
				}
				
				while (waiting) { 
					yield return null;
				}
				while (waitingTutorial) {
					yield return null;
				}
				
				playerTurn = 0;
				
				clockController.ProgressClock();
			}
			
			if (rulers[playerTurn].IsDefeated) {
				NextTurn();
			}
			else if (!isEnded) {
				StartCoroutine(StartTurn());
			}
		}
	}
	#endregion
	
	
	#region COMPUTER CONTROLLER
	/// <summary>
	/// The AI attacks while it has at least 3 EP and stops when TryAttack gives null. If an attack
	/// will load the battle scene, the rest of the turn is skipped here; once the map loads again,
	/// LoadWorld runs Act again for this ruler.
	/// </summary>
	private IEnumerator Act() {
		Ruler AI = rulers[playerTurn];
		ZenvonixAI.BeginAI(AI);
		
		bool isTutorial = !Data.IsFinishedTutorial();
		
		bool isChangingScene = false;
		
		// Units are taken out of every fort before attacking and assigned again by AssignDefense
		// at the end, except in the tutorial.
		AI.UnassignAllUnits();
		
		while(AI.EP >=  3) {
			AttackRequest req = isTutorial ? ZenvonixAI.TryAttackTutorial() : ZenvonixAI.TryAttack();
			
			if (req == null) break;
			
			if (req.isPlayerInvolved && !req.target.IsEmpty) {
				isChangingScene = true;
			}
			
			while(isUpgradingFortress) {
				yield return new WaitForSeconds(0.1f);
			}
			
			// The riot's 2 EP and the attack's 3 come from the same pool.
			if (ObscuredPrefs.GetBool("nfuad") &&
				AI.EP >= 5 &&
			    req.target.Owner != 0 &&
			    !req.target.IsEmpty && AzureRNG.FlipCoin()) {
				// Runs only when a stored flag read through ObscuredPrefs is set, the AI has 5 EP
				// or more, and the target is owned and holds units, and then only on a coin flip.
				yield return StartCoroutine(DoRiot(req.target));
			}
			
			yield return StartCoroutine(ProcessAttackRequest(req));
		}
		
		if (!isEnded && !isChangingScene) {
			if (ObscuredPrefs.GetBool("kanxy") && AI.EP >= 3 && AzureRNG.FlipCoin())
			{
				// Possible targets are forts owned by another ruler that hold units;
				// IsOwnedBy(playerTurn + 1) matches the RulerID given as index + 1 in
				// GenerateRulers.
				var list = forts.Where(f => !f.IsOwnedBy(playerTurn + 1) && !f.IsEmpty && !f.IsOwnedBy(0)).ToList();
				if (list != null && list.Count > 0)
				{
					yield return StartCoroutine(DoAssassinate(list[AzureRNG.PickRandomIndex(list.Count)]));
				}
			}
			
			// Counts down from the remaining EP: each step skips on a coin flip, otherwise sends a
			// random one of the two heroes on a quest, and the loop ends at the first refusal.
			int x = AI.EP;
			while (x >= 1) {
				if (AzureRNG.FlipCoin()) {
					x--;
					continue;
				}
				
				int heroID = AzureRNG.FlipCoin() ? AI.Hero1ID : AI.Hero2ID;
				
				if (!questController.GoQuestAI(heroID, AI)) break; //if cannot go then nop
				
				x--;
			}
			
			AI.UnassignAllUnits();
			
			if (!isTutorial) {
				ZenvonixAI.AssignDefense();
			}
			
			while(isUpgradingFortress) {
				yield return new WaitForSeconds(0.1f);
			}
			
			ZenvonixAI.EndAI();
			
			NextTurn();
		}
	}
	#endregion
	
	private STATE state;
	public enum STATE {
		NORMAL,
		ARRANGE,
		INVADE,
		ATTACK,
		SCOUT,
		RIOT,
		ASSASSINATE,
	}
	
	/// <summary>
	/// StateChanged fires even when the new state equals the current one.
	/// </summary>
	public void ChangeState(STATE newState)
	{
		state = newState;
		if (StateChanged != null) {
			StateChanged(state);
		}
	}
	
	public WorldOpeningController opening;
	
	#region CAMERA MOVEMENT + INPUT READER
	/// <summary>
	/// Clamps the camera so the view stays inside the map: the limit is half the map size minus
	/// half the view size. A 2000x1200 map with orthographic size 300 at 16:9 gives deltas (1000,
	/// 600), a half-width of 533.3 and limits x ±466.7, y ±300. The limits are symmetric about the
	/// world origin, so the map is taken to be centred there.
	/// </summary>
	private void AdjustCamera()
	{
		aspectRatio = (float)Screen.width / (float)Screen.height;
		deltas.x = (bottomRight.position.x - topLeft.position.x) * 0.5f;
		deltas.y = (topLeft.position.y - bottomRight.position.y) * 0.5f;
		
		float x = mainCamera.orthographicSize * aspectRatio;
		boundary.x = deltas.x - x;
		boundary.y = deltas.y - mainCamera.orthographicSize;
		
		Vector3 currentPos = mainCamera.transform.position;
		if (currentPos.x < -boundary.x) {
			currentPos.x = -boundary.x;
		}
		else if (currentPos.x > boundary.x) {
			currentPos.x = boundary.x;
		}
		
		if (currentPos.y < -boundary.y) {
			currentPos.y = -boundary.y;
		}
		else if (currentPos.y > boundary.y) {
			currentPos.y = boundary.y;
		}
		
		mainCamera.transform.position = currentPos;
	}
	
	/// <summary>
	/// Ignored while a notification shows; StartGoToCapital waits one frame and then selects the
	/// player's capital, which also centres the camera and gives the castle sound its fort type.
	/// </summary>
	public void GoToCapital()
	{
		if (!isShowingNotif) {
			StartCoroutine(StartGoToCapital());
		}
	}
	
	private IEnumerator StartGoToCapital()
	{
		yield return null;
		HighlightFortress(GetPlayerCapital(0));
		AzureSoundManager2D.PlaySFX(ZenvonixSounds.CastleSounds[selectedFortress.type]);
	}
	
	public void GoToCurrentRulerCapital() {
		GoToFortress(GetPlayerCapital(playerTurn));
	}
	
	private void HighlightFortress(Fortress fort) {
		SelectedFortress = fort;
		CenterCamera(selectedFortress.transform.position);
	}
	
	/// <summary>
	/// Returns null when the camera is already there or a move is already under way, and yielding
	/// null waits one frame.
	/// </summary>
	public Coroutine GoToFortress(Fortress fort) {
		return CenterCamera(fort.transform.position);
	}
	
	/// <summary>
	/// Centres on the average position of every fort in the region.
	/// </summary>
	public Coroutine GoToRegion(int region) {
		var e = forts.Where(f => f.Region == region);
		Vector3 center = Vector3.zero;
		foreach (var x in e) {
			center += x.transform.position;
		}
		center /= e.Count();
		
		return CenterCamera(center);
	}
	
	public void RehighlightFortress()
	{
		if (selectedFortress != null) {
			HighlightFortress(selectedFortress);
		}
	}
	
	/// <summary>
	/// The clamped target is found by placing the camera at pos, running AdjustCamera and reading
	/// the result, then putting the camera back. If a move is already running, the new start and
	/// target and the reset cameraT retarget it, and this call returns null.
	/// </summary>
	public Coroutine CenterCamera(Vector3 pos) {
		startingPosCamera = mainCamera.transform.position;
		mainCamera.transform.position = pos;
		AdjustCamera();
		targetPosCamera = mainCamera.transform.position;
		
		mainCamera.transform.position = startingPosCamera;
		
		if (startingPosCamera != targetPosCamera) {
			cameraT = 0f;
			if (!isCameraMoving) {
				return StartCoroutine(MoveCamera(pos));
			}
		}
		return null;
	}
	
	private bool isCameraMoving;
	public bool IsCameraMoving {
		get { return isCameraMoving; }
	}
	
	private Vector3 startingPosCamera;
	private Vector3 targetPosCamera;
	private float cameraT;
	public AnimationCurve cameraCurve;
	
	private IEnumerator MoveCamera(Vector3 pos)
	{
		isCameraMoving = true;
		float duration = CAMERA_MOVE_DURATION;
		while (cameraT < duration) {
			cameraT += Time.deltaTime;
			if (cameraT > duration) {
				cameraT = duration;
			}
			
			// cameraCurve shapes the move between the start and target stored by CenterCamera; the
			// coroutine reads those fields every frame, which is what lets a later call retarget
			// it.
			mainCamera.transform.position = Vector3.Lerp(startingPosCamera, targetPosCamera, cameraCurve.Evaluate(cameraT / duration));
		
			yield return null;
		}
		
		isCameraMoving = false;
	}
	
	/// <summary>
	/// Drag state shared by every panning state in Update; a release resets totalTouchDistance and
	/// isDragging.
	/// </summary>
	private float totalTouchDistance;
	private bool isDragging;
	private Vector3 lastMousePos;
	private GameObject lastObject;
	
	/// <summary>
	/// Every state but ARRANGE follows the same pattern: a press over GUI does nothing, otherwise
	/// it starts a drag and remembers the fortress under the finger (hits on the overlay layer are
	/// not remembered); dragging pans the map and cancels the tap once past the tolerance; a
	/// release acts only on the fort that was pressed and only when not over GUI.
	/// </summary>
	private void Update()
	{
		if (!enableInput) return;
		
		Vector3 tap = InputHelper.TapPosition;
	
	switch (state)
	{
		case STATE.NORMAL :
			if (InputHelper.IsTapping) {
				// A press that hits the GUI layer does nothing, so world input never starts under
				// a GUI widget.
				if (Physics.Raycast(HUDCamera.ScreenPointToRay(tap), 200f, guiLayerMask)) {}
				else {
					isDragging = true;
					lastMousePos = tap;
					RaycastHit hit;
					if (Physics.Raycast(mainCamera.ScreenPointToRay(tap), out hit, 200f, fortressLayerMask | overlayLayerMask)) {
						var o = hit.collider.gameObject;
						if (o.layer == fortressLayer) {
							lastObject = o;
						}
					}
				}
			}
			else if (InputHelper.IsDragging) {
				if (isDragging && tap != lastMousePos) {
					Vector3 deltaMove = tap - lastMousePos;
					// Both axes divide by screen height: on a 640-pixel-high screen a 64-pixel
					// move pans 64 / 640 × 320 = 32 world units.
					deltaMove.x = (deltaMove.x / screenVector.y) * normalLength;
					deltaMove.y = (deltaMove.y / screenVector.y) * normalLength;
					mainCamera.transform.position -= deltaMove;
					totalTouchDistance += deltaMove.magnitude;
					
					// In NORMAL a drag past the tolerance also clears the current selection.
					if (totalTouchDistance > touchToleranceDistance) {
						if (lastObject != null) {
							lastObject = null;
						}
						if (SelectedFortress != null) {
							SelectedFortress = null;
						}
					}
					
					AdjustCamera();
					
					lastMousePos = tap;
				}
				
			}
			else if (InputHelper.IsReleasing) {
				RaycastHit hit;
				if (!Physics.Raycast(HUDCamera.ScreenPointToRay(tap), 200f, guiLayerMask) && 
				    Physics.Raycast(mainCamera.ScreenPointToRay(tap), out hit, 200f, fortressLayerMask | overlayLayerMask)) {
					var o = hit.collider.gameObject;
					
					// Releasing on the same fort that was pressed selects it; releasing on another
					// fort or overlay clears the selection, and releasing over nothing leaves it
					// as it is.
					if (o == lastObject) {
						var e = o.GetComponent<Fortress>();
						HighlightFortress(e);
						e.Squish();
						AzureSoundManager2D.PlaySFX(ZenvonixSounds.CastleSounds[selectedFortress.type]);
					}
					else {
						SelectedFortress = null;
					}
				}
				
				isDragging = false;
				totalTouchDistance = 0f;
			}
			break;

		// The selected fort opens its formation with true; any other tapped fort becomes the
		// target and its enemies are shown, whether or not it is in enemyNeighbors.
		case STATE.INVADE :
			if (InputHelper.IsTapping) {
				if (Physics.Raycast(HUDCamera.ScreenPointToRay(tap), 200f, guiLayerMask)) {}
				else {
					isDragging = true;
					lastMousePos = tap;
					RaycastHit hit;
					if (Physics.Raycast(mainCamera.ScreenPointToRay(tap), out hit, 200f, fortressLayerMask | overlayLayerMask)) {
						var o = hit.collider.gameObject;
						if (o.layer == fortressLayer) {
							lastObject = o;
						}
					}
				}
			}
			else if (InputHelper.IsDragging) {
				if (isDragging && tap != lastMousePos) {
					Vector3 deltaMove = tap - lastMousePos;
					deltaMove.x = (deltaMove.x / screenVector.y) * normalLength;
					deltaMove.y = (deltaMove.y / screenVector.y) * normalLength;
					mainCamera.transform.position -= deltaMove;
					totalTouchDistance += deltaMove.magnitude;
					
					if (totalTouchDistance > touchToleranceDistance) {
						lastObject = null;
					}
					
					AdjustCamera();
					
					lastMousePos = tap;
				}
				
			}
			else if (InputHelper.IsReleasing) {
				RaycastHit hit;
				if (!Physics.Raycast(HUDCamera.ScreenPointToRay(tap), 200f, guiLayerMask) && 
				    Physics.Raycast(mainCamera.ScreenPointToRay(tap), out hit, 200f, fortressLayerMask | overlayLayerMask)) {
					var o = hit.collider.gameObject;
					
					if (o == lastObject) {
						var e = o.GetComponent<Fortress>();
						if (e == selectedFortress) {
							formationController.ShowUnits(e, true);
						} else {
							targetFortress = e;
							EnemyInfoController.ShowEnemies(e);
						}
					}
				}
				
				isDragging = false;
				totalTouchDistance = 0f;
			}
			break;
		
			// No panning here: a press reports the battle position or character under the finger
			// through ObjectDragged, and a release reports the battle position it ends on, or
			// null.
			case STATE.ARRANGE:
				if (InputHelper.IsTapping) {
					RaycastHit hit;
					if (Physics.Raycast(HUDCamera.ScreenPointToRay(tap), out hit, 200f, positionLayerMask | characterLayerMask)) {
						if (ObjectDragged != null) {
							ObjectDragged(hit.collider.gameObject, true);
						}
					}
				}
				else if (InputHelper.IsReleasing) {
					RaycastHit hit;
					if (Physics.Raycast(HUDCamera.ScreenPointToRay(tap), out hit, 200f, positionLayerMask )) {
						if (ObjectDragged != null) {
							ObjectDragged(hit.collider.gameObject, false);
						}
					}
					else {
						if (ObjectDragged != null) {
							ObjectDragged(null, false);
						}
					}
				}
				break;
			
			case STATE.SCOUT :
				if (InputHelper.IsTapping) {
					if (Physics.Raycast(HUDCamera.ScreenPointToRay(tap), 200f, guiLayerMask)) {}
					else {
						isDragging = true;
						lastMousePos = tap;
						RaycastHit hit;
						if (Physics.Raycast(mainCamera.ScreenPointToRay(tap), out hit, 200f, fortressLayerMask | overlayLayerMask)) {
							var o = hit.collider.gameObject;
							if (o.layer == fortressLayer) {
								lastObject = o;
							}
						}
					}
				}
				else if (InputHelper.IsDragging) {
					if (isDragging && tap != lastMousePos) {
						Vector3 deltaMove = tap - lastMousePos;
						deltaMove.x = (deltaMove.x / screenVector.y) * normalLength;
						deltaMove.y = (deltaMove.y / screenVector.y) * normalLength;
						mainCamera.transform.position -= deltaMove;
						totalTouchDistance += deltaMove.magnitude;
						
						if (totalTouchDistance > touchToleranceDistance) {
							lastObject = null;
						}
						
						AdjustCamera();
						
						lastMousePos = tap;
					}
					
				}
				else if (InputHelper.IsReleasing) {
					RaycastHit hit;
					if (!Physics.Raycast(HUDCamera.ScreenPointToRay(tap), 200f, guiLayerMask) && 
					    Physics.Raycast(mainCamera.ScreenPointToRay(tap), out hit, 200f, fortressLayerMask | overlayLayerMask)) {
						var o = hit.collider.gameObject;
						
						if (o == lastObject) {
							var fort = o.GetComponent<Fortress>();
							// A scouted fort shows its units at no cost; otherwise scouting needs
							// 1 EP from the player, rulers[0].
							if (fort.IsScouted) {
								formationController.ShowUnits(fort, false);
							}
							else {
								if (rulers[0].EP < 1) {
									AzureSoundManager2D.PlaySFX("SFX_NextFail");
									hintController.Show(HintPanelController.HINT.MARCH_NO_EP);
								}
								else {
									AzureSoundManager2D.PlaySFX("SFX_Extension");
									StartCoroutine(DoScout(fort));
								}
							}
						}
					}
					
					isDragging = false;
					totalTouchDistance = 0f;
				}
				break;
			case STATE.RIOT:
				if (InputHelper.IsTapping) {
					if (Physics.Raycast(HUDCamera.ScreenPointToRay(tap), 200f, guiLayerMask)) {}
					else {
						isDragging = true;
						lastMousePos = tap;
						RaycastHit hit;
						if (Physics.Raycast(mainCamera.ScreenPointToRay(tap), out hit, 200f, fortressLayerMask | overlayLayerMask)) {
							var o = hit.collider.gameObject;
							if (o.layer == fortressLayer) {
								lastObject = o;
							}
						}
					}
				}
				else if (InputHelper.IsDragging) {
					if (isDragging && tap != lastMousePos) {
						Vector3 deltaMove = tap - lastMousePos;
						deltaMove.x = (deltaMove.x / screenVector.y) * normalLength;
						deltaMove.y = (deltaMove.y / screenVector.y) * normalLength;
						mainCamera.transform.position -= deltaMove;
						totalTouchDistance += deltaMove.magnitude;
						
						if (totalTouchDistance > touchToleranceDistance) {
							lastObject = null;
						}
						
						AdjustCamera();
						
						lastMousePos = tap;
					}
				}
				else if (InputHelper.IsReleasing) {
					RaycastHit hit;
					if (!Physics.Raycast(HUDCamera.ScreenPointToRay(tap), 200f, guiLayerMask) && 
					    Physics.Raycast(mainCamera.ScreenPointToRay(tap), out hit, 200f, fortressLayerMask | overlayLayerMask)) {
						var o = hit.collider.gameObject;
						
						if (o == lastObject) {
							var fort = o.GetComponent<Fortress>();
							// A riot needs 2 EP from the player; the fort is not checked against
							// the highlighted targets here.
							if (rulers[0].EP < 2) {
								AzureSoundManager2D.PlaySFX("SFX_NextFail");
								hintController.Show(HintPanelController.HINT.MARCH_NO_EP);
							}
							else {
								AzureSoundManager2D.PlaySFX("SFX_Extension");
								StartCoroutine(DoRiot(fort));
							}
						}
					}
					
					isDragging = false;
					totalTouchDistance = 0f;
				}
				break;
			case STATE.ASSASSINATE:
				if (InputHelper.IsTapping) {
					if (Physics.Raycast(HUDCamera.ScreenPointToRay(tap), 200f, guiLayerMask)) {}
					else {
						isDragging = true;
						lastMousePos = tap;
						RaycastHit hit;
						if (Physics.Raycast(mainCamera.ScreenPointToRay(tap), out hit, 200f, fortressLayerMask | overlayLayerMask)) {
							var o = hit.collider.gameObject;
							if (o.layer == fortressLayer) {
								lastObject = o;
							}
						}
					}
				}
				else if (InputHelper.IsDragging) {
					if (isDragging && tap != lastMousePos) {
						Vector3 deltaMove = tap - lastMousePos;
						deltaMove.x = (deltaMove.x / screenVector.y) * normalLength;
						deltaMove.y = (deltaMove.y / screenVector.y) * normalLength;
						mainCamera.transform.position -= deltaMove;
						totalTouchDistance += deltaMove.magnitude;
						
						if (totalTouchDistance > touchToleranceDistance) {
							lastObject = null;
						}
						
						AdjustCamera();
						
						lastMousePos = tap;
					}
				}
				else if (InputHelper.IsReleasing) {
					RaycastHit hit;
					if (!Physics.Raycast(HUDCamera.ScreenPointToRay(tap), 200f, guiLayerMask) && 
					    Physics.Raycast(mainCamera.ScreenPointToRay(tap), out hit, 200f, fortressLayerMask | overlayLayerMask)) {
						var o = hit.collider.gameObject;
						
						if (o == lastObject) {
							var fort = o.GetComponent<Fortress>();
							// An assassination needs 3 EP from the player.
							if (rulers[0].EP < 3) {
								AzureSoundManager2D.PlaySFX("SFX_NextFail");
								hintController.Show(HintPanelController.HINT.MARCH_NO_EP);
							}
							else {
								AzureSoundManager2D.PlaySFX("SFX_Extension");
								StartCoroutine(DoAssassinate(fort));
							}
						}
					}
					
					isDragging = false;
					totalTouchDistance = 0f;
				}
				break;
		}
	}
	#endregion
}
