/*
 * Criteria over one or three arguments, each with a HasCriteria flag and a GetExpression
 * predicate.
 */
namespace Handelabra.Sentinels.Engine.Model
{
    public interface ICriteria<T>
    {
        bool HasCriteria { get; }
        System.Func<T, bool> GetExpression();
    }

    public interface ICriteria<T, U, V>
    {
        bool HasCriteria { get; }
        System.Func<T, U, V, bool> GetExpression();
    }
}
