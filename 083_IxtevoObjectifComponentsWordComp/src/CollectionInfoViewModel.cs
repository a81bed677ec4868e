/*
 * Pairs a value with the text shown for it.
 */
namespace Ixtevo.Objectif.Components.WordComponent.WordAddinViewModels
{
	public class CollectionInfoViewModel
	{
		public string DisplayName { get; set; }
		public string Value { get; set; }
	}
}
