// Stand-in for ClockStone Audio Toolkit's SingletonMonoBehaviour<T>: the one live component of type T in the scenes.
public class SingletonMonoBehaviour<T> : UnityEngine.MonoBehaviour where T : UnityEngine.MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (T)FindObjectOfType(typeof(T));
			}
			return instance;
		}
	}

	public static bool DoesInstanceExist()
	{
		return Instance != null;
	}
}
