/*
 * Describes one dashboard item by ID, name and type string.
 */
using System;

namespace Ixtevo.Objectif.Components.WordComponent.WordAddinViewModels
{
	public class DashBoardItemViewModel
	{
		public string Id { get; set; }

		public string Name { get; set; }

		public string Type { get; set; }
	}
}
