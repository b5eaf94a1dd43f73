/*
 * Holds the outcome of one battle and turns it into, and back from, a single '='-delimited string.
 * ToString writes ten fields in a fixed order, and Parse reads them back by position, so the two
 * must change together. Units are written with Character.ToString and read with Character.Parse,
 * and list separators come from Tag. On a round trip, survivor lists keep their empty slots in
 * place, while killed-hero lists drop every null entry.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BattleResult
{
	public bool isAttackerWin;
	public List<Character> survivorAttacker;
	public List<Character> killedAttackerHero;
	public List<Character> survivorDefender;
	public List<Character> killedDefenderHero;
	public int fortressIndex;
	public int fortressIndexAttacker;
	public bool isDefenderRetreated;
	public bool isAttackerRetreated;
	public Dictionary<int, int> inventory; // Unit ID, Amount

	/// <summary>
	/// Leaves the four lists and the inventory null, so all five must be set before ToString is
	/// called.
	/// </summary>
	public BattleResult()
	{

	}

	public BattleResult(bool isAttackerWin, List<Character> sAttacker, List<Character> sDefender, List<Character> kAHero, List<Character> kDHero, int fID, int fIDA, bool isDefRetreat, bool isAtkRetreat, Dictionary<int, int> inventory)
	{
		this.isAttackerWin = isAttackerWin;
		this.survivorAttacker = sAttacker;		
		this.survivorDefender = sDefender;
		this.killedAttackerHero = kAHero;
		this.killedDefenderHero = kDHero;
		this.fortressIndex = fID;
		this.fortressIndexAttacker = fIDA;
		this.isDefenderRetreated = isDefRetreat;
		this.isAttackerRetreated = isAtkRetreat;
		this.inventory = inventory;
	}

	public override string ToString()
	{
		// A null slot still emits its separator, so each slot keeps its position: [A, null, B]
		// becomes A, separator, separator, B, with an empty piece in the middle.
		string survP = string.Empty;
		for (int i = 0; i < survivorAttacker.Count; i++ )
		{
			if (survivorAttacker[i] != null)
			{
				survP += survivorAttacker[i].ToString() + ((i == survivorAttacker.Count - 1) ? string.Empty : Tag.CharacterSeparator[0]);
			}
			else
			{
				survP += ((i == survivorAttacker.Count - 1) ? string.Empty : Tag.CharacterSeparator[0]);
			}
		}

		// Defenders are joined with the fortress separator rather than the character one, and
		// Parse splits each field with the same separator it was written with.
		string survO = string.Empty;
		for (int i = 0; i < survivorDefender.Count; i++)
		{
			if (survivorDefender[i] != null)
			{
				survO += survivorDefender[i].ToString() + ((i == survivorDefender.Count - 1) ? string.Empty : Tag.FortressSeparator[0]);
			}
			else
			{
				survO += ((i == survivorDefender.Count - 1) ? string.Empty : Tag.FortressSeparator[0]);
			}
		}

		string killP = string.Empty;
		for (int i = 0; i < killedAttackerHero.Count; i++)
		{
			if (killedAttackerHero[i] != null)
			{
				killP += killedAttackerHero[i].ToString() + ((i == killedAttackerHero.Count - 1) ? string.Empty : Tag.CharacterSeparator[0]);
			}
			else
			{
				killP += ((i == killedAttackerHero.Count - 1) ? string.Empty : Tag.CharacterSeparator[0]);
			}
		}

		string killO = string.Empty;
		for (int i = 0; i < killedDefenderHero.Count; i++)
		{
			if (killedDefenderHero[i] != null)
			{
				killO += killedDefenderHero[i].ToString() + ((i == killedDefenderHero.Count - 1) ? string.Empty : Tag.FortressSeparator[0]);
			}
			else
			{
				killO += ((i == killedDefenderHero.Count - 1) ? string.Empty : Tag.FortressSeparator[0]);
			}
		}
		
		// Every pair is followed by the item separator and the last one is then cut off, so {3:5,
		// 7:2} gives 3|5</it>7|2</it>, trimmed to 3|5</it>7|2.
		string _inventory = string.Empty;
		foreach (var key in inventory)
		{
			_inventory += key.Key + Tag.ItemKeyValueSeparator[0] + key.Value + Tag.ItemSeparator[0];
		}
		if (_inventory != string.Empty)
		{
			_inventory = _inventory.Remove(_inventory.LastIndexOf(Tag.ItemSeparator[0]));
		}

		// Field order is 0 win, 1-2 survivors, 3-4 killed heroes, 5 fortress index, 6-7 retreat
		// flags, 8 attacker fortress index, 9 inventory, and Parse reads these same indices.
		// Character text holds only integers and '|', so splitting on '=' stays aligned.
		return isAttackerWin.ToString() + "=" + survP + "=" + survO + "=" + killP + "=" + killO + "=" + fortressIndex.ToString() + "=" + 
						isDefenderRetreated.ToString() + "=" + isAttackerRetreated.ToString() + "=" + fortressIndexAttacker + "=" + _inventory;
	}

	public static BattleResult Parse(string data)
	{
		string[] temp = data.Split ('=');
		bool _isAttackerWin = bool.Parse(temp[0]);
		int _fortressIndex = int.Parse(temp[5]);
		int _fortressIndexAttacker = int.Parse (temp [8]);
		bool _isDefenderRetreated = bool.Parse (temp [6]);
		bool _isAttackerRetreated = bool.Parse (temp [7]);
		string[] _attackers = temp [1].Split (Tag.CharacterSeparator, StringSplitOptions.None);
		string[] _defenders = temp [2].Split (Tag.FortressSeparator, StringSplitOptions.None);
		List<Character> _survivorAttacker = new List<Character>(6);
		List<Character> _survivorDefender = new List<Character>(6);
		// Exactly six slots are read per side, so each survivor field must split into at least six
		// pieces (five separators). Fewer pieces throw IndexOutOfRangeException, pieces past the
		// sixth are ignored, and an empty piece leaves its slot null.
		for (int i = 0; i < 6; i++ )
		{
			_survivorAttacker.Add(null);
			_survivorDefender.Add(null);
			Character aChar = Character.Parse(_attackers[i]);
			if (aChar != null)
			{
				_survivorAttacker[i] = aChar;
			}
			aChar = Character.Parse (_defenders [i]);
			if (aChar != null) {
				_survivorDefender [i] = aChar;
			}
		}

		// Unlike survivors, killed heroes are compacted: empty pieces are skipped, so the list
		// holds only parsed characters.
		List<Character> _killedAttakerHero = new List<Character>();
		string[] _katemp = temp [3].Split (Tag.CharacterSeparator, StringSplitOptions.None);
		for (int i = 0; i < _katemp.Length; i++)
		{
			Character aChar = Character.Parse(_katemp[i]);
			if (aChar != null)
			{
				_killedAttakerHero.Add(aChar);
			}
		}
		
		List<Character> _killedDefenderHero = new List<Character>();
		string[] _kdtemp = temp[4].Split(Tag.FortressSeparator, StringSplitOptions.None);
		for (int i = 0; i < _kdtemp.Length; i++)
		{
			Character aChar = Character.Parse(_kdtemp[i]);
			if (aChar != null)
			{
				_killedDefenderHero.Add(aChar);
			}
		}

		Dictionary<int, int> _inventory = new Dictionary<int, int>();
		// An empty inventory field splits into one empty piece, which the check below skips,
		// giving an empty dictionary. Each pair must be key|value, and a repeated key makes
		// Dictionary.Add throw.
		string[] _invtemp = temp[9].Split(Tag.ItemSeparator, StringSplitOptions.None);
		for (int i = 0; i < _invtemp.Length; i++)
		{
			if (_invtemp[i] == string.Empty)
			{
				continue;
			}
			string[] _itemp = _invtemp[i].Split(Tag.ItemKeyValueSeparator, StringSplitOptions.None);
			_inventory.Add(int.Parse (_itemp[0]), int.Parse (_itemp[1]));
		}


		return new BattleResult(_isAttackerWin, _survivorAttacker, _survivorDefender, _killedAttakerHero, _killedDefenderHero,  _fortressIndex, _fortressIndexAttacker,_isDefenderRetreated,  _isAttackerRetreated, _inventory);
	}
}
