using UnityEngine;
using System;

/// <summary>
/// Raises the EP limit once, from EP_DEFAULT to EP_LIMIT (UPGRADE_EP_VALUE more). The saved EP
/// carries into later campaigns; TopBarController adds the same EP to the current ruler on
/// EPUpgraded and saves the world.
/// </summary>
public class EnergyBoostButton : MonoBehaviour {
	public static event Action EPUpgraded;
	
	private void Start() {
		gameObject.SetActive(Data.LoadAP() < ZenvonixConstants.EP_LIMIT);
	}
	
	private void OnClick() {
		Data.SaveAP(Data.LoadAP() + ZenvonixConstants.UPGRADE_EP_VALUE);
		AzureSoundManager2D.PlaySFX("SFX_Upgrade");
		if (EPUpgraded != null) EPUpgraded();
		gameObject.SetActive(false);
	}
}
