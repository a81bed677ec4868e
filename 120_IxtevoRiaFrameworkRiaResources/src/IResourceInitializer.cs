/*
 * Declares a contract with one parameterless method, OnInitialize, for implementers to supply.
 */
namespace Ixtevo.RiaFramework.RiaResources
{
	public interface IResourceInitializer
	{
		void OnInitialize();
	}
}
