namespace Jalmetra.Steam.Sdk.Callbacks;

/// <summary>
/// Marks a struct that a native callback payload is marshalled into; the struct names its identity
/// with CallbackIdentityAttribute.
/// </summary>
public interface ICallback
{
}
