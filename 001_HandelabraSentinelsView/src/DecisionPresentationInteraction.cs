/*
 * The ways the player can act on a decision that is shown.
 */
namespace Handelabra.Sentinels.View
{
    public enum DecisionPresentationInteraction
    {
        Click,
        DragDrop,
        SelectAndConfirm,
    }
}
