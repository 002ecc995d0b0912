/*
 * Hours of the day stored as a byte, each member's value equal to its hour: H0 is 0 and H23 is 23.
 */
namespace Valbetra.Uvc.Configurator.Models
{
    public enum Hours : byte
    {
        H0,
        H1,
        H2,
        H3,
        H4,
        H5,
        H6,
        H7,
        H8,
        H9,
        H10,
        H11,
        H12,
        H13,
        H14,
        H15,
        H16,
        H17,
        H18,
        H19,
        H20,
        H21,
        H22,
        H23
    }
}
