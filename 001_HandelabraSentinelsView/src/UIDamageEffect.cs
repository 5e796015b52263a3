/*
 * Keeps a damage effect on screen for Duration seconds when Play runs as a coroutine, then, if
 * asked, detaches, hides and destroys its object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Handelabra.Sentinels;
using Handelabra.Sentinels.Engine.Model;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.View;

namespace Handelabra.Sentinels.View
{
    public class UIDamageEffect : MonoBehaviour
    {
        public float Duration;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        public IEnumerator Play(bool removeAfterwards)
        {
            yield return new WaitForSeconds(Duration);

            if (removeAfterwards)
            {
                // Detaching first removes it from its parent's children at once, because Destroy
                // only takes effect at the end of the frame.
                this.transform.parent = null;
                gameObject.SetActive(false);
                Destroy(gameObject);
            }
        }
    }
}
