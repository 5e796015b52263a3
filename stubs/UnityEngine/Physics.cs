// Stands in for Unity's engine API: colliders (NGUI's clicks look for them; there is no physics here).
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
	}
}
