/*
 * Exposes the name, context stereotype name and context stereotype id of one available extension,
 * loaded from ElementAvailableExtensionViewData. The setters are internal and raise
 * PropertyChanged only on a real change. The model reports its own id and the stereotype id as the
 * entities it observes.
 */
#region

using System.Collections.Generic;

#endregion

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

[RiaFramework.RiaViewModel.ViewModel(typeof(CoreViewDatas.ElementAvailableExtensionViewData))]
public partial class ElementAvailableExtensionViewModel : RiaFramework.RiaViewModel.ViewModel
{
    private string _name;
    private string _contextStereoTypeName;
    private RiaFramework.RiaViewData.EntityId _contextStereoTypeId;

    public string Name
    {
        get => this._name;
        internal set
        {
            if (this._name != value)
            {
                this._name = value;
                this.FirePropertyChanged(nameof(this.Name));
            }
        }
    }

    public string ContextStereoTypeName
    {
        get => this._contextStereoTypeName;
        internal set
        {
            if (this._contextStereoTypeName != value)
            {
                this._contextStereoTypeName = value;
                this.FirePropertyChanged(nameof(this.ContextStereoTypeName));
            }
        }
    }

    public RiaFramework.RiaViewData.EntityId ContextStereoTypeId
    {
        get => this._contextStereoTypeId;
        internal set
        {
            // The field is always replaced, but the event fires only when the id goes from null to
            // a value or differs ignoring version. An id that differs only in version is stored
            // without an event, and null over null raises nothing.
            RiaFramework.RiaViewData.EntityId oldValue = this._contextStereoTypeId;

            this._contextStereoTypeId = value;
            if (oldValue == null && this._contextStereoTypeId != null ||
                oldValue != null && !oldValue.EqualsIgnoreVersion(this._contextStereoTypeId))
            {
                this.FirePropertyChanged(nameof(this.ContextStereoTypeId));
            }
        }
    }

    protected override void CopyFromViewData(RiaFramework.RiaViewData.ViewData viewData)
    {
        CoreViewDatas.ElementAvailableExtensionViewData viewDataTyped =
            (CoreViewDatas.ElementAvailableExtensionViewData)viewData;

        this.Name = viewDataTyped.Name;
        this.ContextStereoTypeName = viewDataTyped.ContextStereoTypeName;
        this.ContextStereoTypeId = viewDataTyped.ContextStereoTypeId;
    }

    /// <summary>
    /// Yields up to two ids, its own id first, skipping either one that is null.
    /// </summary>
    protected override IEnumerable<RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
    {
        if (this.EntityId != null)
        {
            yield return this.EntityId;
        }

        if (this.ContextStereoTypeId != null)
        {
            yield return this.ContextStereoTypeId;
        }
    }
}
