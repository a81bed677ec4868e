#pragma warning disable 1591, 1573, 1570 // Disable missing xml comment warnings.

using System.Windows.Forms;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	public partial class ReviewViewModel
	{

		#region ViewData handling

		#endregion
	}
}
#pragma warning restore  1591, 1573, 1570 // Enable missing xml comment warnings.
