/*
 * Keeps one roaming leprechaun on a fortress of the world map, moves it every two phase changes,
 * and gives that fortress's ruler extra income. Start runs only once the tutorial is finished. It
 * subscribes to world and bottom-panel events, waits for the world to load, restores the saved
 * counter and fortress, and places the icon at once. Each move picks a new fortress, saves it and
 * raises LeprechaunShowing. It then runs ShowIcon, which shrinks the world icon, regrows it at the
 * new fortress and raises LeprechaunFinishAnimating. The static queries read the singleton set in
 * Awake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class LeprechaunController : MonoBehaviour
{
    public GameObject worldLepre;
    
    public ParticleSystem lepreGlower;

    public UIWidget guiLepre;
    public UIWidget parentGUI;

    public UILabel resourceGold;
    public UILabel resourceStone;

    /// <summary>
    /// Raised when a move begins: true for the first appearance, false when moving from one
    /// fortress to another.
    /// </summary>
    public static event System.Action<bool> LeprechaunShowing;
    /// <summary>
    /// Raised after ShowIcon finishes its grow-in, restarts the glow and waits one more second.
    /// </summary>
    public static event System.Action LeprechaunFinishAnimating;

    private bool isLoaded = false;

    /// <summary>
    /// Phase changes left before the next move; reset to 2 after each move and stored by Save.
    /// </summary>
    private int turnBeforeMove;

    private Fortress currentFort;
    /// <summary>
    /// Fortress held before the latest move; when set, ShowIcon sends the camera there first.
    /// </summary>
    private Fortress lastFort;
    private WorldController world;

    //!< Singleton instance of this class
    static LeprechaunController instance;
    /// <summary>
    /// Income multiplier per fortress type, read by both GiveBonus and the GUI panel. Every listed
    /// type is 2, so the bonus equals the fortress's base income. A type missing from this table
    /// makes both lookups throw.
    /// </summary>
    static Dictionary<FORTRESS_TYPE, float> multipliers = new Dictionary<FORTRESS_TYPE, float>()
    {
        { FORTRESS_TYPE.CAPITAL, 2f },
        { FORTRESS_TYPE.SPECIAL, 2f },
        { FORTRESS_TYPE.GOLD, 2f },
        { FORTRESS_TYPE.STONE, 2f },
        { FORTRESS_TYPE.STRONGHOLD, 2f }
    };

    /// <summary>
    /// A null argument matches while the leprechaun has not appeared yet.
    /// </summary>
    public static bool IsLeprechaunHere(Fortress fort)
    {
        return instance.currentFort == fort;
    }

    public static bool IsLeprechaunInPlayer()
    {
        //No Leprechaun, Cant be in player
        if (instance.currentFort == null)
        {
            return false;
        }

        return instance.currentFort.IsOwnedByPlayer;
    }

    public void Save(bool save)
    {
        if (world != null)
        {
            // Joins the counter and the fortress index with the ∞ separator that Load splits on;
            // e.g. counter 2 at index 5 gives "2∞5".
            string s = turnBeforeMove + "∞" + world.GetFortressIndex(currentFort);
            Data.SaveLeprechaun(s, save);
        }
    }

    private bool Load()
    {
        string s = Data.LoadLeprechaun();
        
        // Check if its empty, since there is no data
        if (s != string.Empty)
        {
            string[] fortDat = s.Split(new string[] { "∞" }, System.StringSplitOptions.None);

            // A stored record lacking either field, or holding non-numbers, throws during this
            // parsing.
            turnBeforeMove = int.Parse(fortDat[0]);

            int index = int.Parse(fortDat[1]);
            // An index of -1 or lower restores the not-yet-appeared state; lastFort starts at the
            // same fortress.
            currentFort = index > -1 ? world.GetFortresses()[index] : null;
            lastFort = currentFort;

            return true;
        }

        return false;
    }

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        // Handlers are removed only once Start has finished its setup, the same flag that marks a
        // completed load.
        if (isLoaded)
        {
            world.FortressChanged -= HandleFortressChanged;

            BottomPanelController.Showing -= HandleShowing;

            world.RulerChanged -= HandleRulerChanged;
            world.PhaseChanged -= HandlePhaseChanged;
        }
    }

    // Use this for initialization
    IEnumerator Start()
    {
        if (Data.IsFinishedTutorial())
        {
            world = WorldController.Instance;
            world.FortressChanged += HandleFortressChanged;

            BottomPanelController.Showing += HandleShowing;

            world.RulerChanged += HandleRulerChanged;
            world.PhaseChanged += HandlePhaseChanged;
    
            // Load indexes into the world's fortress list, so it must wait until the world reports
            // loaded; the handlers are already attached during this wait.
            while (!world.IsLoaded)
            {
                yield return null;
            }

            // With no saved data nothing is shown and the counter stays 0, so the first phase
            // change drops it to -1 and triggers the first appearance.
            if (Load())
            {
                ShowIconInstantly();
            }

            isLoaded = true;
        }
    }

    /// <summary>
    /// Counts down once per phase change; e.g. from 2 the first call leaves 1, the second reaches
    /// 0, moves the leprechaun and resets to 2.
    /// </summary>
    void HandlePhaseChanged()
    {
        turnBeforeMove--;

        if (turnBeforeMove <= 0)
        {
            turnBeforeMove = 2;
            Move();
        }
    }

    void HandleRulerChanged(Ruler ruler)
    {
        if (currentFort == null)
        {
            return;
        }

        // Owner is 1-based while GetRuler takes a 0-based index, hence the minus one; the bonus is
        // paid when the event reports the ruler owning the leprechaun's fortress.
        if (ruler == world.GetRuler(currentFort.Owner - 1))
        {
            GiveBonus();
        }
    }

    void HandleShowing()
    {
        ShowIconGUI();
    }

    void HandleFortressChanged(Fortress fort)
    {
        // Refreshes the GUI panel only for changes to the leprechaun's own fortress.
        if (currentFort != null && fort == currentFort)
        {
            ShowIconGUI();
        }
    }

    Coroutine Move()
    {
        return StartCoroutine(StartMoving());
    }

    IEnumerator StartMoving()
    {
        // Recorded before picking so ShowIcon can start the camera at the old position.
        lastFort = currentFort;

        //This is when the leprechaun hasnt appeared yet, we set it here to the default capital fort
        if (currentFort == null)
        {
            //They havent seen the title yet, or leprechaun needs to appear at the capital, set it as the capital fortress
            if (!Data.LoadLeprechaunInfo())
            {
                // The first appearance goes to ruler index 0's capital unless LoadLeprechaunInfo
                // reports true, in which case any fortress may be picked.
                currentFort = world.GetRuler(0).Capital;
            }
            // they have already seen title, just random
            else
            {
                List<Fortress> forts = world.GetFortresses();
                currentFort = forts[AzureRNG.PickRandomIndex(forts.Count)];
            }

            // The new location is written with the save flag set before the animation coroutine
            // starts.
            Save(true);

            if (LeprechaunShowing != null)
            {
                LeprechaunShowing(true);
            }

            StartCoroutine(ShowIcon());
        }
        else
        {
            //Move on random chance	the Leprechaun will try and stay within the same ruler
            List<Fortress> forts = new List<Fortress>(world.GetFortresses());
            // The copy excludes the current fortress, so a move never stays put while other
            // fortresses exist.
            forts.Remove(currentFort);

            int currRuler = currentFort.Owner;

            // 70% of moves look among fortresses of other owners, the rest among the same owner's.
            bool changeRuler = AzureRNG.TryChance(70f);

            //This is because they say the players can get multiple turns back to back, so we want the Leprechaun
            //To not stay with them all the time
            var availableForts = forts.Where(f => changeRuler ? f.Owner != currRuler : f.Owner == currRuler);

            if (availableForts.Count() > 0)
            {
                currentFort = availableForts.ElementAt(AzureRNG.PickRandomIndex(availableForts.Count()));
            }
            //Just move anywhere
            else
            {
                // Fallback when the chosen group is empty, e.g. the owner holds every other
                // fortress, or holds no other one.
                currentFort = forts[AzureRNG.PickRandomIndex(forts.Count)];
            }

            Save(true);

            if (LeprechaunShowing != null)
            {
                LeprechaunShowing(false);
            }

            StartCoroutine(ShowIcon());
        }

        yield break;
    }

    void GiveBonus()
    {
        if (currentFort == null)
        {
            return;
        }

        // Owners below 1 have no ruler index, so nothing is paid.
        if (currentFort.Owner < 1)
        {
            return;
        }

        Ruler ruler = world.GetRuler(currentFort.Owner - 1);

        //Ruler Defeated, no need to give bonus
        if (ruler.IsDefeated)
        {
            return;
        }

        // Subtracting the base leaves only the extra; with multiplier 2 and income of 10 gold, 20
        // - 10 = 10 gold is added.
        Resource income = currentFort.Income * multipliers[currentFort.type];
        income -= currentFort.Income;

        ruler.AddResources(income);
    }

    void ShowIconGUI()
    {
        if (currentFort == null)
        {
            return;
        }

        // The panel appears only while the leprechaun's fortress is selected; any other selection
        // hides it.
        if (currentFort == world.SelectedFortress)
        {
            guiLepre.gameObject.SetActive(true);
            guiLepre.transform.parent = parentGUI.transform;
            guiLepre.transform.localScale = Vector3.one;
            guiLepre.transform.localPosition = new Vector3(45f, -36f, 0f);
            guiLepre.depth = parentGUI.depth + 1;

            Resource income = currentFort.Income;

            // Shows the boosted amount rounded down, prefixed by the color tag when it exceeds the
            // base; 0 or less shows a dash. E.g. 7 gold × 2 gives a tagged 14.
            int goldProd = Mathf.FloorToInt(income.gold * multipliers[currentFort.type]);
            resourceGold.text = goldProd > income.gold ? "[00FB10]" : string.Empty;
            resourceGold.text += goldProd > 0 ? goldProd.ToString() : "-";

            int stoneProd = Mathf.FloorToInt(income.stone * multipliers[currentFort.type]);
            resourceStone.text = stoneProd > income.stone ? "[00FB10]" : string.Empty;
            resourceStone.text += stoneProd > 0 ? stoneProd.ToString() : "-";
        }
        else
        {
            guiLepre.gameObject.SetActive(false);
        }
    }

    IEnumerator ShowIcon()
    {
        //Show some sort of initial animation
        lepreGlower.Stop();

        //Handles moving towards the other fort
        if (lastFort != null)
        {
            // Camera trip goes first to the old fortress so the shrink below is seen there.
            yield return world.GoToFortress(lastFort); // we need to move the camera to that fortress if its not manually controlled

            yield return new WaitForSeconds(0.5f);
        }

        float duration = 0.3f;
        float t = 0f;
        AzureSoundManager2D.PlaySFX("SFX_LeprechaunOff");
        // Shrinks the world icon from scale 50 to 0 over 0.3 s; clamping lands the last frame
        // exactly at 0 and leaves t at duration for the grow-in below.
        while (t < duration)
        {
            t += Time.deltaTime;
            if (t > duration)
            {
                t = duration;
            }

            worldLepre.transform.localScale = Vector3.one * (1f - (t / duration)) * 50f;

            yield return null;
        }


        if (lastFort != null)
        {
            yield return new WaitForSeconds(0.5f);
        }


        yield return world.GoToFortress(currentFort); // we need to move the camera to that fortress if its not manually controlled
        yield return new WaitForSeconds(0.5f);

        worldLepre.gameObject.SetActive(true);
        // Reparented so the local offset places the icon beside the new fortress.
        worldLepre.transform.parent = currentFort.transform;
        worldLepre.transform.localPosition = new Vector3(30f, -15f, -5f);
        AzureSoundManager2D.PlaySFX("SFX_LeprechaunOn");
        // Runs t back from 0.3 to 0, so the same formula grows the icon from 0 to 50.
        while (t > 0)
        {
            t -= Time.deltaTime;
            if (t < 0)
            {
                t = 0;
            }

            worldLepre.transform.localScale = Vector3.one * (1f - (t / duration)) * 50f;

            yield return null;
        }

        lepreGlower.Play();

        yield return new WaitForSeconds(1f);

        if (LeprechaunFinishAnimating != null)
        {
            LeprechaunFinishAnimating();
        }
    }
        
    /// <summary>
    /// Used after loading: places the icon at full size without animation or events.
    /// </summary>
    void ShowIconInstantly()
    {
        // is -1 if first time 
        if (currentFort == null)
        {
            return;
        }

        worldLepre.gameObject.SetActive(true);
        worldLepre.transform.localScale = new Vector3(50f, 50f, 1f);
        worldLepre.transform.parent = currentFort.transform;
        worldLepre.transform.localPosition = new Vector3(30f, -15f, -5f);
        lepreGlower.Play();
    }
}
