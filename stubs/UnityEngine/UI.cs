// Stands in for Unity's engine API: the uGUI RawImage (UnityEngine.UI); holds its texture, nothing is drawn.
namespace UnityEngine.UI
{
	public class RawImage : Behaviour
	{
		public Texture texture;
		public Material material;
	}
}
