using UnityEngine;
using Handelabra;
using Handelabra.Sentinels.View;

/// <summary>
/// Opens the help panel on the target-selection page of the gameplay section.
/// </summary>
public class LoadHelpPage : MonoBehaviour
{
    public GameObject DecisionWindowConfirmButton;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void ShowDecisionWindowHelp()
    {
        UIGameView.Instance.HelpPanelContainer.gameObject.SetActive(true);
        UIGameView.Instance.HelpPanel.ShowPage("gameplay", "target-selection");
    }
}
