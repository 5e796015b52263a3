// Stand-in for NGUI's NGUIText: only the text alignment values the client sets.
public static class NGUIText
{
	public enum Alignment { Automatic, Left, Center }
}
