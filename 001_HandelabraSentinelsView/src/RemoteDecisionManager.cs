/*
 * Collects decisions made by remote players in a multiplayer room and turns them into final
 * answers that are applied to local engine decisions. Network events arrive through
 * RemoteDecisionAnswered. Votes are grouped by decision identifier and by player, and the room
 * master counts them under the room's voting style and broadcasts a final answer once one is
 * reached. Final answers wait in a queue until the engine asks for them through
 * ApplyRemoteAnswersToDecisions. Applied answers move to a completed list, so repeats for the same
 * decision are ignored and the room master can replay them to players who join later. All of this
 * state lives in four collections that ClearState empties together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Controller;
using Handelabra.Sentinels.Engine.Model;
using ExitGames.Client.Photon.LoadBalancing;
using UnityEngine;


namespace Handelabra.Sentinels.View
{
    public class RemoteDecisionManager
    {
        /// <summary>
        /// Final answers that have been received but not yet applied, in arrival order;
        /// EnqueueRemoteDecisionAnswer keeps at most one per decision identifier.
        /// </summary>
        [NonSerialized] private List<RemoteDecisionAnswer> _remoteDecisionAnswers = new List<RemoteDecisionAnswer>();
        /// <summary>
        /// Votes per decision identifier, with each inner dictionary keyed by the voter's player
        /// ID, so a player's later vote replaces the earlier one.
        /// </summary>
        [NonSerialized] private Dictionary<string, Dictionary<int, RemoteDecisionAnswer>> _remoteDecisionVotes = new Dictionary<string, Dictionary<int, RemoteDecisionAnswer>>();
        /// <summary>
        /// Identifiers of decisions already answered here; answers that arrive for them afterwards
        /// are dropped instead of queued.
        /// </summary>
        [NonSerialized] private HashSet<string> _completedRemoteDecisionIdentifiers = new HashSet<string>();
        /// <summary>
        /// Answers already applied, in the order they were applied, kept so the room master can
        /// replay them to a joining player.
        /// </summary>
        [NonSerialized] private List<RemoteDecisionAnswer> _completedRemoteDecisionAnswers = new List<RemoteDecisionAnswer>();

        public RemoteDecisionManager()
        {
            // Handlers are attached only if the multiplayer manager is initialized and has a
            // client when this instance is constructed; otherwise this instance receives no
            // answers or join notifications.
            SubscribeToEvents();
        }

        public IEnumerable<RemoteDecisionAnswer> RemoteDecisionAnswers
        {
            get { return _remoteDecisionAnswers; }
        }

        public IEnumerable<RemoteDecisionAnswer> CompletedRemoteDecisionAnswers
        {
            get { return _completedRemoteDecisionAnswers; }
        }

        private void SubscribeToEvents()
        {
            if (MultiplayerManager.Initialized)
            {
                if(MultiplayerManager.Instance.Client != null)
                {
                    MultiplayerManager.Instance.Client.OnRemoteDecisionAnswered += RemoteDecisionAnswered;
                    MultiplayerManager.Instance.Client.OnPlayerJoined += HandleOnPlayerJoined;
                }
            }
        }


        /// <summary>
        /// Empties the queued, voted and completed state together, for example between games; the
        /// event subscriptions made in the constructor stay in place.
        /// </summary>
        public void ClearState()
        {
            _remoteDecisionAnswers.Clear();
            _remoteDecisionVotes.Clear();
            _completedRemoteDecisionIdentifiers.Clear();
            _completedRemoteDecisionAnswers.Clear();
        }

        public IDecision ApplyRemoteAnswersToDecisions(IEnumerable<IDecision> decisions)
        {
            // go through our list of remote decision answers and see if we have any decisions that match the given decision's DecisionIdentifier
            IDecision decidedDecision = null;
            // Returns null when not in a room, when nothing is queued or when no decisions are
            // given.
            if (MultiplayerManager.IsInRoom && _remoteDecisionAnswers.Count > 0 && decisions.Count() > 0)
            {
                RemoteDecisionAnswer remoteAnswerToApply = null;
                IDecision targetDecision = null;
                // With a single decision, the first queued answer with its identifier is taken.
                // With several, the queued answers are scanned in arrival order and the first one
                // that matches any of the decisions wins, so at most one decision is answered per
                // call.
                if(decisions.Count() == 1)
                {
                    targetDecision = decisions.First();
                    remoteAnswerToApply = _remoteDecisionAnswers.FirstOrDefault(a => a.DecisionIdentifier == targetDecision.DecisionIdentifier);
                }
                else
                {
                    // go through all of our remoteanswers and see if it matches any of the given decisions
                    foreach (RemoteDecisionAnswer answer in _remoteDecisionAnswers)
                    {
                        targetDecision = decisions.FirstOrDefault( d => d.DecisionIdentifier == answer.DecisionIdentifier );
                        if(targetDecision != null)
                        {
                            remoteAnswerToApply = answer;
                            break;
                        }
                    }
                }
                if (remoteAnswerToApply != null && targetDecision != null)
                {
                    // The identifier is marked completed and the answer is removed from the queue
                    // before Apply runs, so a copy of the same answer that arrives later is
                    // ignored by EnqueueRemoteDecisionAnswer.
                    _completedRemoteDecisionIdentifiers.Add(targetDecision.DecisionIdentifier);
                    _completedRemoteDecisionAnswers.Add(remoteAnswerToApply);
                    _remoteDecisionAnswers.Remove(remoteAnswerToApply);
                    remoteAnswerToApply.Apply(targetDecision);
                    decidedDecision = targetDecision;
                }
            }
            return decidedDecision;
            
        }

        /// <summary>
        /// Single-decision form of ApplyRemoteAnswersToDecisions, with the same result and side
        /// effects.
        /// </summary>
        public IDecision ApplyRemoteAnswerToDecision(IDecision decision)
        {
            return ApplyRemoteAnswersToDecisions(new IDecision[] { decision });
        }

        public bool HasDecisionBeenRemotelyAnswered(IDecision decision)
        {
            bool decisionAnswered = false;

            // lets check if any remote votes have been sent that this player has not seen yet.  If this player is afk, count their vote
            // for them
            HeroTurnTakerController httc = decision.HeroTurnTakerController;
            // Besides answering, this has a side effect on the room master. If votes exist for the
            // decision and its controlling player is AFK, or the decision has no hero controller
            // and some player is AFK, the votes are recounted without the AFK players, which may
            // broadcast a final answer.
            if(MultiplayerManager.IsRoomMaster)
            {
                if(_remoteDecisionVotes.ContainsKey(decision.DecisionIdentifier))
                {
                    // check to see if the current player is afk (or if there are no players, which would mean this player is AFK)
                    if ((httc == null && MultiplayerManager.GetAfkPlayers().Count() > 0) || MultiplayerManager.IsAfk(httc))
                    {
                        Dictionary<int, RemoteDecisionAnswer> votes = _remoteDecisionVotes[decision.DecisionIdentifier];
                        IEnumerable<Player> playersVoting = MultiplayerManager.GetPlayersControllingAnyHeroes();
                        CheckVotesForFinalAnswer(votes, playersVoting);
                    }
                }
            }

            // The result reflects only final answers already in the queue, not pending votes.
            if (MultiplayerManager.IsInRoom && _remoteDecisionAnswers.Count > 0)
            {
                decisionAnswered = _remoteDecisionAnswers.Any( a => a.DecisionIdentifier == decision.DecisionIdentifier );
            }
            return decisionAnswered;
        }

        private void RemoteDecisionAnswered(RemoteDecisionAnswer answer, bool isVote, bool isFinalAnswer)
        {
            // Votes count only from players who control at least one hero; votes from anyone else
            // are dropped without being stored.
            if (isVote)
            {
                Debug.Log("Received vote decision answer: " + answer);
                IEnumerable<Player> playersControllingAnyHeroes = MultiplayerManager.GetPlayersControllingAnyHeroes();
                if (playersControllingAnyHeroes.Any( p => p.ID == answer.PlayerID))
                {
                    Dictionary<int, RemoteDecisionAnswer> votes;
                    if (!_remoteDecisionVotes.ContainsKey(answer.DecisionIdentifier))
                    {
                        votes = new Dictionary<int, RemoteDecisionAnswer>();
                        _remoteDecisionVotes[answer.DecisionIdentifier] = votes;
                    }
                    else
                    {
                        votes = _remoteDecisionVotes[answer.DecisionIdentifier];
                    }
                    // Keyed by player ID, so voting again replaces the player's previous vote on
                    // this decision.
                    votes[answer.PlayerID] = answer;
                    if (MultiplayerManager.IsRoomMaster)
                    {
                        // only try to get the final answer if this isn't a unilateral answer intended for a different player or if the
                        // player that made the initial decision went afk
                        if (!answer.IsUnilateralForAnotherPlayer || MultiplayerManager.IsAfk(answer.PlayerID))
                        {
                            CheckVotesForFinalAnswer(votes, playersControllingAnyHeroes);
                        }
                    }
                }
            }
            else if (isFinalAnswer)
            {
                // Final answers go through EnqueueRemoteDecisionAnswer, which merges them into a
                // queued answer for the same decision or drops them if that decision is already
                // completed.
                Debug.Log("Received final remote decision answer: " + answer);
                EnqueueRemoteDecisionAnswer(answer);
            }
            else if (MultiplayerManager.IsRoomMaster && answer.IsUnilateral)
            {
                Debug.Log("Received a unilateral answer to send out: " + answer);
                // The room master rebroadcasts a unilateral non-vote answer as final; the null
                // target here contrasts with HandleOnPlayerJoined, which passes the joining
                // player's ID.
                MultiplayerManager.SendFinalDecisionAnswer(answer, null);
            }
            else
            {
                Debug.LogWarning("Received decision answer we don't know how to handle: " + answer);
            }
        }

        private void CheckVotesForFinalAnswer(Dictionary<int, RemoteDecisionAnswer> votes, IEnumerable<Player> players )
        {
            Debug.Log("CheckVotesForFinalAnswer");
            // The quorum is the number of given players who are not AFK, so a player going AFK
            // lowers the count required; any vote that player already cast stays in the
            // dictionary.
            RemoteDecisionAnswer votedAnswer = GetDecisionAnswer(votes, players.Where(p => !MultiplayerManager.IsAfk(p)).Count());
            if (votedAnswer != null)
            {
                Debug.Log("Decision has been reached: " + votedAnswer);
                MultiplayerManager.SendFinalDecisionAnswer(votedAnswer, null);
            }

        }


        /// <summary>
        /// Returns the winning vote itself, or null when the room's voting style gives no result
        /// yet. Unanimous needs a vote from every counted player, with all votes equal in index,
        /// skip and auto-decide flags. Majority and Plurality first look for one option with at
        /// least half the voters plus one. Once everyone has voted, Plurality also accepts an
        /// option that strictly beats every other, and a tie yields null. Any other voting style
        /// yields null.
        /// </summary>
        public RemoteDecisionAnswer GetDecisionAnswer(Dictionary<int, RemoteDecisionAnswer> votes, int numberOfPlayersThatAreVoting )
        {
            GameConstants.VotingStyle votingStyle = MultiplayerManager.RoomVotingStyle;
            Debug.Log("Voting Style is: " + votingStyle);
            if(votingStyle == GameConstants.VotingStyle.Unanimous)
            {
                Debug.Log("Unanimous voting style, currently with " + votes.Count() + " total votes of " + numberOfPlayersThatAreVoting + " players.");
                if (votes.Count == numberOfPlayersThatAreVoting)
                {
                    // System.Tuple compares by value, so Distinct collapses votes that choose the
                    // same thing; for example, three votes for index 2 give one distinct tuple.
                    IEnumerable<Tuple<int?, bool, bool>> distinctVotes = votes.Values.Select(v => new Tuple<int?, bool, bool>(v.AnswerIndex, v.Skipped, v.AutoDecided)).Distinct();
                    if (distinctVotes.Count() == 1)
                    {
                        // if there is only one distinct kind of vote, then we have unanimous consent
                        return votes.Values.First();
                    }
                }
            }
            else if(votingStyle == GameConstants.VotingStyle.Majority || votingStyle == GameConstants.VotingStyle.Plurality)
            {
                // Integer division: 4 voters need 3 matching votes, 3 voters need 2, and 1 voter
                // needs 1.
                int votesNeeded = numberOfPlayersThatAreVoting / 2 + 1;
                if (votingStyle == GameConstants.VotingStyle.Majority)
                {
                    Debug.Log("There are currently " + votes.Count() + " total votes with " + votesNeeded + " same votes required between " + numberOfPlayersThatAreVoting + " players.");
                }
                else
                {
                    Debug.Log("There are currently " + votes.Count() + " total votes with " + votesNeeded + " same votes required for a majority or " + numberOfPlayersThatAreVoting + " votes required for a plurality between " + numberOfPlayersThatAreVoting + " players.");
                }
                IEnumerable<RemoteDecisionAnswer> allVotes = votes.Values;
                // These are lazy queries over the vote values, evaluated again each time they are
                // counted or enumerated.
                IEnumerable<RemoteDecisionAnswer> autoDecideVotes = allVotes.Where(v => v.AutoDecided);
                IEnumerable<RemoteDecisionAnswer> skippedVotes = allVotes.Where(v => v.Skipped);
                IEnumerable<RemoteDecisionAnswer> indexedVotes = allVotes.Where(v => v.AnswerIndex.HasValue);
                // if we have a majority
                if (votes.Count() >= votesNeeded)
                {
                    // Categories are checked in the order auto-decide, skip, then each answer
                    // index, and the first one to reach votesNeeded is returned.
                    if (autoDecideVotes.Count() >= votesNeeded)
                    {
                        // we have a majority automatic decision
                        return autoDecideVotes.FirstOrDefault();
                    }
                    else if(skippedVotes.Count() >= votesNeeded)
                    {
                        // we have a majority decision to skip if possible
                        return skippedVotes.FirstOrDefault();
                    }
                    else
                    {
                        // now go through any indexed votes and see if we have a majority decision for one of them
                        foreach(RemoteDecisionAnswer vote in indexedVotes)
                        {
                            // Counts the votes for this vote's index; for example, with 5 voters
                            // (3 needed) casting indices 1, 1, 2, 1, the first vote already finds
                            // three matches and is returned.
                            if (indexedVotes.Where(v => v.AnswerIndex.Value == vote.AnswerIndex.Value).Count() >= votesNeeded)
                            {
                                return vote;
                            }
                        }
                    }
                }
                // The plurality fallback applies only after every counted player has voted.
                if (votingStyle == GameConstants.VotingStyle.Plurality && votes.Count() == numberOfPlayersThatAreVoting)
                {
                    int numberOfAutoDecideVotes = autoDecideVotes.Count();
                    int numberOfSkippedVotes = skippedVotes.Count();
                    // Keyed by the first vote seen for each index, with that index's vote count as
                    // the value; for example, indices 1, 1, 3 give {vote for 1: 2, vote for 3: 1}.
                    Dictionary<RemoteDecisionAnswer, int> numberOfVotesPerIndex = new Dictionary<RemoteDecisionAnswer, int>();
                    foreach(RemoteDecisionAnswer remote in indexedVotes)
                    {
                        if(!numberOfVotesPerIndex.Keys.Any(d => d.AnswerIndex.Value == remote.AnswerIndex.Value))
                        {
                            numberOfVotesPerIndex.Add(remote, indexedVotes.Where(d => d.AnswerIndex.Value == remote.AnswerIndex.Value).Count());
                        }
                    }
                    int highestIndexedVote = numberOfVotesPerIndex.Count > 0 ? numberOfVotesPerIndex.Values.Max() : 0;
                    Debug.Log("AutoDecide Votes: " + numberOfAutoDecideVotes + " Skipped Votes: " + numberOfSkippedVotes + " Unique Index votes: " + highestIndexedVote);
                    // lets make sure that one option was voted on more than the others, if this is the case return the votes option
                    if (numberOfAutoDecideVotes > numberOfSkippedVotes && numberOfAutoDecideVotes > highestIndexedVote)
                    {
                        return autoDecideVotes.FirstOrDefault();
                    }
                    else if (numberOfSkippedVotes > numberOfAutoDecideVotes && numberOfSkippedVotes > highestIndexedVote)
                    {
                        return skippedVotes.FirstOrDefault();
                    }
                    else if(highestIndexedVote > numberOfAutoDecideVotes && highestIndexedVote > numberOfSkippedVotes)
                    {
                        // Example: 4 voters casting index 1, index 1, skip and auto-decide give a
                        // highest count of 2 against 1 and 1, and only one index holds that count,
                        // so the vote for index 1 wins. Two votes for index 1 and two for index 3
                        // leave two options at 2, so null is returned.
                        IEnumerable<KeyValuePair<RemoteDecisionAnswer, int>> voteOptions = numberOfVotesPerIndex.Where( v => v.Value == highestIndexedVote);
                        if(voteOptions.Count() == 1)
                        {
                            return voteOptions.FirstOrDefault().Key;
                        }
                    }
                }
            }
            Debug.Log("No decision reached yet. Returning null decision answer.");
            return null;
        }

        private void EnqueueRemoteDecisionAnswer(RemoteDecisionAnswer answer)
        {
            // At most one answer per decision identifier is queued: a newer final answer updates
            // the queued one in place rather than adding a second.
            RemoteDecisionAnswer existingAnswer = _remoteDecisionAnswers.Where(a => a.DecisionIdentifier == answer.DecisionIdentifier).FirstOrDefault();
            if(existingAnswer == null)
            {
                // Answers for decisions already applied are dropped, for example answers the room
                // master replays to a player who already has them.
                if (!_completedRemoteDecisionIdentifiers.Contains(answer.DecisionIdentifier))
                {
                    Debug.Log("Enqueueing answer: " + answer);
                    _remoteDecisionAnswers.Add(answer);
                }
                else
                {
                    Debug.LogWarning("Ignoring answer that has already been acted upon: " + answer);
                }
            }
            else
            {
                Debug.Log("Updating existing answer in the queue: " + existingAnswer + " to "  + answer);
                existingAnswer.Update(answer);
            }
        }

        // lets find out which players are voting for this answer
        public IEnumerable<Player> GetPlayersVotingForAnswer(UIDecisionAnswer answer)
        {
            List<Player> votingPlayers = new List<Player>();
            string decisionIdentifier = answer.DecisionPresentation.Decision.DecisionIdentifier;
            if (_remoteDecisionVotes.ContainsKey(decisionIdentifier))
            {
                Dictionary<int, RemoteDecisionAnswer> votes = _remoteDecisionVotes[decisionIdentifier];
                // A vote matches when its nullable answer index equals the answer's, so votes with
                // no index (skip or auto-decide) match an answer that also has none; players no
                // longer in the room are left out.
                IEnumerable<int> playerIDs = votes.Values.Where(v => v.AnswerIndex == answer.AnswerIndex && v.AnswerIndex.HasValue == answer.AnswerIndex.HasValue).Select(v => v.PlayerID).Distinct();
                foreach (int playerID in playerIDs)
                {
                    if(MultiplayerManager.PlayersInCurrentRoom.ContainsKey(playerID))
                    {
                        votingPlayers.Add(MultiplayerManager.PlayersInCurrentRoom[playerID]);
                    }
                }
            }
            return votingPlayers;
        }

        public void RemoveVotes(int playerID)
        {
            // Drops the player's vote from every decision but does not recount, so this call
            // produces no final answer.
            foreach(string key in _remoteDecisionVotes.Select( v => v.Key ))
            {
                // remove any votes that this player registered on votes
                if(_remoteDecisionVotes[key].ContainsKey(playerID))
                {
                    _remoteDecisionVotes[key].Remove(playerID);
                }
            }
        }

        private void HandleOnPlayerJoined(int playerID)
        {
            // Only the room master replays, and not for its own join; it sends each completed
            // final answer to the joining player in the order the answers were applied.
            if (MultiplayerManager.IsRoomMaster && playerID != MultiplayerManager.LocalPlayerID)
            {
                Debug.Log("Sending completed final decision answers to the joining player: " + playerID);
                foreach (RemoteDecisionAnswer finalDecisionAnswer in _completedRemoteDecisionAnswers)
                {
                    MultiplayerManager.SendFinalDecisionAnswer(finalDecisionAnswer, playerID);
                }
            }
        }

        /// <summary>
        /// Each answer passes through EnqueueRemoteDecisionAnswer, so answers for the same decision
        /// are merged and completed decisions are skipped.
        /// </summary>
        public void AddSyncedDecisionAnswers(IEnumerable<RemoteDecisionAnswer> answers)
        {
            foreach (RemoteDecisionAnswer answer in answers)
            {
                EnqueueRemoteDecisionAnswer(answer);
            }
        }
    }
}
