/*
 * Loads a battlefield background JPG from streaming assets into a sprite on this object. The image
 * is chosen by region, by this loader's side and by whether the player attacks. Awake starts the
 * first load and registers it with LoadingController. Each BattlefieldChanged event reloads with a
 * coin flip for the attacking side. FieldLoaded fires at the end of every load, whether it
 * succeeded or failed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Ingame/BackgroundLoader")]
public class BackgroundLoader : MonoBehaviour {
	public static event System.Action FieldLoaded;

	public Position position;

	private SpriteRenderer spriteRenderer;
	/// <summary>
	/// Pool drawn from when CurrentRegion is 0. The picked index is used directly as a list index.
	/// </summary>
	private static readonly List<int> Fields = new List<int> { 3, 4, 1, 2 };

	void OnDestroy()
	{
		InGameInputController.BattlefieldChanged -= HandleBattlefieldChanged;
	}

	void Awake()
	{
		LoadingController.WaitFor(StartCoroutine(StartLoadingBackground(false)));

		InGameInputController.BattlefieldChanged += HandleBattlefieldChanged;
	}

	void HandleBattlefieldChanged(bool flip)
	{
		StartCoroutine(StartLoadingBackground(flip));
	}

	void Start () { }

	private IEnumerator StartLoadingBackground(bool flip)
	{
		// Destroys the previous sprite and its texture before reloading. Without this, each reload
		// would keep the old texture in memory.
		if (spriteRenderer != null)
		{
			var oldSprite = spriteRenderer.sprite;
			spriteRenderer.sprite = null;
			if (oldSprite != null)
			{
				Destroy(oldSprite.texture);
				Destroy(oldSprite);
			}
			System.GC.Collect();
		}

		yield return null;

		string img = string.Empty;
		bool isAttacking = Communicator.IsAttacking;

		if (flip)
		{
			isAttacking = AzureRNG.FlipCoin();
		}

		int region = Communicator.CurrentRegion;

		if (Communicator.CurrentRegion == 0)
		{
			region = Fields[AzureRNG.PickRandomIndex(Fields.Count)];
		}

		var pair = ZenvonixConstants.BACKGROUND_FILENAME[region];

		// The two sides take opposite halves of the pair. When attacking, LEFT gets Key and RIGHT
		// gets Value.
		if (position == Position.LEFT)
		{
			img = isAttacking ? pair.Key : pair.Value;
		}
		else
		{
			img = isAttacking ? pair.Value : pair.Key;
		}

		// isHD is fixed at false, so "SD" is always appended and ppu is always 1.0.
		bool isHD = false;
		if (!isHD)
		{
			img += "SD";
		}

		float offset = 1.0f;
		float ppu = isHD ? 2.4f : 1.0f;

		string path = ZenvonixConstants.FILE_PATH + Application.streamingAssetsPath + "/" + img + ".jpg";
		var www = new WWW(path);
		yield return www;

		if (www.error == null)
		{
			// A 2x2 placeholder; LoadImageIntoTexture resizes it to the image.
			var tex = new Texture2D(2, 2, TextureFormat.RGB24, false);
			tex.wrapMode = TextureWrapMode.Repeat;
			
			www.LoadImageIntoTexture(tex);			
			
			Vector2 pivot = new Vector2(0.0f, 0.5f);
			// With offset 1, a 1024x512 texture gives the rect (1, 1, 1023, 511), which drops one
			// pixel column on the left and one row at the bottom. The pivot sits at the middle of
			// the left edge.
			var sprite = Sprite.Create(
				tex,
				new Rect(offset, offset, tex.width - offset, tex.height - offset),
				pivot,
				ppu,
				1
				);
			
			// The SpriteRenderer is added on the first successful load and reused afterwards.
			if (spriteRenderer == null)
			{
				spriteRenderer = gameObject.AddComponent<SpriteRenderer>();
			}

			spriteRenderer.sprite = sprite;
			tex = null;
			System.GC.Collect();
		}
		else
		{
			Debug.LogWarning(ZenvonixConstants.BACKGROUND_FILENAME[Communicator.CurrentRegion] + " not found");
		}

		// LEFT is mirrored on x. With the left-edge pivot, its image therefore extends leftward
		// from the origin. This scale is applied even when the load failed.
		renderer.gameObject.transform.localScale = new Vector3( position == Position.LEFT ? -1 : 1, 1, 1);
		
		www.Dispose();

		if (FieldLoaded != null)
		{
			FieldLoaded();
		}
	}
	
	public enum Position { LEFT, RIGHT }
}
