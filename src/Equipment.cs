/*
 * Pairs an equipment id with a held amount and looks up its rarity once, at construction; ToString
 * and Parse round-trip it as 'id,amount'.
 */
using UnityEngine;

public class Equipment
{
	// Local Variables
	private int id;
	private int amount;
	private int rarity;
	
	//Constructor
	public Equipment()
	{
		// The parameterless form still reads EquipmentDictionary, so an entry with key 0 must
		// exist.
		id = 0;
		amount = 0;
		rarity = ZenvonixData.EquipmentDictionary [id].Rarity;
	}
	
	public Equipment(int id, int amount)
	{
		this.id = id;
		this.amount = amount;
		rarity = ZenvonixData.EquipmentDictionary [id].Rarity;
	}
	
	public override string ToString()
	{
		return string.Format ("{0},{1}", ID, Amount);
	}

	public static Equipment Parse(string eqString)
	{

		string[] buff = eqString.Split (',');
		
		Equipment eq = new Equipment (int.Parse (buff [0]), 
		                              int.Parse (buff [1]));
	
		return eq;
	}
	
	#region Getter_Setter
	
	public int ID { get { return id; } }
	public int Amount { get { return amount; } set { amount = value; } }
	public int Rarity { get { return rarity; } }
	
	#endregion
}
