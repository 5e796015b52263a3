/// <summary>
/// Three-way tests on a nullable bool: IsTrue and IsFalse both return false for null, and IsNull is
/// true only when there is no value.
/// </summary>
public static class GenericBooleanExtenions
{
    public static bool IsTrue(this bool? nullableBoolean)
    {
        return nullableBoolean.HasValue && nullableBoolean.Value == true;
    }

    public static bool IsFalse(this bool? nullableBoolean)
    {
        return nullableBoolean.HasValue && nullableBoolean.Value == false;
    }

    public static bool IsNull(this bool? nullableBoolean)
    {
        return !nullableBoolean.HasValue;
    }
}
