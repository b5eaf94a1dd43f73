// Stands in for AdColony's ADCVideoZoneType: the kind of a video ad zone (the game names no value).
public enum ADCVideoZoneType { }
