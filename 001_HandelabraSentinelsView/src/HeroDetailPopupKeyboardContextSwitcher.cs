/*
 * Each frame, copies the name of HeroPic's main texture into Subcontext whenever they differ, so
 * the keyboard subcontext follows the shown hero.
 */
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    public class HeroDetailPopupKeyboardContextSwitcher : KeyboardContextSwitcher
    {
        public UITexture HeroPic;

        private void Update()
        {
            if( HeroPic != null && this.Subcontext != HeroPic.mainTexture.name )
            {
                this.Subcontext = HeroPic.mainTexture.name;
            }
        }
    }
}
