// Stand-in for NGUI's UISprite: keeps its atlas and sprite name; nothing is drawn.
using UnityEngine;

public class UISprite : UIBasicSprite
{
	[SerializeField] UIAtlas mAtlas;

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
	public string spriteName = "";   // a serialized string, which Unity never loads as null
}
