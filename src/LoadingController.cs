using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[AddComponentMenu("Bridge/LoadingController")]
public class LoadingController : MonoBehaviour {
	private static LoadingController instance;
	public static event Action<bool> LoadingStarted;//Raised with true when a level starts loading
	public GameObject LoadingRoot;//The loading screen object (we will hide and show this object multiple times to get the result that we want)
	//Those with "public" modifier are the data that can be accessed by other elements of the game.
	//Public functions in the Instance object will be called to superposing the functionality of this class (the active singleton instance of the current type)
	public static bool IsLoading{
		get {
			return Instance.isLoading;
		}
	}

	/// <summary>
	/// Does not assign instance itself. It relies on Awake running during Instantiate.
	/// </summary>
	public static void CheckInstance()
	{
		if (!instance){
			GameObject pref = Instantiate(Resources.Load("Prefabs/_Loading", typeof(GameObject))) as GameObject;
			pref.name = "_Loading";
		}
	}
	
	private static LoadingController Instance
	{
		get {
			CheckInstance();
			return instance;
		}
	}
	
	private List<Coroutine> routines;
	
	private void Awake()
	{
		if (!instance){
			instance = this;
			routines = new List<Coroutine>();
			DontDestroyOnLoad(gameObject);//Keeps the game object alive in multiple level loadings
			// Low priority gives async loading less time per frame, so the animated screen keeps a
			// steadier frame rate.
			Application.backgroundLoadingPriority = ThreadPriority.Low;
		} else {
			if( instance != this ){
				Destroy(gameObject);//To remove duplicates
			}
		}
	}
	//Whether a level is currently being loaded
	private bool isLoading = false;

	//A list of calls (each call might be a multiframe background job or instantaneous call)
	public static void WaitFor(Coroutine routine){
		Instance.routines.Add(routine);
	}

	//Helper
	private IEnumerator Wait(){
		while (routines.Count > 0){//Loop until all routines are completed
			yield return routines[0];
			routines.RemoveAt(0);
		}
	}

	#region Loading
	//Function for loading a level
	public static void LoadLevel(string level) {
		// A call made while a load is running is ignored.
		if (!Instance.isLoading) {
			Instance.StartCoroutine(instance.StartLoadingLevel(level));
		}
	}

    public UILabel tipsText;

    public UIPanel panel;
    private float t;
    public GameObject background;
    public GameObject tipsBox;
    public UISprite progressBar;
    public tk2dSpriteAnimator characterSprite;
    public tk2dSpriteAnimation dummy;

    private AzureAdMobAds admob;
    private float dur = 0.5f;

    private void Start() {
        admob = FindObjectOfType<AzureAdMobAds>();
    }

    /// <summary>
    /// Sets the start alpha first, then ramps over dur. When fading in, 0.25 s gives alpha 0.5. It
    /// writes sharedMaterial, so other renderers using those materials fade too.
    /// </summary>
    private IEnumerator Fade(bool fadeIn) {
        
        float alpha = fadeIn ? 0 : 1;
        Color bgrColor = background.renderer.sharedMaterial.color;
        Color tipColor = tipsBox.renderer.sharedMaterial.color;
        Color spriteColor = characterSprite.Sprite.color;
        bgrColor.a = alpha;
        tipColor.a = alpha;
        spriteColor.a = alpha;
        panel.alpha = alpha;
        background.renderer.sharedMaterial.color = bgrColor;
        tipsBox.renderer.sharedMaterial.color = tipColor;
        characterSprite.Sprite.color = spriteColor;

        t = 0;

        while ( t < dur) {

            t += Time.deltaTime;

            // Clamping makes the last frame land exactly on 0 or 1.
            if (t > dur)
                t = dur;

            alpha = t / dur;

            if (!fadeIn)
                alpha = 1f - alpha;

            panel.alpha = alpha;
            bgrColor.a = alpha;
            tipColor.a = alpha;
            spriteColor.a = alpha;
            characterSprite.Sprite.color = spriteColor;

            background.renderer.sharedMaterial.color = bgrColor;
            tipsBox.renderer.sharedMaterial.color = tipColor;        
            yield return null;
        }
        
    }

    public tk2dSpriteAnimator dum;

	/// <summary>
	/// isLoading is cleared only at the very end, so LoadLevel stays blocked until the fade-out
	/// finishes.
	/// </summary>
	private IEnumerator StartLoadingLevel(string level) {
        
        AzureSoundManager2D.ClearLibrary();

        // The random library is taken before the animation cache is cleared. A null result keeps
        // the previous dummy.
        tk2dSpriteAnimation lib = ZenvonixData.GetRandomAnim();

        if (lib != null) {
            dummy = lib;
        }
        ZenvonixData.ClearAnimLib();


        if (LoadingStarted != null) {
            LoadingStarted(true);
        }

        isLoading = true;
        LoadingRoot.SetActive(true);
        
        AzureSoundManager2D.SetBGMVolume(0.4f, 1f);

        if (admob) {
            admob.RefreshAds();
        }
        
        tipsText.text = LoadingTipsText.GetRandomTips();
        characterSprite.Library = dummy;
        characterSprite.gameObject.SetActive(true);
        characterSprite.Play("idle");
        
        progressBar.fillAmount = 0;

        yield return StartCoroutine(Fade(true));
        
        panel.alpha = 1f;
        panel.Refresh();

        // Yields one frame so the fully visible screen shows before the load starts.
        yield return null;
		//Wait for the level to complete loading
		AsyncOperation operation = Application.LoadLevelAsync(level);
		
		while (!operation.isDone){
            progressBar.fillAmount = operation.progress;
            yield return null;		
		}
        progressBar.fillAmount = operation.progress;

        // Integer Random.Range excludes the max, so the keys are 1 to 16. The loaded library
        // becomes dummy for the next loading screen through the callback.
        string charName = ZenvonixData.UnitDictionary[UnityEngine.Random.Range(1, 17)].Name;

        ZenvonixData.LoadAnimation(charName, dum,
            () => {
                dummy = dum.Library;
            });
        
        
        Resources.UnloadUnusedAssets();

		//Wait for loading screen to stay for a longer time (feels good)
		yield return new WaitForSeconds(1f);
        
        yield return StartCoroutine(Wait());//Whether done or immediate call, we must wait
		
		yield return StartCoroutine(Fade(false));
        
        LoadingRoot.SetActive(false);

		//End - done
		isLoading = false;
        // Drops all subscribers after each load, so listeners must subscribe again before the next
        // one.
        if (LoadingStarted != null) {
            LoadingStarted = null;
        }
	}
	#endregion
}
