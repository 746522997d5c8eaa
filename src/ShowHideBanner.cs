using UnityEngine;
using UnityEngine.UI;

public class ShowHideBanner : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnEnable()
    {
        // Pro users never get a banner on enable; hiding on disable still runs regardless.
        if (!AppManager.isProVersion)
            GooglePlayService.ShowBanner();
    }

    void OnDisable()
    {
        // Hides unconditionally, so it also runs for pro users who never showed one.
        GooglePlayService.HideBanner();
    }
}
