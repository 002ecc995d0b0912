/*
 * Read-only view of a parameter's name, type and access, used to create database rows.
 */
namespace Valbetra.Uvc.Rtdb
{
    public interface IRtdbConfigEntry
    {
        ParameterNames Parameter { get; }

        ParameterTypes Type { get; }

        ParameterAccess Access { get; }
    }
}
