// Stands in for the maker's AzureGoogleAnalytics: the scene's holder of the Google Analytics tracker.
using UnityEngine;

public class AzureGoogleAnalytics : MonoBehaviour
{
    public static AzureGoogleAnalytics Instance { get; private set; }
    public GoogleAnalyticsV3 ga = new GoogleAnalyticsV3();

    void Awake() { Instance = this; }
}
