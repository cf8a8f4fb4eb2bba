using System;
namespace TheOccultists;

/// <summary>
/// The two steps every skin builder leans on. TryCatchThrow names the field being built, and
/// ThrowIfNull names the entry of that field whose lookup found nothing, so that the Add methods
/// can log both.
/// </summary>
internal static class Helpers
{
    /// <summary>
    /// Runs action. Any exception it throws comes out as a FieldException whose Message is label
    /// and whose InnerException is the original exception.
    /// </summary>
    internal static void TryCatchThrow(string label, Action action)
    {
        try
        {
            action();
        }
        catch (Exception e)
        {
            throw new FieldException(label, e);
        }
    }

    /// <summary>
    /// Returns value, or throws an ElementException carrying index and message when value is null.
    /// The check is Unity's bool conversion, as in the Add methods.
    /// </summary>
    internal static T ThrowIfNull<T>(int index, string message, T value) where T : UnityEngine.Object
    {
        if (!value)
        {
            throw new ElementException(index, message);
        }
        return value;
    }
}

/// <summary>
/// A skin field failed to build. Message is the field's label, and InnerException is what went wrong.
/// </summary>
internal class FieldException : Exception
{
    public FieldException(string message, Exception innerException) : base(message, innerException)
    {
    }
}

/// <summary>
/// An entry of a skin field found nothing. Index is the entry's position in its array.
/// </summary>
internal class ElementException : Exception
{
    public ElementException(int index, string message) : base(message)
    {
        Index = index;
    }

    public int Index { get; }
}
