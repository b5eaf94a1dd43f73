/*
 * Collects a battle's gold, stone, crown and item rewards, built either from a 'type:amount#...'
 * reward string or, through Parse, from the 'ª'-separated text that ToString writes.
 */
using UnityEngine;
using System.Collections.Generic;
public class BattleReward 
{
	char[] delimiter = new char[]{'#'}; // used_to_separate_rewardtype_amount_pairs
	char[] splitter = new char[]{':'}; // used_to_separate_rewardtype & amount
	
	private Resource reso;
	public Resource ResourceReward{ get{ return reso; } set{ reso = value; } }

	private int crown;
	public int Crown { get { return crown; } set { crown = value; } }

	private List<int> items;
	public List<int> Items { get { return items; } set { items = value; } }

	/// <summary>
	/// Relies on reso and items being non-null, which both constructors ensure.
	/// </summary>
	public bool IsEmpty
	{
		get
		{
			bool isCrown = (crown == 0);
			bool isReso = (reso.gold == 0 && reso.stone == 0);
			bool isItem = (items.Count == 0);
			return isCrown && isReso && isItem;
		}
	}

	/// <summary>
	/// Each pair's type name is looked up in ZenvonixData.RewardDictionary, and an unknown name
	/// throws KeyNotFoundException. Codes 1 and 2 add to gold and stone, 4 adds the amount as an
	/// item ID, and any other code is ignored.
	/// </summary>
	public BattleReward(string data)
	{
		reso = new Resource(0,0);
		crown = 0;
		items = new List<int>();
		
		string[] _reward = data.Split(delimiter);
		for (int i=0; i<_reward.Length; i++) 
		{
			string[] _aSplit = _reward[i].Split (splitter);
			
			int type = ZenvonixData.RewardDictionary[_aSplit[0]];
			int amount = int.Parse (_aSplit[1]);
			
			switch (type) 
			{
			case 1: { reso.gold += amount; break; }
			case 2: { reso.stone += amount; break; }
			case 4: { items.Add(amount); break; }
			}
		}

	}

	public BattleReward()
	{
		reso = new Resource(0,0);
		crown = 0;
		items = new List<int>();
	}

	public override string ToString()
	{
		string _items = string.Empty;
		for (int i=0; i<items.Count; i++)
		{
			_items += items[i].ToString() + "|";
		}
		// Each item is followed by '|', so [5, 9] becomes 5|9|; Parse stops one piece early to
		// skip the trailing empty piece.
		string _battleReward = reso.ToString() + "ª" + crown.ToString() +  "ª" + _items;
		
		return _battleReward;
	}
	
	public static BattleReward Parse(string s)
	{
		char[] resoDelimiter = new char[]{'ª'};
		char[] itemDelimiter = new char[]{'|'};
		
		BattleReward brreturn = new BattleReward();
		
		string[] _inStr = s.Split (resoDelimiter);
		brreturn.reso = Resource.Parse(_inStr[0]);
		brreturn.crown = int.Parse (_inStr[1]);
		string[] _items = _inStr[2].Split(itemDelimiter);
		for (int i=0; i<_items.Length-1; i++)
		{
			brreturn.items.Add(int.Parse (_items[i]));
		}
		
		return brreturn;
	}
}
