/*
 * Switches the jewel shop between its emerald and sapphire views by calling the
 * ShopJewelController that is looked up in the scene at Start.
 */
using UnityEngine;

public class ShopJewelNavigationButton : MonoBehaviour
{
    public enum ACTION
    {
        GO_TO_EMERALD,
        GO_TO_SAPPHIRE,
    }

    public ACTION action;
    private ShopJewelController controller;


    void Start()
    {
        controller = FindObjectOfType<ShopJewelController>();
    }

    void OnClick()
    {
        switch(action)
        {
            case ACTION.GO_TO_SAPPHIRE: controller.GoToSapphire(); break;
            case ACTION.GO_TO_EMERALD : controller.GoToEmerald (); break;
        }
    }
}
