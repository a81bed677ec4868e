/*
 * Exposes four values of one element: name, stereotype name, stereotype id and stereotype
 * hierarchy text, loaded from ViewGroupItemReferencedElementKanbanBoardData. Each setter is
 * internal and raises PropertyChanged only on a real change. The model reports its own id and the
 * stereotype id as observed entities.
 */
#region

using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

#endregion

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

[ViewModel(typeof(ViewGroupItemReferencedElementKanbanBoardData))]
[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
public partial class ViewGroupItemReferencedElementKanbanBoardModel : ViewModel
{
    private string _name;
    private string _stereoTypeName;
    private EntityId _stereoTypeId;
    private string _stereoTypeHierarchy;

    public string Name
    {
        get => this._name;
        internal set
        {
            // String != compares contents, so an equal text raises no event.
            if (this._name != value)
            {
                this._name = value;
                this.FirePropertyChanged(nameof(this.Name));
            }
        }
    }

    public string StereoTypeName
    {
        get => this._stereoTypeName;
        internal set
        {
            if (this._stereoTypeName != value)
            {
                this._stereoTypeName = value;
                this.FirePropertyChanged(nameof(this.StereoTypeName));
            }
        }
    }

    public EntityId StereoTypeId
    {
        get => this._stereoTypeId;
        internal set
        {
            // The new id is always stored. The event fires only when going from null to a value,
            // or when the ids differ ignoring version, so a version-only change is kept silently.
            EntityId oldValue = this._stereoTypeId;

            this._stereoTypeId = value;
            if (oldValue == null && this._stereoTypeId != null ||
                oldValue != null && !oldValue.EqualsIgnoreVersion(this._stereoTypeId))
            {
                this.FirePropertyChanged(nameof(this.StereoTypeId));
            }
        }
    }

    public string StereoTypeHierarchy
    {
        get => this._stereoTypeHierarchy;
        internal set
        {
            if (this._stereoTypeHierarchy != value)
            {
                this._stereoTypeHierarchy = value;
                this.FirePropertyChanged(nameof(this.StereoTypeHierarchy));
            }
        }
    }

    /// <summary>
    /// Each value goes through its internal setter, so only the values that changed raise events.
    /// </summary>
    protected override void CopyFromViewData(ViewData viewData)
    {
        ViewGroupItemReferencedElementKanbanBoardData viewDataTyped = (ViewGroupItemReferencedElementKanbanBoardData)viewData;

        this.Name = viewDataTyped.Name;
        this.StereoTypeName = viewDataTyped.StereoTypeName;
        this.StereoTypeId = viewDataTyped.StereoTypeId;
        this.StereoTypeHierarchy = viewDataTyped.StereoTypeHierarchy;
    }

    /// <summary>
    /// Yields up to two ids, its own id then the stereotype id, leaving out any that is null.
    /// </summary>
    protected override IEnumerable<EntityId> GetObservedEntityIds()
    {
        if (this.EntityId != null)
        {
            yield return this.EntityId;
        }

        if (this.StereoTypeId != null)
        {
            yield return this.StereoTypeId;
        }
    }
}
