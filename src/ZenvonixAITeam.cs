/*
 * Picks a unit ID for an AI team's front, back or reserve, weighted by the chance given for each
 * ID. Each dictionary is split into a chance list, made into an AzureRRList, and a parallel ID
 * list. The index that AzureRNG.GetWithChance returns selects the ID.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZenvonixAITeam
{
	////fields
	private AzureRRList frontChances;
	private List<int> frontUnits;
	private AzureRRList backChances;
	private List<int> backUnits;
	private AzureRRList reserveChances;
	private List<int> reserveUnits;
	
	public ZenvonixAITeam(Dictionary<int, float> front, Dictionary<int, float> back, Dictionary<int, float> reserve)
	{
		// A Dictionary's Keys and Values enumerate in the same order, which keeps each ID lined up
		// with its chance.
		frontChances   = AzureRNG.MakeRRList(new List<float>(front.Values));
		frontUnits     = new List<int>(front.Keys);
		backChances    = AzureRNG.MakeRRList(new List<float>(back.Values));
		backUnits      = new List<int>(back.Keys);
		reserveChances = AzureRNG.MakeRRList(new List<float>(reserve.Values));
		reserveUnits   = new List<int>(reserve.Keys);
	}
	
	////functions
	public int GetFront() {return frontUnits[AzureRNG.GetWithChance(frontChances)];}
	public int GetBack() {return backUnits[AzureRNG.GetWithChance(backChances)];}
	public int GetReserve() {return reserveUnits[AzureRNG.GetWithChance(reserveChances)];}
}
