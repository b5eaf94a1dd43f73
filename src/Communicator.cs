using UnityEngine;
using System.Collections.Generic;
using System;

[AddComponentMenu("Bridge/Communicator")]
public class Communicator : MonoBehaviour
{
	private static Communicator instance;
	
	/// <summary>
	/// The first call builds the object from the _Communicator prefab and then loads the save.
	/// Without a save, items would stay null, so an empty dictionary is made here.
	/// </summary>
	public static void CheckInstance()
	{
		if (!instance) {
			GameObject pref = Instantiate(Resources.Load("Prefabs/_Communicator", typeof(GameObject))) as GameObject;
			pref.name = "_Communicator";
			instance = pref.GetComponent<Communicator>();
			instance.Load();

            if (instance.items == null) {
                instance.items = new Dictionary<int, int>();
            }
		}
	}
	
	/// <summary>
	/// Every static property goes through here, so reading or writing any of them may create the
	/// prefab and load the save.
	/// </summary>
	private static Communicator Instance
	{
		get {
			Communicator.CheckInstance();
			return instance;
		}
	}
	
	//Those with "public" modifier are the data that can be accessed by other elements of the game.
	
	//The current battle mode
	public enum GameMode{
		/// <summary>
		/// Save stores the mode as its int value, so reordering these members changes what old
		/// saves load as.
		/// </summary>
		Campaign,
		Quest,
		Dungeon,
		PVP
	};


    #region Variables

    //True if it is an isolated mission
    private bool isolated = false;


    //Items both for allied and enemy character
    private Dictionary<int, int> items;

    //If true, the ally would use items at battle
    private bool aiCanUseItem = true;

    //If true, the battle would start with a dialog where the player can arrange their team
    private bool aiCanOrganize = true;
	
    private GameMode mode = GameMode.Campaign;//The mode of the game

    private bool shouldGoToPVP = false;

    public static bool AICanUseItem {
        get { return Instance.aiCanUseItem; }
        set { Instance.aiCanUseItem = value; }
    }

    public static bool AICanOrganize
    {
        get { return Instance.aiCanOrganize; }
        set { Instance.aiCanOrganize = value; }
    }


    #endregion
    #region Campaign

    //The fortress index for campaign
    private int fortressIndex = -1;
    private int fortressIndexAttacker = -1; //Only used in the secret campaign

    //The fortress level to be changed
    private int fortressLevel = 1;

    //The fortress type (will be used to change the battle background image)
    private FORTRESS_TYPE fortressType = FORTRESS_TYPE.CAPITAL;

    public static int FortressIndex
    {
        get { return Instance.fortressIndex; }
        set { Instance.fortressIndex = value; }
    }

    public static int FortressIndexAttacker
    {
        get { return Instance.fortressIndexAttacker; }
        set { Instance.fortressIndexAttacker = value; }
    }

    public static int FortressLevel
    {
        get { return Instance.fortressLevel; }
        set { Instance.fortressLevel = value; }
    }

    public static FORTRESS_TYPE FortressType
    {
        get { return Instance.fortressType; }
        set { Instance.fortressType = value; }
    }
    #endregion
    #region Campaign,Dungeon,PVP
    
    //Is an isolated mission
    public static bool Isolated {
        get { return Instance.isolated; }
        set { Instance.isolated = value; }
    }

    //Whether the ally is attacking (only for PVP)
    private bool isAttacking = true;
    public static bool IsAttacking
    {
        get { return Instance.isAttacking; }
        set { Instance.isAttacking = value; }
    }

    //The mode of the game
    public static GameMode Mode{
		set{Instance.mode = value;}
	}

    //The enemy team (the string is a value of intArrayTag)
    private string rivalTeam = "9:0|10:0|1:0|2:0";
    //The enemy bonus (the string is a value of floatArrayTag)
    private string rivalBonus = "HP:0|DMG:0|EVA:0|ACC:0";

    public static string RivalTeam {
        get { return Instance.rivalTeam; }
        set { Instance.rivalTeam = value; }
    }

    public static string RivalBonus
    {
        get { return Instance.rivalBonus; }
        set { Instance.rivalBonus = value; }
    }

    //The player's team (the string is a value of intTableArrayTag)
    private string playerTeam = "24:0|13:4|16:20|15:16";

    public static string PlayerTeam {
        get { return Instance.playerTeam; }
        set { Instance.playerTeam = value; }
    }

    public static bool ShouldGoToPVP
    {
        get { return Instance.shouldGoToPVP; }
        set { Instance.shouldGoToPVP = value; }
    }
    #endregion
    #region Quest

    //The quest id for quest
    private int questID = -1;

    //The quest level for quest
    private int questLevel = -1;

    public static int QuestID
    {
        get { return Instance.questID; }
        set { Instance.questID = value; }
    }

    public static int QuestLevel
    {
        get { return Instance.questLevel; }
        set { Instance.questLevel = value; }
    }

    //Whether the current battle mode is quest
    public static bool IsQuesting {
		get{return Instance.mode == GameMode.Quest;}
	}

    #endregion
    #region Campaign

    //Whether the current battle mode is campaign
    public static bool IsCampaign {
		get{return Instance.mode == GameMode.Campaign;}
	}

    #endregion
    #region Dungeon

    //Whether the current battle mode is dungeon
    public static bool IsDungeon {
		get{return Instance.mode == GameMode.Dungeon;}
	}

    #endregion
    #region PVP

    //Whether the current battle mode is PVP
    public static bool IsPVP {
		get{return Instance.mode == GameMode.PVP;}
	}

    #endregion 
    #region Map

    //The current weather index
    private int currentWeather = 1;

    //The current region index
    private int currentRegion = 1;

	
	public static int CurrentWeather{
		get{return Instance.currentWeather;}
        set { Instance.currentWeather = value; }
	}

