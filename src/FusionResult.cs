/*
 * Plain holder for a fusion outcome: success and safe flags plus the new item id and the fused id,
 * all settable after construction.
 */
using UnityEngine;

public class FusionResult 
{
	private bool isSuccess;
	private bool isSafe;
	private int newItemID;
	private int fusedID;

	public FusionResult()  {

	}

	public bool IsSuccess { get { return isSuccess; } set { isSuccess = value; } }
	public int NewItemID { get { return newItemID; } set { newItemID = value; } }
	public int FusedID { get { return fusedID; } set { fusedID = value; } }
	public bool IsSafe { get { return isSafe; } set { isSafe = value; } }
}
