// Stand-in for NGUI's UIDragDropContainer: a surface that takes the items dropped on it (or on an object under it);
// UIDragDropItem moves a dropped item under reparentTarget, or under the container itself when none is set.
using UnityEngine;

public class UIDragDropContainer : MonoBehaviour
{
	public Transform reparentTarget;
}
