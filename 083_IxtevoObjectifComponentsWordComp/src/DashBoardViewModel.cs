/*
 * Groups the dashboard items that belong to one dashboard ID.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.WordComponent.WordAddinViewModels
{
	public class DashBoardViewModel
	{
		public string Id { get; set; }

		public string Name { get; set; }

		public List<DashBoardItemViewModel> DashBoardItems { get; set; }
	}
}
