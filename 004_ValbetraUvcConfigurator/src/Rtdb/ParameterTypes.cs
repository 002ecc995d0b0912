namespace Valbetra.Uvc.Rtdb
{
    /// <summary>
    /// How a parameter's 32 bits are read: unsigned, signed or an IEEE single.
    /// </summary>
    public enum ParameterTypes
    {
        Dword,
        SignedDword,
        Float
    }

    public enum ParameterAccess
    {
        ReadOnly,
        ReadWrite
    }
}
