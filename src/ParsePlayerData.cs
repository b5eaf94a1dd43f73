/*
 * Wraps a Parse user and exposes its stored fields as read-only typed properties, read from the
 * user on each access. FormationArray also parses the formation string into a list of IDs.
 */
using System;
using Parse;

public class ParsePlayerData
{
    private ParseUser user;
    
    private char[] delim1 = new char[]{'|'};
    private char[] delim2 =new char[]{':'};

    public ParsePlayerData(ParseUser user)
    {
        this.user = user;
    }

    #region Properties
    public string PlayerName
    {
        get
        {
            return user.Get<string>("playerName");
        }
    }
    public int PlayerLevel { get { return user.Get<int>("playerLevel"); } }
    public int Points { get { return user.Get<int>("point"); } }
    public int Wins { get { return user.Get<int>("win"); } }
    public int Loses { get { return user.Get<int>("lose"); } }
    public string Formation { get { return user.Get<string>("formation"); } }
    /// <summary>
    /// Splits the formation on '|' into entries and keeps the part of each before ':' as an int.
    /// For example, "3:1|7:2" gives [3, 7]. An entry with no ':' is parsed whole, and an empty or
    /// non-numeric entry makes int.Parse throw.
    /// </summary>
    public int[] FormationArray
    {
        get
        {
            string[] rawFormation = Formation.Split(delim1, StringSplitOptions.None);
            int[] formationID = new int[rawFormation.Length];
            
            for (int i = 0; i < rawFormation.Length; i++)
            {
                string[] rawUC = rawFormation[i].Split(delim2, StringSplitOptions.None);
                int id = int.Parse(rawUC[0]);
                formationID[i] = id;
            }
            return formationID;
        }
    }
    public string Bonus { get { return user.Get<string>("bonus"); } }
    public int Ticket { get { return user.Get<int>("ticket"); } }
    public int LastTicket { get { return user.Get<int>("lastTicket"); } }
    #endregion
}
