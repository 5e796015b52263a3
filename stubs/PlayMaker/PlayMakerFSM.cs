// Stand-in for PlayMaker (HutongGames.PlayMaker.Fsm and the PlayMakerFSM component). No state machine runs:
// SendEvent only records the event.
using System.Collections.Generic;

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

	/// <summary>The events sent to this machine, oldest first.</summary>
	public readonly List<string> SentEvents = new List<string>();

	public void SendEvent(string eventName)
	{
		SentEvents.Add(eventName);
	}
}
