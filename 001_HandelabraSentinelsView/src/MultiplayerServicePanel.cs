/*
 * Base Unity panel for a multiplayer login service, whose subclasses override the authentication,
 * profile and event hooks. Show activates the panel with a details message and an optional login
 * button, and Hide deactivates it. Unsubscription runs automatically when Unity destroys the
 * object.
 */
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using UnityEngine;

namespace Handelabra.Sentinels.View
{
  public class MultiplayerServicePanel : MonoBehaviour
  {
    public MultiplayerMenuViewController ViewController;
    public UILabel TitleLabel;
    public UILabel DetailsLabel;
    public UIButton LoginButton;
    public UIButton ProfileButton;
    protected bool _subscribed;

    public MultiplayerServicePanel()
    {
    }

    /// <summary>
    /// The base version only hides the profile button.
    /// </summary>
    public virtual void Authenticate()
    {
      ShowProfileButton(false);
    }

    public virtual void ShowProfile()
    {
    }

    public virtual void SubscribeEvents()
    {
    }

    protected virtual void UnsubscribeEvents()
    {
    }

    protected void Show(string details, bool showLoginButton)
    {
      gameObject.SetActive(true);
      DetailsLabel.text = details;
      LoginButton.gameObject.SetActive(showLoginButton);
    }

    protected void Hide()
    {
      gameObject.SetActive(false);
    }

    public void ShowProfileButton(bool show)
    {
      // The profile button is optional; a missing or destroyed one is skipped, since Unity's null
      // comparison treats destroyed objects as null.
      if (!(ProfileButton != null))
        return;
      ProfileButton.gameObject.SetActive(show);
    }

    /// <summary>
    /// Unity calls this on destruction, releasing whatever a subclass subscribed.
    /// </summary>
    private void OnDestroy()
    {
      UnsubscribeEvents();
    }
  }
}
