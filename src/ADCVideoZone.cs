/*
 * Pairs a zone id string with a zone type; the constructor sets both fields.
 */
using UnityEngine;

public class ADCVideoZone
{
		public ADCVideoZoneType zoneType;
		public string zoneId = string.Empty;
	
		public ADCVideoZone(string newZoneId, ADCVideoZoneType newVideoZoneType)
		{
				zoneId 		=  newZoneId;
				zoneType 	= newVideoZoneType;
		}
}
