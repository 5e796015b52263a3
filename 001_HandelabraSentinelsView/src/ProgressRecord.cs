/*
 * Progress in one mode: whether undo was used, the number of attempts and the award earned, stored
 * in JSON as "usedUndo", "attempts" and "award".
 */
using Boomlagoon.JSON;

namespace Handelabra.Sentinels.View
{
	public class ProgressRecord
	{
		#region Public members

		public ProgressRecord ()
		{
			UsedUndo = false;
			NumberOfAttempts = 0;
			Award = ScenarioManager.PeriodicalAward.None;
		}

		public ProgressRecord (JSONObject jsonObject)
		{
			UsedUndo = jsonObject.GetBoolean("usedUndo");
			// The JSON number is truncated to int, and the award is stored as its enum number.
			NumberOfAttempts = (int)jsonObject.GetNumber("attempts");
			Award = (ScenarioManager.PeriodicalAward)(int)jsonObject.GetNumber("award");
		}

		public bool UsedUndo {
			get;
			set;
		}

		public int NumberOfAttempts {
			get;
			set;
		}

		public ScenarioManager.PeriodicalAward Award {
			get;
			set;
		}

		public JSONObject ToJSON()
		{
			JSONObject result = new JSONObject();
			result["usedUndo"] = UsedUndo;
			result["attempts"] = NumberOfAttempts;
			result["award"] = (int)Award;
			return result;
		}

		#endregion

	}
}
