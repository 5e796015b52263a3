// Stand-in for PlayMaker (HutongGames.PlayMaker.Fsm and the PlayMakerFSM component). No state machine runs:
// SendEvent does nothing.

namespace HutongGames.PlayMaker
{
	public class Fsm
	{
		public string Name;
	}
}

public class PlayMakerFSM : UnityEngine.MonoBehaviour
{
	public HutongGames.PlayMaker.Fsm Fsm = new HutongGames.PlayMaker.Fsm();

	public void SendEvent(string eventName)
	{
	}
}
