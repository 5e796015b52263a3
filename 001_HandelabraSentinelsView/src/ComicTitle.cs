/*
 * Holds one comic series used for room naming: a name, an inclusive range of issue numbers and the
 * expansions that unlock it, which RoomNameGenerator reads to pick a random issue.
 */
using System.Collections.Generic;
using System.Linq;

namespace Handelabra.Sentinels.View
{
	public class ComicTitle
	{
		public ComicTitle(string name, int maxIssueNumber, int minIssueNumber, IEnumerable<string> expansions)
		{
			Name = name;
			MaxIssueNumber = maxIssueNumber;
			MinIssueNumber = minIssueNumber;
			_expansionIdentifiers = expansions.ToList();
		}
		
		public string Name { get; private set; }
		
		public int MaxIssueNumber { get; private set; }
		
		public int MinIssueNumber { get; private set; }
		
		/// <summary>
		/// This count is inclusive, so MinIssueNumber 1 and MaxIssueNumber 20 give 20. It is this
		/// title's weight when a random issue is drawn.
		/// </summary>
		public int NumIssues { get { return this.MaxIssueNumber - this.MinIssueNumber + 1; } }
		
		private List<string> _expansionIdentifiers;
		public IEnumerable<string> ExpansionIdentifiers { get { return _expansionIdentifiers; } }
		
		public override string ToString()
		{
			return string.Format("[ComicTitle: Name={0}, MaxIssueNumber={1}, MinIssueNumber={2}, NumIssues={3}, ExpansionIdentifiers={4}]", Name, MaxIssueNumber, MinIssueNumber, NumIssues, ExpansionIdentifiers);
		}
	}
}
