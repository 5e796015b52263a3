/*
 * Shows DisplayLabel only while the UISlider on this same GameObject sits exactly at 1, rechecking
 * every frame and hiding the label at any other value.
 */
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    public class DisplayUntilTappedLabel : MonoBehaviour
    {
        public UILabel DisplayLabel;

        [System.NonSerialized]
        private UISlider _uiSlider;

        // Use this for initialization
        void Start()
        {
            // Looked up once here; Update reads it every frame after this.
            _uiSlider = gameObject.GetComponent<UISlider>();
        }

        // Update is called once per frame
        void Update()
        {
            if (_uiSlider.value == 1)
            {
                DisplayLabel.gameObject.SetActive(true);
            }
            else
            {
                DisplayLabel.gameObject.SetActive(false);
            }
        }
    }
}
