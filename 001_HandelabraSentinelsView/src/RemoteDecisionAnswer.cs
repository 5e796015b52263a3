/*
 * Carries a player's answer to a pending decision across the network. It serialises to and from a
 * Photon Hashtable under one- or two-letter keys, can be refreshed from a newer answer for the
 * same decision, and finally applies itself to the local decision object. Fields at their defaults
 * are left out when writing and restored as defaults when reading, which keeps messages small.
 */
using System;

using UnityEngine;
using ExitGames.Client.Photon;

using Handelabra.Sentinels.Engine.Controller;

namespace Handelabra.Sentinels.View
{
	public class RemoteDecisionAnswer : BaseRemoteRequest
	{
		private const string DecisionIdentifierKey = "d";
		private const string AnswerIndexKey = "i";
		private const string AutoDecidedKey = "a";
		private const string SkippedKey = "s";
		private const string IsUnilateralKey = "u";
		private const string IsUnilateralForAnotherPlayerKey = "ua";

		public RemoteDecisionAnswer(string decisionIdentifier, int? answerIndex, bool autoDecided, bool skipped, int playerID, bool isUnilateral, bool isUnilateralForAnotherPlayer) : base(playerID)
		{
			DecisionIdentifier = decisionIdentifier;
			AnswerIndex = answerIndex;
			AutoDecided = autoDecided;
			Skipped = skipped;
			IsUnilateral = isUnilateral;
			IsUnilateralForAnotherPlayer = isUnilateralForAnotherPlayer;
		}

		/// <summary>
		/// Every key except the decision identifier is optional. The casts unbox exactly, so an
		/// answer index must arrive as an int and each flag as a bool, or an InvalidCastException
		/// is thrown.
		/// </summary>
		public RemoteDecisionAnswer(Hashtable hash) : base(hash)
		{
			DecisionIdentifier = (string)hash[DecisionIdentifierKey];
			if (hash.ContainsKey(AnswerIndexKey))
			{
				AnswerIndex = (int)hash[AnswerIndexKey];
			}

			if (hash.ContainsKey(AutoDecidedKey))
			{
				AutoDecided = (bool)hash[AutoDecidedKey];
			}

			if (hash.ContainsKey(SkippedKey))
			{
				Skipped = (bool)hash[SkippedKey];
			}

			if (hash.ContainsKey(IsUnilateralKey))
			{
				IsUnilateral = (bool)hash[IsUnilateralKey];
			}

			if (hash.ContainsKey(IsUnilateralForAnotherPlayerKey))
			{
				IsUnilateralForAnotherPlayer = (bool)hash[IsUnilateralForAnotherPlayerKey];
			}
		}

		public string DecisionIdentifier { get; private set; }
		public int? AnswerIndex { get; private set; }
		public bool AutoDecided { get; private set; }
		public bool Skipped { get; private set; }
		public bool IsUnilateral { get; private set; }
		public bool IsUnilateralForAnotherPlayer { get; private set; }

		public override Hashtable ToHashtable()
		{
			Hashtable hash = base.ToHashtable();
			hash[DecisionIdentifierKey] = DecisionIdentifier;
			// A null index and false flags are omitted here; the hash constructor treats their
			// absence as those same values, so a round trip preserves them.
			if (AnswerIndex != null)
			{
				Debug.Log("Sending Answer Index: " + AnswerIndex.Value);
				hash[AnswerIndexKey] = AnswerIndex.Value;
			}

			if (AutoDecided != false)
			{
				hash[AutoDecidedKey] = AutoDecided;
			}

			if (Skipped != false)
			{
				hash[SkippedKey] = Skipped;
			}

			if (IsUnilateral != false)
			{
				hash[IsUnilateralKey] = IsUnilateral;
			}

			if (IsUnilateralForAnotherPlayer != false)
			{
				hash[IsUnilateralForAnotherPlayerKey] = IsUnilateralForAnotherPlayer;
			}

			return hash;
		}

		public void Update(RemoteDecisionAnswer answer)
		{
			// Copies all five answer fields, but not the player ID, and only for the same
			// decision; an answer meant for another decision is logged and ignored.
			if (DecisionIdentifier == answer.DecisionIdentifier)
			{
				AnswerIndex = answer.AnswerIndex;
				AutoDecided = answer.AutoDecided;
				Skipped = answer.Skipped;
				IsUnilateral = answer.IsUnilateral;
				IsUnilateralForAnotherPlayer = answer.IsUnilateralForAnotherPlayer;
			}
			else
			{
				Debug.LogWarning("Not updating RemoteDecisionAnswer with mismatched decision identifier.");
			}
		}

		public void Apply(IDecision decision)
		{
			Debug.Log("Remote decision has been answered, applying it locally: " + this);
			// The outcomes are checked in priority order: an explicit choice wins over
			// auto-decide, which wins over skip. If none is set, the decision is left untouched.
			if (AnswerIndex.HasValue)
			{
				decision.ChooseIndex(AnswerIndex.Value);
			}
			else if (AutoDecided)
			{
				decision.AutoDecide();
			}
			else if (Skipped)
			{
				decision.Skip();
			}
		}

		public override string ToString()
		{
			return string.Format ("[RemoteDecisionAnswer: DecisionIdentifier=D{0}, AnswerIndex={1}, AutoDecided={2}, Skipped={3}, PlayerID={4}, IsUnilateral={5}]", DecisionIdentifier, AnswerIndex, AutoDecided, Skipped, PlayerID, IsUnilateral);
		}
	}
}
