// Stand-in for NGUI's UIBasicSprite: shared base of sprites and textures, with the flip setting.
public abstract class UIBasicSprite : UIWidget
{
	public enum Flip { Nothing, Horizontally }

	public Flip flip = Flip.Nothing;
}
