using UnityEngine;
using DranoNo.Controllers.Private;
using DranoNo.Controllers;
using DranoNo.Controllers.Public;
using UnityEngine.Events;

/// <summary>
/// Demonstrates how to use links in the HTML content
/// </summary>
public class HtmlLinkExample : MonoBehaviour {

    /// <summary>
    /// The HTML content text control.
    /// </summary>
    public HtmlContentControler HTMLContentControler;

    /// <summary>
    /// The scene display control.
    /// This is required because links which navigate to another content require to set up the current content.
    /// </summary>
    public SceneDisplayControler sceneDisplayControler;

    /// <summary>
    /// The Unity3D content, that is the target for the link.
    /// </summary>
    public GameObject Link3TargetContent;

    /// <summary>
    /// The link clicked event.
    /// </summary>
    UnityEvent<string> e;

	int ctr;

    // Use this for initialization
    void Start ()
    {
		
    }

    // Update is called once per frame
    void Update ()
    {
        // register own handler for the Link Clicked event, it must be done when the html content is available
        if (e == null)
        {
            // Done in Update because the link event is only available once the HTML content
            // exists; e being set stops the listener being added twice.
            e = HTMLContentControler.GetLinkClickedEvent();
            e.AddListener(LinkClicked);
        }
    }

    // Handles the link clicked event
    void LinkClicked(string link)
    {
        switch (link)
        {
            case "link1":
                ctr++;
                // Appends to the current content, so each click grows the page and the counter
                // keeps counting.
                HTMLContentControler.SetHtmlContent(HTMLContentControler.GetHtmlContent() + 
                    "<br/><p align=center>You have clicked the link on a picture " + ctr.ToString() + (ctr > 1 ? " times.":" time.") + "</p>");
                break;
            case "link2":
                // Replaces the whole page by script, so its earlier state cannot be reached by
                // back navigation.
                HTMLContentControler.SetHtmlContent("This link changed the page completely, but still within one page content " +
                    "(you basically redrew the page by a script). This can be useful, but the app has no control over it, so for example the " + 
                    "'back' button will not be able to navigate you to the original state of this page." +
                    "<br/>For changing the content completely, consider linking to another content, like this: " +
                    "<br/><a href='link3'>Take me to another content!</a> ");
                break;
            case "link3":
                // Moves to another content through the scene display controller, so navigation
                // knows the current content.
                sceneDisplayControler.ShowContent(Link3TargetContent, 0);
                break;
            // more links, if needed in the same way
        }
    }
}
