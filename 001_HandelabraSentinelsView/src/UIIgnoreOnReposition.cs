/*
 * Empty marker component with no fields or behaviour of its own.
 */
namespace Handelabra.Sentinels.View
{
    using UnityEngine;

    public class UIIgnoreOnReposition : MonoBehaviour
    {
    }
}
