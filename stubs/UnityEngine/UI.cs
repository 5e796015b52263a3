// Stands in for Unity's engine API: the uGUI RawImage (UnityEngine.UI); nothing is drawn.
namespace UnityEngine.UI
{
	public class RawImage : Behaviour
	{
		public Material material;
	}
}
