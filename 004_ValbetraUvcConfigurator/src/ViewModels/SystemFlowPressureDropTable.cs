/*
 * Splits one set of flow and pressure-drop rows into two lookup tables, one reading each row's
 * Fan1 value and the other Fan2. Both tables are built from the same row array.
 */
namespace Valbetra.Uvc.Configurator.ViewModels
{
	/// <summary>
	/// Entire system pressure drop at specified air flow
	/// </summary>
	public class SystemFlowPressureDropTable
	{

		#region Fields
		private readonly FlowPressureTable fan2Table;
		private readonly FlowPressureTable fan1Table;

		#endregion

		#region Constructors

		public SystemFlowPressureDropTable( params  FlowPresDropTableRow[] data )
		{
			fan1Table = new FlowPressureTable( data, row => row.Fan1 );
			fan2Table = new FlowPressureTable( data, row => row.Fan2 );
		}
		#endregion

		#region Properties

		public FlowPressureTable Fan1{ get { return fan1Table; } }

		public FlowPressureTable Fan2 { get { return fan2Table; } }

		#endregion
	}
}
