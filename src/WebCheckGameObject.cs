using UnityEngine;
using System;


/// <summary>
/// When the page URL contains a listed domain, hides more-games buttons and blocks outbound links.
/// Tags outbound links with the hosting page's domain.
/// </summary>
public class WebCheckGameObject : MonoBehaviour
{

    public string DomainName;
    public string GameName;
    public GameObject[] MoreGames;
    public GameObject[] Scale;
    /// <summary>
    /// Matched as substrings of the full page URL, not only of its host.
    /// </summary>
    public String[] DomainsToIgnore = new String[] { "id.net", "dollmania.com", "y8.com", "pog.com", "gamepost.com", "unitygamehub.com" };
    bool CanClick = true;

    public bool CheckSiteURL;

    public void Awake()
    {
        // Runs in Awake so DomainName is set before any click handler can read it.
        ResolvePageAddress();
    }

    public void Start()
    {
        // Finds all more games buttons
        MoreGames = GameObject.FindGameObjectsWithTag("MoreGames");
        // Finds all scale buttons
        Scale = GameObject.FindGameObjectsWithTag("Y8Scale");
        // Checks our domain name and sees if we need to disable everything or not
        CheckDomains();
    }
    public void CheckDomains()
    {
        // Loops through all domains on which we need to not show more games buttons and hides them.
        foreach (String domain in DomainsToIgnore)
        {
            if (Application.absoluteURL.Contains(domain))
            {
                DisableAllMoreGamesButtons();
            }
        }
        // Loops through all domains on which url clicking must be disabled and disables it
        foreach (String domain in DomainsToIgnore)
        {
            if (Application.absoluteURL.Contains(domain))
            {
                CanClick = false;
            }
        }
    }


    /// <summary>
    /// This is the provided domain name based on the url for tracking know who's website it is.
    /// </summary>
  
    public void ResolvePageAddress()
    {
        // With this off, DomainName keeps its inspector value.
        if (!CheckSiteURL)
            return;

        // Throws when absoluteURL is not an absolute URI.
        Uri uri = new Uri(Application.absoluteURL);
        SetPageAddress(uri.Host);
    }
    //This sets the domain name
    public void SetPageAddress(string address)
    {
        DomainName = address;
    }

    /// <summary>
    /// This is for clicked events.
    /// </summary>
    // Clicking on the preloader logo
    public void ClickedPreLoader()
    {
        // CanClick is false once CheckDomains has matched a listed domain.
        if (CanClick == false)
            return;

		// The hosting domain is sent as the source and GameName as the campaign.
		Application.OpenURL ("http://www.y8.com/?utm_source=" + DomainName + "&utm_medium=g_prelogo&utm_campaign=" + GameName);
    }
    //clicking on the more games button
    public void ClickedMoreGames()
    {
        if (CanClick == false)
            return;

		Application.OpenURL ("http://www.y8.com/?utm_source=" + DomainName + "&utm_medium=g_moregames&utm_campaign=" + GameName);
    }
    // Clicking on the logo
    public void ClickedLogo()
    {
        if (CanClick == false)
            return;

		Application.OpenURL ("http://www.y8.com/?utm_source=" + DomainName + "&utm_medium=g_menulogo&utm_campaign=" + GameName);
    }

    public void IdnetLink()
    {
        if (CanClick == false)
            return;

        Application.OpenURL("http://www.id.net");
    }

    /// <summary>
    /// This is for disabling more games buttons.
    /// </summary>

    public void DisableAllMoreGamesButtons()
    {
        // This is for disabling the more games buttons
        foreach (GameObject go in MoreGames)
        {
            go.SetActive(false);
        }
        // This is for disabling the scale buttons
        foreach (GameObject scaleButton in Scale)
        {
            // Only the scale effect is turned off. These buttons stay visible and clickable.
            if (scaleButton.GetComponent<UIButtonScale>())
            {
                scaleButton.GetComponent<UIButtonScale>().enabled = false;
            }
        }
    }


}
