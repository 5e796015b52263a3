// Stand-in for HOTween's EaseType: the easing curves the client asks for.
namespace Holoville.HOTween
{
	public enum EaseType
	{
		Linear,
		EaseInQuad, EaseOutQuad, EaseInOutQuad,
		EaseInCubic, EaseOutCubic, EaseInOutCubic,
		EaseInQuart, EaseOutQuart, EaseInOutQuart
	}
}
