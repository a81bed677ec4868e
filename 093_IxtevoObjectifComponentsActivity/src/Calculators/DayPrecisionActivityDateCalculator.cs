using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.UtilsComponent.Conversion;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators
{
	/// <summary>
	/// This class has no members and is not used by the calculators in this file.
	/// </summary>
	internal sealed class DayPrecisionActivityDateCalculator
	{
	}
}
