/*
 * Reads the callback identity declared on a struct type through CallbackIdentityAttribute; that
 * identity is the key for dispatching callbacks.
 */
using System;

namespace Jalmetra.Steam.Sdk.Callbacks;

public class CallbackIdentities
{
    public static int GetCallbackIdentity(Type callbackStruct)
    {
        // Inherited attributes are ignored; the first one found is returned, and a type with none
        // throws.
        var attributes = callbackStruct.GetCustomAttributes(typeof(CallbackIdentityAttribute), false);
        foreach (var attribute in attributes)
        {
            return ((CallbackIdentityAttribute)attribute).Identity;
        }

        throw new Exception("Callback number not found for struct " + callbackStruct);
    }
}
