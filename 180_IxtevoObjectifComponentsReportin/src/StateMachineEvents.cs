using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using MsIO = System.IO;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper
{
	/// <summary>
	/// Provides methods to call model state machine events.
	/// </summary>
	public class StateMachineEvents
    {
		/// <summary>
		/// Initializes a new instance of <see cref="StateMachineEvents"/> class.
		/// </summary>
		public StateMachineEvents()
		{
		}
    }
}
