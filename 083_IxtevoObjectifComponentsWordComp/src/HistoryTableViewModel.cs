/*
 * Describes one selectable history table by its ID, name string, type and column headings.
 */
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.WordComponent.WordAddinViewModels
{
	public class HistoryTableViewModel
	{
		public string Id { get; set; }

		public string Name { get; set; }

		public string Type { get; set; }

		public List<string> Columns { get; set; }
	}
}
