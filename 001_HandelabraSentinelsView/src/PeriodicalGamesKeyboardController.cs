using UnityEngine;

namespace Handelabra.Sentinels.View
{
    public class PeriodicalGamesKeyboardController : KeyboardController
    {
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
