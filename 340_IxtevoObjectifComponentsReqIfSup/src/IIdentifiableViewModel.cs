/*
 * Contract for view models exposing a settable LongName and read-only Identifier and Description.
 */
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels
{
  public interface IIdentifiableViewModel
  {
    #region Properties

    string LongName { get; set; }
    string Identifier { get; }
    string Description { get; }

    #endregion Properties
  }
}
