/*
 * Tracks periodicals fetched from Parse and the player's award progress on each one. The fetch
 * methods fill a cache keyed by ObjectId and set LatestPeriodical or OrderedPeriodicals, then call
 * the caller's handler. Progress is kept in a lazily loaded AwardRecordDataModel, with separate
 * local and online records for each periodical. Getters only read. Setters create any missing
 * records and save by default. Awards are graded from attempts, undo use and whether the
 * periodical is running now, which can only be known for periodicals already in the cache.
 */
using System;
using UnityEngine;
using Parse;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

namespace Handelabra.Sentinels.View
{
	public static class ScenarioManager
	{
		/// <summary>
		/// ProgressRecord saves these as ints, so reordering them changes the meaning of saved
		/// files.
		/// </summary>
		public enum PeriodicalAward
		{
			None = 0,
			Good,
			Fine,
			NearMint,
			Mint
		}

		public delegate void PeriodicalQuerySingleResultHandler(Periodical periodical);

		public delegate void PeriodicalQueryResultsHandler(IEnumerable<Periodical> periodicals);

		#region Public Properties

		public static Periodical LatestPeriodical {
			get;
			private set;
		}

		public static IEnumerable<Periodical> OrderedPeriodicals {
			get; private set;
		}

		static AwardRecordDataModel _awardRecords;

		/// <summary>
		/// The first access loads saved awards from storage.
		/// </summary>
		public static AwardRecordDataModel AwardRecords {
			get {
				if (_awardRecords == null) {
					Debug.Log("Initializing AwardRecords");
					_awardRecords = new AwardRecordDataModel();
				}
				return _awardRecords;
			}
		}

		#endregion

		#region Private Members

		/// <summary>
		/// Only the two fetch methods fill this. GetPeriodicalByID, and through it award grading,
		/// read from it.
		/// </summary>
		[NonSerialized]
		private static Dictionary<string, Periodical> _fetchedPeriodicals = new Dictionary<string, Periodical>();

		#endregion

		#region Private Static Functions

		/// <summary>
		/// Leaving out past periodicals keeps those whose end date is now or later; leaving out
		/// future ones keeps those already started. Results come newest start first, with the
		/// linked scenario fetched too. For example, passing false and false returns only
		/// periodicals running now.
		/// </summary>
		static ParseQuery<Periodical> GetPeriodicalQuery(bool includePast, bool includeFuture)
		{
			ParseQuery<Periodical> query = new ParseQuery<Periodical>("Periodical");
			if (!includePast) {
				query = query.WhereGreaterThanOrEqualTo("endDate", DateTime.UtcNow);
			}

			if (!includeFuture) {
				query = query.WhereLessThanOrEqualTo("startDate", DateTime.UtcNow);
			}

			query = query.OrderByDescending("startDate").Include("scenario");

			return query;
		}

		#endregion

		#region Public Static Functions

		#region Network Queries

		public static void FetchLatestPeriodicalAsync(PeriodicalQuerySingleResultHandler resultHandler)
		{
			ParseQuery<Periodical> query = GetPeriodicalQuery(false, false);

			// Yields null when nothing is running, and LatestPeriodical then becomes null.
			Task<Periodical> currentWebQuery = query.FirstOrDefaultAsync().OnMainThread();
			currentWebQuery.ContinueWith((Task<Periodical> t) => {
				// A failed or cancelled query is logged and the handler gets null.
				if (t.IsFaulted || t.IsCanceled) {
					Debug.LogError("FetchLatestPeriodical failed: " + t.Exception);
					resultHandler(null);
					return;
				}
				LatestPeriodical = t.Result;
				if (LatestPeriodical != null) {
					Debug.Log("Latest periodical: " + LatestPeriodical.Title);
					_fetchedPeriodicals[LatestPeriodical.ObjectId] = LatestPeriodical;
				}
				else {
					Debug.Log("Latest periodical is null");
				}
				resultHandler(t.Result);
			});
		}

