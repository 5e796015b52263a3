namespace Handelabra.Sentinels.View
{
    /// <summary>
    /// Player actions outside decisions that tutorial events wait for; named by "specialAction" in
    /// the tutorial data.
    /// </summary>
    public enum TutorialSpecialAction
    {
        CardPlayed,
        ShowTrash,
        HideTrash,
        MeanwhileUsed,
        MeanwhileReturn,
    }
}
