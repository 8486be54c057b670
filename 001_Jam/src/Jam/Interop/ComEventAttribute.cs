using System;

namespace Jam.Interop
{
    /// <summary>
    /// Marks an interface as the event sink that COM hosts implement.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface)]
    public sealed class ComEventAttribute : Attribute
    {
    }

    /// <summary>
    /// Names the event sink interface that a control or its interface sends events to.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
    public sealed class ComEventReferenceAttribute : Attribute
    {
        public ComEventReferenceAttribute(Type pEventType)
        {
            EventType = pEventType;
        }

        public Type EventType { get; private set; }
    }

    /// <summary>
    /// Marker for a COM object that sends its events to a sink of type T.
    /// </summary>
    public interface ICOMEventReference<T>
    {
    }
}