		public static void FetchAllPeriodicalsAsync(PeriodicalQueryResultsHandler resultsHandler)
		{
			// Includes past and current periodicals, newest start first.
			ParseQuery<Periodical> query = GetPeriodicalQuery(true, false);

			Task<IEnumerable<Periodical>> currentWebQuery = query.FindAsync().OnMainThread();
			currentWebQuery.ContinueWith((Task<IEnumerable<Periodical>> t) => {
				if (t.IsFaulted || t.IsCanceled) {
					Debug.LogError("FetchAllPeriodicals failed: " + t.Exception);
					resultsHandler(Enumerable.Empty<Periodical>());
					return;
				}
				Debug.Log("FetchAllPeriodicals found " + t.Result.Count() + " results");

				foreach (var periodical in t.Result) {
					_fetchedPeriodicals[periodical.ObjectId] = periodical;
				}
				// Replaces any value FetchLatestPeriodicalAsync stored; the first result here is
				// the most recently started periodical. If the query fails, neither property
				// changes.
				ScenarioManager.OrderedPeriodicals = t.Result;
				ScenarioManager.LatestPeriodical = t.Result.FirstOrDefault();
				resultsHandler(t.Result);
			});
		}

		#endregion

		#region Query Results

		public static Periodical GetPeriodicalByID(string objectID)
		{
			Periodical result = null;
			_fetchedPeriodicals.TryGetValue(objectID, out result);
			return result;
		}

		public static int? FindIndexOfPeriodical(string objectID)
		{
			int? result = null;

			if (OrderedPeriodicals != null)
			{
				// Null until FetchAllPeriodicalsAsync has filled OrderedPeriodicals.
				result = OrderedPeriodicals.Select(p => p.ObjectId).IndexOf(objectID);
			}

			return result;
		}

		#endregion

		#region Periodical Awards

		/// <summary>
		/// Grades and stores an award only when none is recorded yet, so an earlier award is kept
		/// even if a better one is possible now.
		/// </summary>
		public static PeriodicalAward UpdateAwardForPeriodical(string objectID, bool multiplayer)
		{
			PeriodicalAward award = GetAwardForPeriodical(objectID, multiplayer);
			if (award == PeriodicalAward.None)
			{
				award = GetBestPossibleAwardForPeriodical(objectID, multiplayer);
				SetAwardForPeriodical(objectID, award, multiplayer);
			}

			return award;
		}

		public static PeriodicalAward GetBestPossibleAwardForPeriodical(string objectID, bool multiplayer)
		{
			PeriodicalAward award = PeriodicalAward.None;
			int attempts = GetNumberOfAttemptsForPeriodical(objectID, multiplayer);
			bool isCurrent = false;
			{
				Periodical periodical = ScenarioManager.GetPeriodicalByID(objectID);
				// A periodical that is not in the cache, or that lacks either date, counts as not
				// current, which limits the result to Good.
				if (periodical != null && periodical.StartDate != null && periodical.EndDate != null)
				{
					DateTime now = DateTime.UtcNow;
					isCurrent = now >= periodical.StartDate && now <= periodical.EndDate;
				}
			}

			// Example for a current periodical: attempt 1 without undo gives Mint; attempt 1 with
			// undo or attempt 2 gives NearMint; attempt 3 gives Fine. Outside the date range the
			// result is Good. Since the second test is attempts <= 2, zero attempts also gives
			// NearMint.
			if (isCurrent && attempts == 1 && !ScenarioManager.GetUsedUndoForPeriodical(objectID, multiplayer))
			{
				award = PeriodicalAward.Mint;
			}
			else if (isCurrent && attempts <= 2)
			{
				award = PeriodicalAward.NearMint;
			}
			else if (isCurrent)
			{
				award = PeriodicalAward.Fine;
			}
			else
			{
				award = PeriodicalAward.Good;
			}

			return award;
		}

		public static bool HasAnyAwardForPeriodical(string objectID)
		{
			// True when either the local or the online record holds an award other than None.
			return (ScenarioManager.GetAwardForPeriodical(objectID, false) != PeriodicalAward.None) ||
				!(ScenarioManager.GetAwardForPeriodical(objectID, true) == PeriodicalAward.None);
		}

