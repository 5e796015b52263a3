using System;
using System.Linq;
using System.Reflection;
namespace Handelabra.Sentinels.Engine
{
    public static class GenericMethodExtensions
    {
		/// <summary>
		/// Checks if a given method has an override in the given type.
		/// </summary>
		/// <param name="type">A type with a method that is derived from a parent class.</param>
		/// <param name="methodName">The name of the method that you suspect has overloaded in the subclass.</param>
		/// <returns>True if the method has received an override in the class, otherwise false.</returns>
		public static bool HasOverride(this Type type, string methodName)
		{
			// GetMethod by name alone throws if the type has several overloads of that name and
			// returns null if none is public, which makes this line throw.
			return type.GetMethod(methodName).DeclaringType == type;
		}
	}
}
