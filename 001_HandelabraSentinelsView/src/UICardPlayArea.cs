using UnityEngine;

namespace Handelabra.Sentinels.View
{
    /// <summary>
    /// Marker component with no behaviour of its own.
    /// </summary>
    public class UICardPlayArea : MonoBehaviour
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