		/// <summary>
		/// When createIfMissing is false this only reads, returning null if the periodical or this
		/// mode has no record. When it is true, it adds the periodical record and the mode's
		/// ProgressRecord as needed, so the result is never null.
		/// </summary>
		static ProgressRecord GetProgressForPeriodical(string objectID, bool online, bool createIfMissing = false)
		{
			ProgressRecord record = null;

			PeriodicalAwardRecord award = AwardRecords.GetPeriodicalAwardRecord(objectID, createIfMissing);
			if (award != null) {
				record = online ? award.OnlineProgress : award.LocalProgress;
				if (record == null && createIfMissing)
				{
					record = new ProgressRecord();
					if (online)
					{
						award.OnlineProgress = record;
					}
					else
					{
						award.LocalProgress = record;
					}
				}
			}
			return record;
		}


		public static PeriodicalAward GetAwardForPeriodical(string objectID, bool online)
		{
			PeriodicalAward award = PeriodicalAward.None;

			ProgressRecord record = GetProgressForPeriodical(objectID, online);
			if (record != null) {
				award = record.Award;
			}

			return award;

		}

		public static void SetAwardForPeriodical(string objectID, PeriodicalAward award, bool online, bool save = true)
		{
			// Creates the record if needed. Pass false for save to batch several changes and write
			// the file once.
			ProgressRecord record = GetProgressForPeriodical(objectID, online, true);
			if (record != null) {
				record.Award = award;
			}
			if (save) {
				AwardRecords.Save();
			}
		}

		public static int GetNumberOfAttemptsForPeriodical(string objectID, bool online)
		{
			int attempts = 0;
			ProgressRecord record = GetProgressForPeriodical(objectID, online);
			if (record != null) {
				attempts = record.NumberOfAttempts;
			}

			return attempts;
		}

		public static void SetNumberOfAttemptsForPeriodical(string objectID, int attempts, bool online, bool save = true)
		{
			ProgressRecord record = GetProgressForPeriodical(objectID, online, true);
			if (record != null) {
				record.NumberOfAttempts = attempts;
			}
			if (save) {
				AwardRecords.Save();
			}
		}

		public static void IncrementNumberOfAttemptsForPeriodical(string objectID, bool online)
		{
			// Reads and then writes, so a periodical with no record goes from 0 to 1, and the new
			// count is saved.
			int attempts = GetNumberOfAttemptsForPeriodical(objectID, online);
			SetNumberOfAttemptsForPeriodical(objectID, attempts + 1, online);
		}

		public static bool GetUsedUndoForPeriodical(string objectID, bool online)
		{
			bool result = false;
			ProgressRecord record = GetProgressForPeriodical(objectID, online);
			if (record != null) {
				result = record.UsedUndo;
			}

			return result;
		}

		public static void SetUsedUndoForPeriodical(string objectID, bool usedUndo, bool online, bool save = true)
		{
			ProgressRecord record = GetProgressForPeriodical(objectID, online, true);
			if (record != null) {
				record.UsedUndo = usedUndo;
			}
			if (save) {
				AwardRecords.Save();
			}
		}

		public static Color GetColorForAward(PeriodicalAward award)
		{
			Color color = Color.white;

			// Any value not listed, including None, stays white.
			switch (award) {
				case PeriodicalAward.Good:
					color = HexColor.HexToRGB("AB96F6");
					break;
				case PeriodicalAward.Fine:
					color = HexColor.HexToRGB("41ABFD");
					break;
				case PeriodicalAward.NearMint:
					color = HexColor.HexToRGB("FDFE83");
					break;
				case PeriodicalAward.Mint:
					color = HexColor.HexToRGB("80FE84");
					break;
			}

			return color;
		}

		public static string GetTitleForAward(PeriodicalAward award)
		{
			// None and any value not listed read as "None".
			string result = "None";

			switch (award) {
				case PeriodicalAward.Good:
					result = "Good";
					break;
				case PeriodicalAward.Fine:
					result = "Fine";
					break;
				case PeriodicalAward.NearMint:
					result = "Near Mint";
					break;
				case PeriodicalAward.Mint:
					result = "Mint";
					break;
			}

			return result;
		}

		#endregion



		#endregion
	}
}
