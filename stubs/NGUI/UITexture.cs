// Stand-in for NGUI's UITexture: keeps its texture and UV rectangle; nothing is drawn.
using UnityEngine;

public class UITexture : UIBasicSprite
{
	[SerializeField] Texture mTexture;

	public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
	public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
	public bool fixedAspect;
	/// <summary>Marks a texture whose loading and unloading the client's memory helper manages.</summary>
	public bool MemoryHelperManaged;
}
