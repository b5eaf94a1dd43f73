/*
 * Defines a delegate type for callbacks taking a float percentage and an integer AP value.
 */
using UnityEngine;

public delegate void APChanged(float percentage,int ap);
