/*
 * Board system types numbered from AP190 = 1, so value 0 matches no member; UNKNOWN is 9.
 */
namespace Valbetra.Uvc.Configurator.Models
{
    public enum BoardSystems
    {
        AP190 = 1,

        AP310,

        AP460,

        AD160,

        VALBETRA190,

        VALBETRA310,

        VALBETRA460,

        VALBETRA160,

        UNKNOWN
    }
}
