using UnityEngine;

/// <summary>
/// Shares the store link on Facebook with the description its owner sets (the victory text).
/// </summary>
public class FBShareButton : MonoBehaviour
{
	public string description;

	void OnClick ()
	{
		Facebook.FB.Feed(ZenvonixConstants.STORE_LINK, "Zenvonix", description, null);
	}
}
