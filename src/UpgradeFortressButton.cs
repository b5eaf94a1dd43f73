/*
 * Sends clicks on a fortress-upgrade button to the scene's UpgradeFortressController according to
 * the button's ACTION, plays that action's sound, then raises Pressed with that action.
 */
using UnityEngine;

[AddComponentMenu("World/UpgradeFortressButton")]
public class UpgradeFortressButton : MonoBehaviour
{
   public enum ACTION { SHOW, HIDE, UPGRADE };

   /// <summary>
   /// Static, so the first button to wake finds the controller and every later button reuses it.
   /// </summary>
   static UpgradeFortressController upgradeController;

   public ACTION action;

   public static event System.Action<UpgradeFortressButton.ACTION> Pressed;

   void Awake()
   {
      if(!upgradeController)
      {
         upgradeController = FindObjectOfType(typeof(UpgradeFortressController)) as UpgradeFortressController;
      }
   }

   void OnClick()
   {
      switch(action)
      {
      case ACTION.SHOW:
         upgradeController.Show();
         AzureSoundManager2D.PlaySFX("REV3 pop up");
         break;
      case ACTION.HIDE:
         upgradeController.UnShow();
         AzureSoundManager2D.PlaySFX("SFX_PopupClose");
         break;
      case ACTION.UPGRADE:
         upgradeController.Upgrade();
         break;  
      }

      if(Pressed != null)
      {
         Pressed(action);
      }
   }
}
