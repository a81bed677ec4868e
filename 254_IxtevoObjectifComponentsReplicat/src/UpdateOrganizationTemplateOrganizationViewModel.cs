/*
 * Holds one organization's data for the organization template update dialog: its kind, names and
 * stereotype. CopyFromViewData fills the properties from the matching view data, and each setter
 * raises a change notification only when the value actually differs. CopyFromViewData then
 * notifies IsTemplate, which is derived from the kind. GetObservedEntityIds reports this view
 * model's entity and its stereotype.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
   [ViewModel(typeof(UpdateOrganizationTemplateOrganizationViewData))]
   public class UpdateOrganizationTemplateOrganizationViewModel : ViewModel
   {
      private OrganizationKind _organizationKind;
      public OrganizationKind OrganizationKind
      {
         get => _organizationKind;
         // The setters are internal, so only code in this assembly, such as CopyFromViewData, can
         // change these values.
         internal set
         {
            if (_organizationKind != value)
            {
               _organizationKind = value;
               FirePropertyChanged(nameof(OrganizationKind));
            }
         }
      }

      private string _shortName;
      public string ShortName
      {
         get => _shortName;
         internal set
         {
            if (_shortName != value)
            {
               _shortName = value;
               FirePropertyChanged(nameof(ShortName));
            }
         }
      }

      private string _name;
      public string Name
      {
         get => _name;
         internal set
         {
            if (_name != value)
            {
               _name = value;
               FirePropertyChanged(nameof(Name));
            }
         }
      }

      private string _stereoTypeName;
      public string StereoTypeName
      {
         get => _stereoTypeName;
         internal set
         {
            if (_stereoTypeName != value)
            {
               _stereoTypeName = value;
               FirePropertyChanged(nameof(StereoTypeName));
            }
         }
      }

      private EntityId _stereoTypeId;
      public EntityId StereoTypeId
      {
         get => _stereoTypeId;
         internal set
         {
            // The new id is always stored. A notification is raised only when the id goes from
            // null to a value, or when it differs from the old id with version ignored, so a
            // change of version alone is stored without notification.
            EntityId old = _stereoTypeId;
            _stereoTypeId = value;
            if (old == null && _stereoTypeId != null || old != null && !old.EqualsIgnoreVersion(_stereoTypeId))
            {
               FirePropertyChanged(nameof(StereoTypeId));
            }
         }
      }

      private string _stereoTypeHierarchy;
      public string StereoTypeHierarchy
      {
         get => _stereoTypeHierarchy;
         internal set
         {
            if (_stereoTypeHierarchy != value)
            {
               _stereoTypeHierarchy = value;
               FirePropertyChanged(nameof(StereoTypeHierarchy));
            }
         }
      }

      public UpdateOrganizationTemplateOrganizationViewModel()
      {
      }

      protected override void CopyFromViewData(ViewData viewData)
      {
         var typedViewData = (UpdateOrganizationTemplateOrganizationViewData)viewData;
         OrganizationKind = typedViewData.OrganizationKind;
         ShortName = typedViewData.ShortName;
         Name = typedViewData.Name;
         StereoTypeName = typedViewData.StereoTypeName;
         StereoTypeId = typedViewData.StereoTypeId;
         StereoTypeHierarchy = typedViewData.StereoTypeHierarchy;

         // IsTemplate is computed and has no setter, so its notification is raised here, after
         // OrganizationKind has been copied.
         FirePropertyChanged(nameof(IsTemplate));
      }

      protected override IEnumerable<EntityId> GetObservedEntityIds()
      {
         // Null ids are skipped, so the sequence holds zero, one or two ids.
         if (EntityId != null)
         {
            yield return EntityId;
         }
         if (StereoTypeId != null)
         {
            yield return StereoTypeId;
         }
      }

      /// <summary>
      /// True only for TemplateOrganization; every other kind gives false.
      /// </summary>
      public bool IsTemplate => OrganizationKind == OrganizationKind.TemplateOrganization;
   }
}
