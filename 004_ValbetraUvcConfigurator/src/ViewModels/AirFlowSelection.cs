/*
 * Air flow selection kinds: None is 0, followed by Image, Pair and Speed.
 */
namespace Valbetra.Uvc.Configurator.ViewModels
{
    public enum AirFlowSelection
    {
        None,

        Image,

        Pair,

        Speed
    }
}
