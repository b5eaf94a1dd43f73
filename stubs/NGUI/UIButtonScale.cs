// Stands in for NGUI's UIButtonScale: scales a button while hovered or pressed; only switched on and off here.
using UnityEngine;

public class UIButtonScale : MonoBehaviour
{
}
