/*
 * Holds weather results: affected and killed units, a text per unit and the current weather value.
 * Only the text map is created.
 */
using System.Collections.Generic;

public class WeatherResult
{
	public List<InGameCharacter> affectedUnits;

	public List<InGameCharacter> killedUnits;

	public Dictionary<InGameCharacter, string> text;

	public int currentWeather;

	public WeatherResult ()
	{
		this.text = new Dictionary<InGameCharacter, string> ();
	}
}
