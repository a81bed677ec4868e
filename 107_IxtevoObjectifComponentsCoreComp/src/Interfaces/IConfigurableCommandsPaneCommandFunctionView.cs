using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces
{
	/// <summary>
	/// Diese Schnittstelle repräsentiert den Kontext, auf den sich der Dialogbefehl bezieht.
	/// </summary>
	public interface IConfigurableCommandsPaneCommandFunctionView
	{
		/// <summary>
		/// Stereotype hierarchy and name of the context the dialog command refers to.
		/// </summary>
		string ContextStereoTypeHierarchy { get; }

		string ContextStereoTypeName { get; }
	}
}
