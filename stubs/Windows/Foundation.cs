// Stand-in for the Windows.Foundation types (UWP) the view models use: the typed event handler
// and the Deprecated attribute.
using System;

namespace Windows.Foundation
{
    public delegate void TypedEventHandler<TSender, TResult>(TSender sender, TResult args);
}

namespace Windows.Foundation.Metadata
{
    public enum DeprecationType
    {
        Deprecate = 0,
        Remove = 1
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public sealed class DeprecatedAttribute : Attribute
    {
        public DeprecatedAttribute(string message, DeprecationType type, uint version)
        {
        }
    }
}
