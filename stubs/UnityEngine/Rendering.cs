// Stands in for Unity's engine API: cameras and drawing (Camera, GL, Renderer). Nothing is drawn.
namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		SolidColor = 2
	}

	public class Camera : Behaviour
	{
		public static Camera main { get { return FindObjectOfType<Camera>(); } }

		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public RenderTexture targetTexture;
		public float orthographicSize = 1f;

		public void Render() { }

		/// <summary>An orthographic camera whose half height is orthographicSize world units, centred on the screen.</summary>
		public Vector3 WorldToScreenPoint(Vector3 world)
		{
			Vector3 local = this.transform.InverseTransformPoint(world);
			float unit = Screen.height / (2f * this.orthographicSize);
			return new Vector3(Screen.width / 2f + local.x * unit, Screen.height / 2f + local.y * unit, local.z);
		}


	}

	public static class GL
	{
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
	}
}
