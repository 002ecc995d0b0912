/*
 * Closes EnumItemViewModel over VocSetPointKind without adding any members of its own.
 */
namespace Valbetra.Uvc.Configurator.ViewModels
{
	public class VocSetpointItemViewModel : EnumItemViewModel<VocSetPointKind>
	{
	}
}
