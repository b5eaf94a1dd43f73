/*
 * Keeps the player's persistent currencies (emerald, sapphire, medal), experience and equipment
 * inventory as a single scene-level instance. The four counters are held in encoded string form:
 * the getters decode them and the setters re-encode them, each with its own index. Changes to
 * emerald, sapphire and medal raise static events from their setters. Every currency and inventory
 * change is written through the Data class. Experience is compared against the rank table to give
 * the rank, its title and its stat bonus. Equipment amounts per ID live in a dictionary that
 * fusion and box-opening methods update.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

[AddComponentMenu("Persistent/PlayerController")]
public class PlayerController : MonoBehaviour
{
    static PlayerController instance;
	
	// VARIABLES
	// Private variables
	#region Private Variables
	Dictionary <int,Equipment> eqInventory;
	/// <summary>
	/// Each counter is decoded and parsed to int on every read, so reading a property repeatedly
	/// decodes it each time.
	/// </summary>
	ObscuredString emerald;
	ObscuredString sapphire;
	ObscuredString exp;
	ObscuredString medal;
	#endregion

	#region Public Variables
	public static PlayerController Instance {
		get{return instance;}
	}

	public int Emerald {
		get {return int.Parse(AzureMagic.RevertMagicASCII(emerald,0,true));}
		set
		{
			emerald = AzureMagic.MagicASCIIString(value.ToString(),0,true);
			// The event receives the value decoded back from storage, not the raw argument.
			ThrowEmeraldChangedEvent(Emerald);
		}
	}

	public int Sapphire {
		get{return int.Parse(AzureMagic.RevertMagicASCII(sapphire,1,true));}
		set
		{
			sapphire = AzureMagic.MagicASCIIString(value.ToString(),1,true);
			ThrowSapphireChangedEvent(Sapphire);
		}
	}

	public int EXP {
		get{return int.Parse(AzureMagic.RevertMagicASCII(exp,2,true));}
		set
		{
			// Unlike the other counters, this setter raises no event; AddExp and LoadEXP raise
			// theirs explicitly.
			exp = AzureMagic.MagicASCIIString(value.ToString(),2,true);
		}
	}
	
	public int Medal {
		get{return int.Parse(AzureMagic.RevertMagicASCII(medal,3,true));}
		set
		{
			medal = AzureMagic.MagicASCIIString(value.ToString(),3,true);
			ThrowMedalChangedEvent(Medal);
		}
	}
	#endregion

	public static event System.Action<int> EXPChanged;
	void ThrowEXPChangedEvent(int currentEXP)
	{if(EXPChanged!=null){EXPChanged(currentEXP);}}
	public static event System.Action<int> EXPLoaded;
	void ThrowEXPLoadedEvent(int currentEXP)
	{if(EXPLoaded!=null){EXPLoaded(currentEXP);}}
	public static event System.Action<int> EmeraldChanged;
	void ThrowEmeraldChangedEvent(int currEmerald)
	{if(EmeraldChanged!=null){EmeraldChanged(currEmerald);}}
	public static event System.Action<int> SapphireChanged;
	void ThrowSapphireChangedEvent(int sapp)
	{if(SapphireChanged!=null){SapphireChanged(sapp);}}
	public static event System.Action<int> MedalChanged;
	void ThrowMedalChangedEvent(int currMedal)
	{if(MedalChanged!=null){MedalChanged(currMedal);}}
	//Methods
	//Jewel(Emerald and Sapphire), Medal and EXP
	public void AddEmerald(int amount)
	{
		int final = Emerald + amount;
		Emerald = final;
		Data.SaveEmerald ( final );
	}

	public bool ReduceEmerald(int amount)
	{
		// Returns false and changes nothing when the balance is short, for example 50 emeralds
		// with a request of 80.
		if(Emerald < amount) return false;
		int final = Emerald - amount;
		Emerald = final;
		Data.SaveEmerald ( final );
		return true;
	}

	public bool CanReduceEmerald(int amount)
	{
		if(Emerald >= amount) return true; else return false;
	}

	public void AddSapphire(int amount)
	{
		int final = Sapphire + amount;
		Sapphire = final;
		Data.SaveSapphire ( final );
	}

	public bool ReduceSapphire(int amount)
	{
		if(Sapphire < amount) return false;
		int final = Sapphire - amount;
		Sapphire = final;
		Data.SaveSapphire ( final );
		return true;
	}

	public bool CanReduceSapphire(int amount)
	{
		if(Sapphire >= amount) return true; else return false;
	}

	public void AddMedal(int amount)
	{
		Medal += amount;
		Data.SaveMedal ( Medal );
	}

	public void ReduceMedal(int amount)
	{
		// The subtraction goes through the setter, so MedalChanged can fire with a negative value
		// before the clamp sets it again and fires a second time.
		Medal -= amount;
		if(Medal<0) Medal = 0;
		Data.SaveMedal ( Medal );
	}

	public void AddExp(int amount)
	{
		EXP += amount;
		Data.SaveEXP ( EXP );
		ThrowEXPChangedEvent(EXP);
	}

	//Bonus Methods
	//Experience
	public RankBonus GetRankBonus()
	{
		RankBonus result = new RankBonus();

		// The loop stops at the first rank whose RequiredEXP exceeds the current EXP, so the
		// result is correct only if ranks enumerate in ascending threshold order. With thresholds
		// 0, 100 and 500 and an EXP of 250, it keeps the second rank's bonus.
		foreach(RankData data in ZenvonixData.RankDictionary.Values)
		{
			if(data.RequiredEXP <= EXP) result = data.Bonus;
			else break;
		}

		//Get Player's Upgrade too:
		result.HP += (int)UpgradeBonus.GetCurrentBonus(UpgradeBonus.STATS.HP);
		// The HP and DMG upgrade bonuses are truncated to int, while EVA and ACC are added
		// unrounded.
		result.DMG += (int)UpgradeBonus.GetCurrentBonus(UpgradeBonus.STATS.DMG);
		result.EVA += UpgradeBonus.GetCurrentBonus(UpgradeBonus.STATS.EVA);
		result.ACC += UpgradeBonus.GetCurrentBonus(UpgradeBonus.STATS.ACC);

		return result;
	}

	//Global version
	public static RankBonus GetCurrentRankBonus()
	{
		RankBonus result = new RankBonus();
		// Without a live instance, a default RankBonus is returned.
		if(instance != null) result = instance.GetRankBonus();

		return result;
	}

	public string GetRankName()
	{
		// These defaults remain only when no rank's threshold is met.
		string result = "Soldier";

		foreach(RankData data in ZenvonixData.RankDictionary.Values)
		{
			if(data.RequiredEXP <= EXP) result = data.TitleName;
			else break;
		}

		return result;
	}

	public int GetRank()
	{
		int result = 1;

		foreach(RankData data in ZenvonixData.RankDictionary.Values)
		{
			if(EXP>=data.RequiredEXP) result = data.ID; 
			else break;
		}

		return result;
	}
	
	public static void SetNullInstance()
	{
		instance = null;
	}

	void Awake ()
	{
		// A second controller destroys its own GameObject, so only the first one loads data.
		if(instance == null)
		{
			instance = this;
			eqInventory = new Dictionary<int, Equipment>();
			Load();
		} 
		else Destroy(gameObject);
	}
	
	void Start ()
	{
	
	}

	void OnDestroy()
	{
		// This check stops a destroyed duplicate from clearing the reference to the surviving
		// instance.
		if(instance == this)
		{
			instance = null;
		}
	}

	//Load:
	void LoadJewel()
	{
		Emerald = Data.LoadEmerald();
		Sapphire = Data.LoadSapphire();
	}

	void LoadEXP()
	{
		EXP = Data.LoadEXP();
		ThrowEXPLoadedEvent(EXP);
	}

	public void Save()
	{
		Data.SaveEmerald(Emerald);
		Data.SaveSapphire(Sapphire);
		Data.SaveEXP(EXP);
		Data.SaveEquipments(eqInventory);
	}
	
	public void Load()
	{
		// Loading goes through the setters, so the emerald, sapphire and medal changed events fire
		// during load.
		LoadJewel();
		Medal = Data.LoadMedal();
		LoadEXP();
		eqInventory = Data.LoadEquipments();
	}
	
	//Fuser Methods
	bool CanFuse(int eqID)
	{
		// The dictionary indexer throws if eqID is not in the equipment table.
		EquipmentData eqData = ZenvonixData.EquipmentDictionary[eqID];

		// Rarity 6 and 7 items can never be fused; any other item needs at least two owned copies.
		if(eqData.Rarity == 6 || eqData.Rarity == 7) return false;

		if(eqInventory.ContainsKey(eqID))
		{
			return (eqInventory[eqID].Amount > 1?true:false);
		}
		else return false;
	}

	public void SpecialFuse(FusionData data)
	{
		AddToInventory(data.ID);
		for(int i=0; i<data.requirements.Length; i++)
		{
			// Each requirement removes one copy.
			RemoveFromInventory(data.requirements[i]);
		}

		ReduceSapphire(data.cost);
	}

	public FusionResult Fuse(int equipmentID, bool safe)
	{
		// This stays null when fusion is not allowed, and callers must handle that.
		FusionResult result = null;

		if(CanFuse(equipmentID))
		{
			EquipmentData fusedData = ZenvonixData.EquipmentDictionary[equipmentID];

			result = new FusionResult();
			result.IsSafe = safe;
			float rate = ZenvonixConstants.FUSION_SUCCESS_RATE[fusedData.Rarity];
			
			if(AzureRNG.TryChance(rate))
			{
				//Success
				result.IsSuccess = true;
				result.FusedID = fusedData.ID;
				// On success, the new item is drawn at random from the same rarity table as the
				// fused item. It is added before two copies of the fused item are removed.
				result.NewItemID = ZenvonixData.Equipments[fusedData.Rarity][AzureRNG.PickRandomIndex(ZenvonixData.Equipments[fusedData.Rarity].Length)].ID;
				AddToInventory(result.NewItemID);
				RemoveFromInventory(fusedData.ID);
				RemoveFromInventory(fusedData.ID);
			}
			else
			{
				//Failed
				result.IsSuccess = false;
				result.FusedID = fusedData.ID;
				result.NewItemID = fusedData.ID;
				// A safe failed fusion keeps both copies; an unsafe one loses one.
				if(!safe) RemoveFromInventory(fusedData.ID);
				ZenvonixAchievement.Report(ZenvonixAchievement.Achievement.FaithfulExpertise);
			}

			Save();
		}

		return result;
	}
	
	public int OpenEquipmentBox(int rarity)
	{
		int itemID = ZenvonixData.Equipments[rarity][AzureRNG.PickRandomIndex(ZenvonixData.Equipments[rarity].Length)].ID;
		AddToInventory(itemID);
		
		return itemID;
	}

	public int OpenMysteryBox()
	{
		int rarity = ZenvonixConstants.GetMystery();
		int id = ZenvonixData.Equipments[rarity][AzureRNG.PickRandomIndex(ZenvonixData.Equipments[rarity].Length)].ID;
		AddToInventory(id);
		return id;
	}
	
	public int OpenHeroBox()
	{
		List<int> lockedHero = Data.GetLockedHero();
		// -1 means no locked hero remains.
		if(lockedHero.Count <= 0) return -1;	//All Unlocked
		
		int heroIndex = lockedHero[AzureRNG.PickRandomIndex(lockedHero.Count)];
		Data.UnlockHero(heroIndex);
		return heroIndex;
	}

	public void SetHero(int index, int id)
	{
		Data.SaveCampaignHero(index, id);
	}
	
	public void AddToInventory(int id)
	{
		if(eqInventory.ContainsKey(id))
		{
			eqInventory[id].Amount++;
		}
		else
		{
			// A first copy of an ID reports one achievement, plus another for rarity 5 or 6;
			// rarities 3 and 4 add nothing.
			Equipment newEq = new Equipment(id,1);
			eqInventory.Add(id,newEq);
			
			ZenvonixAchievement.Report(ZenvonixAchievement.Achievement.UltimateExpertise);
			switch(newEq.Rarity)
			{
			case 3:
				break;
			case 4:
				break;
			case 5:
				ZenvonixAchievement.Report(ZenvonixAchievement.Achievement.LegendExpertise);
				break;
			case 6:
				ZenvonixAchievement.Report(ZenvonixAchievement.Achievement.GodExpertise);
				break;
			}
		}
		// Every inventory change saves all data immediately.
		Save();
	}
	
	public void RemoveFromInventory(int id)
	{
		if(eqInventory.ContainsKey(id))
		{
			// The amount never goes below 0, and the entry stays in the dictionary. After the last
			// copy, HasOwnedEquipment still returns true and GetEquipAmount returns 0. An unknown
			// ID is ignored, but Save still runs.
			eqInventory[id].Amount = (eqInventory[id].Amount > 1? eqInventory[id].Amount-1:0);
		}

		Save();
	}
	
	public int GetEquipAmount(int eqID)
	{
		if(eqInventory.ContainsKey(eqID))
		{
			return eqInventory[eqID].Amount;
		}
		// -1 separates never-owned IDs from owned IDs whose amount has reached 0.
		return -1;
	}
	
	public bool HasOwnedEquipment(int eqID)
	{
		return eqInventory.ContainsKey(eqID);
	}
}
