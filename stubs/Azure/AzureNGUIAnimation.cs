// Stands in for the maker's AzureNGUIAnimation: an NGUI sprite animation; the game only switches its object on and off.
using UnityEngine;

public class AzureNGUIAnimation : MonoBehaviour
{
}
