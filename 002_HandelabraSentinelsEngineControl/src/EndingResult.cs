namespace Handelabra.Sentinels.Engine.Controller
{
    /// <summary>
    /// Victory values come before defeat values, and DebugEnding is last.
    /// </summary>
    public enum EndingResult
    {
        /// <summary>
        /// Heroes have won because the villain was destroyed.
        /// </summary>
        VillainDestroyedVictory,
        /// <summary>
        /// Heroes have won by an alternative method and may share the victory with the villains.
        /// The villain can still be destroyed in this case, so this should should be checked first.
        /// </summary>
        AlternateVictory,
        /// <summary>
        /// Heroes have won by an alternative method with the environment's help.
        /// </summary>
        AlternateVictoryEnvironmentDestroyed,
        /// <summary>
        /// Heroes have prematurely won and may still be defeated after this occurs.
        /// The villain can still be destroyed in this case, so this should should be checked first.
        /// </summary>
        PrematureVictory,
        /// <summary>
        /// Heroes have lost because they were all destroyed.
        /// </summary>
        HeroesDestroyedDefeat,
        /// <summary>
        /// Heroes have lost by an alternate method and may share the loss with the villains.
        /// The hero characters may still be destroyed in this case, so this should should be checked first.
        /// </summary>
        AlternateDefeat,
        /// <summary>
        /// Heroes have lost because of an Environment ending condition.
        /// </summary>
        EnvironmentDefeat,
        /// <summary>
        /// Game is being ended for debug purposes.
        /// </summary>
        DebugEnding,
    }
}