    //The current region
    public static int CurrentRegion
    {
        get { return Instance.currentRegion; }
        set { Instance.currentRegion = value; }
    }

    #endregion
    #region ---Character


    /// <summary>
    /// Not saved. Null until something assigns it.
    /// </summary>
    private List<Character> allies;

    public static List<Character> Allies {
		get { return Instance.allies; }
		set { Instance.allies = value; }
	}

    private List<Character> enemies;
    public static List<Character> Enemies {
		get { return Instance.enemies; }
		set { Instance.enemies = value; }
	}

    public static Dictionary<int, int> Items {
        get { return Instance.items; }
        set { Instance.items = value; }
    }
    #endregion

    #region ---Equipment

    private HeroPair allyHero1;

    private HeroPair allyHero2;

    private HeroPair enemyHero1;

    private HeroPair enemyHero2;

    /// <summary>
    /// Sets the ally hero pair.
    /// </summary>
    /// <param name="hero1">Hero1.</param>
    /// <param name="hero2">Hero2.</param>
    public static void SetAllyHeroPair(HeroPair hero1, HeroPair hero2)
    {
        Instance.allyHero1 = hero1;
        Instance.allyHero2 = hero2;
    }

    /// <summary>
    /// Sets the enemy hero pair.
    /// </summary>
    /// <param name="hero1">Hero1.</param>
    /// <param name="hero2">Hero2.</param>
    public static void SetEnemyHeroPair( HeroPair hero1, HeroPair hero2)
    {
        Instance.enemyHero1 = hero1;
        Instance.enemyHero2 = hero2;
    }

    /// <summary>
    /// Returns 0 when unitID matches neither ally hero. If both heroes share the id, the first one
    /// wins.
    /// </summary>
    public static int GetEquipmentAlly(int unitID)
    {
        if (unitID == Instance.allyHero1.heroID) {
            return Instance.allyHero1.equipID;

        } else if (unitID == Instance.allyHero2.heroID) {
            return Instance.allyHero2.equipID;
        }
        return 0;
    }

    /// <summary>
    /// Returns 0 when unitID matches neither enemy hero.
    /// </summary>
    public static int GetEquipmentEnemy(int unitID)
    {
        if (unitID == Instance.enemyHero1.heroID) {
            return Instance.enemyHero1.equipID;
        } else if (unitID == Instance.enemyHero2.heroID) {
            return Instance.enemyHero2.equipID;
        }
        return 0;
    }

    #endregion
    #region --- Static Functions

    public static void SaveData()
    {
        Instance.Save();
    }
    #endregion

    //--- Save & Load
    private void Save() {
        string itemKeys = string.Empty;
        // A dictionary's Keys and Values enumerate in matching order, so index i pairs each key
        // with its value.
        List<int> keys = new List<int>(Items.Keys);
        List<int> values = new List<int>(Items.Values);
        for (int i = 0; i < items.Values.Count; ++i) {
            // Items are written as "key|value" joined by "</it>". Load splits with
            // Tag.ItemSeparator and Tag.ItemKeyValueSeparator, so those must hold the same text
            // for items to come back.
            itemKeys += keys[i] + "|" + values[i] + ((i == Items.Values.Count - 1) ? string.Empty : "</it>");
        }
        string communicatorSave = fortressIndex + "#" + isolated + "#" + isAttacking + "#" +  currentWeather + "#" + itemKeys + "#" + fortressLevel + "#" 
            + (int)fortressType + "#" + (int)mode + "#" + questID + "#" + questLevel + "#" + fortressIndexAttacker;
        Data.SaveCommunicator(communicatorSave);
    }

    /// <summary>
    /// With no save, the defaults stay and items is left null. A save such as
    /// "-1#False#True#1#3|2&lt;/it&gt;5|1#1#0#0#-1#-1#-1" restores items {3:2, 5:1}. Fewer than 11
    /// parts, or a non-numeric part, throws.
    /// </summary>
    private void Load() {
        string data = Data.LoadCommunicator();
        if (data != null) {
            string[] raw = data.Split('#');
            fortressIndex = int.Parse(raw[0]);
            isolated = bool.Parse(raw[1]);
            isAttacking = bool.Parse(raw[2]);
            currentWeather = int.Parse(raw[3]);
            fortressLevel = int.Parse(raw[5]);
            fortressType = (FORTRESS_TYPE)(int.Parse(raw[6]));
            mode = (GameMode)(int.Parse(raw[7]));
            questID = int.Parse(raw[8]);
            questLevel = int.Parse(raw[9]);
            fortressIndexAttacker = int.Parse(raw[10]);
            items = new Dictionary<int, int>();
            string[] itemRaws = raw[4].Split(Tag.ItemSeparator, StringSplitOptions.None);
            // Parts that don't split into exactly two, such as the empty string left by an empty
            // item list, are skipped. A repeated key throws.
            for (int i = 0; i < itemRaws.Length; i++) {
                string[] itemRaw = itemRaws[i].Split(Tag.ItemKeyValueSeparator, StringSplitOptions.None);
                if (itemRaw.Length == 2) {
                    items.Add(int.Parse(itemRaw[0]), int.Parse(itemRaw[1]));
                }
            }
        }
    }

    #region --- MONO Methods
    /// <summary>
    /// The first instance survives scene loads. Any later copy, such as one placed in a scene,
    /// destroys itself.
    /// </summary>
    private void Awake()
    {
        if (!instance){
            instance = this;
            DontDestroyOnLoad(gameObject);
        } else {
            if(instance != this){
                Destroy(gameObject);
            }
        }
    }

    // Use this for initialization
    private void Start()
    {

    }

    
    #endregion
}
