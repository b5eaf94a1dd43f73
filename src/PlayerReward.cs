/*
 * Marked Serializable so Unity can serialize its public fields and enum-typed reward kind.
 */
using UnityEngine;
using System;

[System.Serializable]
public class PlayerReward {
	public enum Type {Equipment, Sapphire, Hero};
	public PlayerReward.Type RewardType;
	public string RewardName;
	public int RewardValue;
	public int Requirement;

}
