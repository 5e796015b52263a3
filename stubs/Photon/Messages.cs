// Stand-in for ExitGames.Client.Photon's OperationResponse, EventData and ConnectionProtocol.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
	public enum ConnectionProtocol
	{
		Udp = 0
	}

	/// <summary>The answer to an operation a client sent.</summary>
	public class OperationResponse
	{
		public byte OperationCode;
		public short ReturnCode;
		public string DebugMessage;
		public Dictionary<byte, object> Parameters = new Dictionary<byte, object>();

		public override string ToString()
		{
			return string.Format("OperationResponse {0}: ReturnCode: {1} ({2}).", OperationCode, ReturnCode, DebugMessage);
		}
	}

	/// <summary>An event sent to a client by the server or by another player.</summary>
	public class EventData
	{
		public byte Code;
		public Dictionary<byte, object> Parameters = new Dictionary<byte, object>();

		public override string ToString()
		{
			return string.Format("Event {0}.", Code);
		}
	}
}
