/*
 * Drives a loading screen for the scene Level1. On web builds, Update polls the streaming progress
 * each frame, shows it on the label and slider, and at 100 starts a one-second delayed load,
 * guarded so it starts only once. Mobile builds show their logo and load after three seconds.
 * WaitForBaller hides the progress UI for two seconds while another screen shows.
 */
using UnityEngine;
using System.Collections;

public class PreLoader : MonoBehaviour
{

    public enum DeviceType
    {
        Web,
        Mobile
    };

    public enum SelectedGameType
    {
        Bratalin,
        Other,
    };

    /// <summary>
    /// DownloadGame stores the stream progress here scaled to 0–100.
    /// </summary>
    [Tooltip("This is the current percentage of the streamed level ranges from 0 - 1")]
    private float percentage = 0f;
    [Tooltip("This is the rounding of the above percentage")]
    private float perc        = 0f;

    [Tooltip("This is the website url of a site locked site, so if it was FOG buying a siteloc you would put in these three for example - fog.com -- www.fog.com -- freeonlinegames.com")]
    public string website1;
    [Tooltip("This is the website url of a site locked site, so if it was FOG buying a siteloc you would put in these three for example - fog.com -- www.fog.com -- freeonlinegames.com")]
    public string website2;
    [Tooltip("This is the website url of a site locked site, so if it was FOG buying a siteloc you would put in these three for example - fog.com -- www.fog.com -- freeonlinegames.com")]
    public string website3;
    [Tooltip("This is the label percentage")]
    public UILabel label;
    [Tooltip("this is the bar for the progress of the current download")]
    public UISlider progressBar;

    [Tooltip("This is our logo")]
    public GameObject bratalinGameLogo;
    [Tooltip("This is for the mobile game buyers logo")]
    public GameObject mobileGameLogo;
    public GameObject ballerScreen;
    public string ballerURL;

    public SelectedGameType SiteToBuildFor;

    public DeviceType CurrentBuildDevice;

    bool canDownload;
    bool isLoading;
    // Use this for initialization
    void Start()
    {
        // Web builds skip this and load from Update once streaming finishes.
        if (CurrentBuildDevice == DeviceType.Mobile)
        {
            mobileGameLogo.SetActive(true);
            StartCoroutine(WaitToLoad(3f));
        }
    }

    public void Update()
    {
        if (CurrentBuildDevice == DeviceType.Web)
        {
            // Both game types take the same steps; any other value leaves the label and progress
            // untouched.
            if (SiteToBuildFor == SelectedGameType.Bratalin)
            {
                label.text = perc + " Percent";
                DownloadGame();
            }
            else if (SiteToBuildFor == SelectedGameType.Other)
            {
                label.text = perc + " Percent";
                DownloadGame();
            }
        }
    }

    /// <summary>
    /// Run as a coroutine: for two seconds it hides the logo, slider and label and shows
    /// ballerScreen, then restores them and sets canDownload.
    /// </summary>
    public IEnumerator WaitForBaller()
    {
        bratalinGameLogo.SetActive(false);
        ballerScreen.SetActive(true);
        canDownload = false;
        progressBar.enabled = false;
        label.enabled = false;

        yield return new WaitForSeconds(2f);

        bratalinGameLogo.SetActive(true);
        ballerScreen.SetActive(false);
        canDownload = true;
        progressBar.enabled = true;
        label.enabled = true;
    }

    /// <summary>
    /// Example: a stream progress of 0.456 gives percentage 45.6, perc 46 and a slider value of
    /// 0.456; at 1.0 the bar is hidden and the label reads Loaded.
    /// </summary>
    void DownloadGame()
    {
        //This grabs the current percentage of the DL.
        percentage = Application.GetStreamProgressForLevel("Level1") * 100;
        //This rounds the percentage above.
        perc = Mathf.RoundToInt(percentage);
        
        // Increase the value of the progress bar.
        progressBar.value = Application.GetStreamProgressForLevel("Level1");

        //Once the download reaches 100% the level gets loaded
        if (percentage >= 100)
        {
            // Here we are going to deactivate the loading bar because we are done downloading.
            progressBar.gameObject.SetActive(false);
           
            label.text = "Loaded";
            
            // Load the next level.
            if (!isLoading)
            {
                // Set before the coroutine starts, so later frames still at 100 percent do not
                // start a second load.
                isLoading = true;
                StartCoroutine(WaitToLoad(1f));
            }
            
        }
    }

    /// <summary>
    /// Waits amount seconds of scaled game time and then loads Level1 by name: 3 seconds on mobile,
    /// 1 second after streaming completes.
    /// </summary>
    IEnumerator WaitToLoad(float amount)
    {
        yield return new WaitForSeconds(amount);
        Debug.Log("Loading the level");
        Application.LoadLevel("Level1");
    }

    /// <summary>
    /// Opens a fixed site address in the browser; no device or game type check applies here.
    /// </summary>
    public void ClickedPreloaderY8()
    {
        Application.OpenURL("http://www.y8.com");
    }

    public void ClickedPreLoader()
    {
        Application.OpenURL("http://www.sponsor.example/?utm_source=cargames&utm_medium=games&utm_content=preloader&utm_campaign=stuntman");
    }
}
