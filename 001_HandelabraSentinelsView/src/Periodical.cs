/*
 * A Parse-backed periodical with a title, description, start and end dates and a linked Scenario,
 * plus a helper that adds this periodical's id to the scenario's multiplayer room properties.
 */
using System;
using Parse;

namespace Handelabra.Sentinels.View
{
	[ParseClassName("Periodical")]
	public class Periodical : BaseParseObject
	{
		public const string TitleKey = "title";
		public const string DescriptionKey = "description";
		public const string ScenarioKey = "scenario";
		public const string StartDateKey = "startDate";
		public const string EndDateKey = "endDate";

        #region Public Constructors

        public Periodical()
            :base()
        {
        }

        #endregion

		/// <summary>
		/// The query in ScenarioManager includes "scenario", so periodicals fetched there arrive
		/// with the scenario's data.
		/// </summary>
		public Scenario Scenario {
			get {
				return GetValue<Scenario>(ScenarioKey);
			}
		}

		public string Title {
			get {
				return GetValue<string>(TitleKey);
			}
		}

		public string Description {
			get {
				return GetValue<string>(DescriptionKey);
			}
		}

		public DateTime? StartDate {
			get {
				return GetValue<DateTime?>(StartDateKey);
			}
		}

		public DateTime? EndDate {
			get {
				return GetValue<DateTime?>(EndDateKey);
			}
		}

		public override string ToString ()
		{
			return string.Format("[Periodical: ObjectId={0}, Title={1}, Description={2}, StartDate={3}, EndDate={4}]", ObjectId, Title, Description, StartDate, EndDate);
		}

		public ExitGames.Client.Photon.Hashtable GetMultiplayerRoomProperties()
		{
			// Starts from the scenario's table and then adds this periodical's ObjectId under
			// "C8".
			ExitGames.Client.Photon.Hashtable result = Scenario.GetMultiplayerRoomProperties();
			result["C8"] = this.ObjectId;
			return result;
		}
	}
}
