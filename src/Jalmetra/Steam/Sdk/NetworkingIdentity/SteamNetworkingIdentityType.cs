namespace Jalmetra.Steam.Sdk.NetworkingIdentity
{
    /// <summary>
    /// Values are fixed by the native networking API and cross the interop boundary as integers, so
    /// existing numbers must not change.
    /// </summary>
    public enum SteamNetworkingIdentityType
    {
        /// <summary>
        /// Identity is not set
        /// </summary>
        Invalid = 0,

        /// <summary>
        /// Basically just a 4-byte IP address.  
        /// </summary>
        IPAddress, 

        /// <summary>
        /// Generic any string.  This should only be used to
        /// pass a string in from the user; don't look for patterns
        /// in the identity string, or expect it to be in any particular
        /// form or have any particular meaning.  (E.g. don't expect it
        /// to be a human-typable string.)
        /// </summary>
        GenericString, 

        /// <summary>
        /// Similar to k_ESteamNetworkingIdentityType_GenericString, but the
        /// input value is arbitrary binary bytes
        /// </summary>
        GenericBytes, 

        /// <summary>
        /// This identity type is illegal / unknown.
        /// </summary>
        UnknownType,

        /// <summary>
        /// The value jumps to 16 rather than following UnknownType, so later members count on from
        /// 16; inserting a member above them would shift their values.
        /// </summary>
        SteamID = 16,

        XboxPairwiseID,

        SonyPSN,

        /// <summary>
        /// Force this enum to be int sized
        /// </summary>
        Force32bit = 0x7fffffff

    }
}
