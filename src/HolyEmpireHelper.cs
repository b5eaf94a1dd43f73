/*
 * Uppercases text but keeps M, R and W lowercase, so "warm" becomes "wARm"; null passes through
 * unchanged.
 */
using System;
using UnityEngine;

public class HolyEmpireHelper
{
	public HolyEmpireHelper ()
	{
	}
	
	public static string Capitalize(string text)
	{
		if (text != null) {
			text = text.ToUpper ();
			text = text.Replace ('M', 'm');
			text = text.Replace ('R', 'r');
			text = text.Replace ('W', 'w');
		}
		return text;
	}
}
