using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.Engine.Controller
{
    /// <summary>
    /// Finding the one target with the highest or lowest HP.
    /// </summary>
    public partial class GameController
    {
        /// <summary>
        /// The target with the highest HP that meets the criteria, at the given ranking (1 is the
        /// highest); see FindTargetsWithHighestHitPoints.
        /// </summary>
        public IEnumerator FindTargetWithHighestHitPoints(int ranking, Func<Card, bool> criteria, List<Card> storedResults, GameAction gameAction = null, LinqCardCriteria evenIfCannotDealDamage = null, CardSource cardSource = null)
        {
            return FindTargetsWithHighestHitPoints(ranking, 1, criteria, storedResults, gameAction, evenIfCannotDealDamage, cardSource);
        }

        /// <summary>
        /// The target with the lowest HP that meets the criteria, at the given ranking (1 is the
        /// lowest); see FindTargetsWithLowestHitPoints.
        /// </summary>
        public IEnumerator FindTargetWithLowestHitPoints(int ranking, Func<Card, bool> criteria, List<Card> storedResults, GameAction gameAction = null, LinqCardCriteria evenIfCannotDealDamage = null, CardSource cardSource = null)
        {
            return FindTargetsWithLowestHitPoints(ranking, 1, criteria, storedResults, gameAction, evenIfCannotDealDamage, cardSource);
        }
    }
}
