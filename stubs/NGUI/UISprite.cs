// Stand-in for NGUI's UISprite: keeps its sprite name; the atlas is not kept, as nothing is drawn.
public class UISprite : UIBasicSprite
{
	public UIAtlas atlas { set { } }
	public string spriteName = "";   // a serialized string, which Unity never loads as null
}
