/*
 * Holds the NGUI parts of one list button that UIDecisionList configures.
 */
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    public class UIDecisionListButton : MonoBehaviour
    {
        public UILabel Label;
        public UIButton Button;
        public UISprite Sprite;
        public UIVoteMarker VoteMarker;
        public UIDecisionAnswer DecisionAnswer;
    }
}
