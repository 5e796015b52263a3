/*
 * Named log channels from Default through ActionInfo, covering actions, damage, triggers, status
 * effects, profiling, coroutines and verbose debugging.
 */
namespace Handelabra.Sentinels.Engine
{
    public enum LogName
    {
        Default,
        InitiatedAction,
        InitiatedDamage,
        MegaComputer,
        Pretend,
        ResolvedAction,
        VeryVerboseDebugging,
        AutoDecide,
        BacklashField,
        Profiling,
        FastCoroutines,
        TriggerManager,
        TriggerManagerRedirect,
        StatusEffect,
        PromoCards,
        ActionInfo
    }
}
