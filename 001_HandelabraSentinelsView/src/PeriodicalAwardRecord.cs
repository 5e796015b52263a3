/*
 * Holds one periodical's progress as separate local and online ProgressRecords and converts it to
 * and from JSON. The periodical id is not written into this JSON, because AwardRecordDataModel
 * stores it as the dictionary key.
 */
using Boomlagoon.JSON;

namespace Handelabra.Sentinels.View
{
	public class PeriodicalAwardRecord
	{
		public PeriodicalAwardRecord (string periodicalObjectID)
		{
			PeriodicalObjectID = periodicalObjectID;
		}

		public PeriodicalAwardRecord (string periodicalObjectID, JSONObject jsonObject)
		{
			PeriodicalObjectID = periodicalObjectID;

			// Either part may be missing, in which case it stays null.
			if (jsonObject.ContainsKey("local")) {
				JSONObject localJSON = jsonObject.GetObject("local");
				LocalProgress = new ProgressRecord(localJSON);
			}

			if (jsonObject.ContainsKey("online")) {
				JSONObject onlineJSON = jsonObject.GetObject("online");
				OnlineProgress = new ProgressRecord(onlineJSON);
			}
		}

		#region Implemented members

		public string PeriodicalObjectID {
			get;
			private set;
		}

		public ProgressRecord LocalProgress {
			get;
			set;
		}

		public ProgressRecord OnlineProgress {
			get;
			set;
		}

		public JSONObject ToJSON ()
		{
			JSONObject result = new JSONObject();
			// Null parts are left out, so a record that is saved and read back is still missing
			// the same parts.
			if (LocalProgress != null) {
				result["local"] = LocalProgress.ToJSON();
			}

			if (OnlineProgress != null) {
				result["online"] = OnlineProgress.ToJSON();
			}
			return result;
		}

		#endregion


	}
}
