/*
 * Holds support fire results: affected units, killed units, damage texts and an isAllies flag. The
 * lists start null.
 */
using System.Collections.Generic;

public class SupportFireResult
{
	public List<InGameCharacter> affectedUnits;

	public List<InGameCharacter> killedUnits;

	public List<string> damageTexts;

	public bool isAllies;

	public SupportFireResult ()
	{
	}
}
