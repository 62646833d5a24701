using System;

namespace Jalmetra.Steam.Sdk.Callbacks;

/// <summary>
/// The native callback identity that a callback struct is delivered under.
/// </summary>
[AttributeUsage(AttributeTargets.Struct)]
public class CallbackIdentityAttribute : Attribute
{
    public int Identity { get; }

    public CallbackIdentityAttribute(int identity)
    {
        Identity = identity;
    }
}
