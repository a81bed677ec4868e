/*
 * Builds the view data for the property mapping dialog: a tree of stereotypes rooted at the global
 * requirement stereotype, where each node lists the properties a user can map to external fields.
 * Nodes are created recursively, attached to their parent or to the dialog's root list, and then
 * filled with their custom property types, enum values and the built-in properties Name,
 * CurrentState and selected requirement members. Once a node's list is complete, the default
 * mapping helper assigns default external keys for the given application, so it covers custom and
 * built-in properties alike. Properties that hold linked item ids or keys are left out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.Helper
{
   public static class RestApiPropertyMappingDialogHelper
   {
      public static void AppendAvailableStereoTypes( RiaSession session, IElement contextProjectOrOrganization, RestApiPropertyMappingDialogData resultDialogData, string application )
      {
         // The root list is replaced on every call, so calling twice does not duplicate entries.
         resultDialogData.AvailableStereoTypes = new RiaFramework.RiaViewData.ViewDataCollection<AvailableStereoTypeViewData>();

         // The tree always starts from the global requirement stereotype, whatever project or
         // organization is passed.
         IStereoType requirementStereoType = session.GetGlobalStereoTypeByType( typeof( Requirement ) );
         // The root starts with no parent, which puts it in the dialog's top-level list. The
         // context type stays Requirement for the whole tree.
         AppendAvailableStereoType( session, contextProjectOrOrganization, typeof( Requirement ), requirementStereoType, resultDialogData, null, application );
      }


      private static void AppendAvailableStereoType( RiaSession session, IElement contextProjectOrOrganization, Type contextEntityType, IStereoType availableStereoType, 
                                                       RestApiPropertyMappingDialogData resultDialogData, AvailableStereoTypeViewData parentStereoTypeData, string application )
      {
         AvailableStereoTypeViewData stereoTypeData = new AvailableStereoTypeViewData();
         stereoTypeData.EntityId = EntityService.GetEntityId( session, availableStereoType );
         stereoTypeData.Name = availableStereoType.Name;
         stereoTypeData.PropertyTypes = new RiaFramework.RiaViewData.ViewDataCollection<AvailablePropertyTypeViewData>();
         stereoTypeData.SubStereoTypes = new RiaFramework.RiaViewData.ViewDataCollection<AvailableStereoTypeViewData>();

         IEnumerable<IPropertyType> allPropertyTypes;
         // The root stereotype reads its property types with GetPropertyTypes, while
         // sub-stereotypes use GetContextPropertyTypes.
         if ( parentStereoTypeData != null )
         {
            parentStereoTypeData.SubStereoTypes.Add( stereoTypeData );
            allPropertyTypes = availableStereoType.GetContextPropertyTypes( contextProjectOrOrganization );
         }
         else
         {
            resultDialogData.AvailableStereoTypes.Add( stereoTypeData );
            allPropertyTypes = availableStereoType.GetPropertyTypes( contextProjectOrOrganization );
         }

         foreach ( IPropertyType propertyType in allPropertyTypes )
         {
            if ( IsHiddenPropertyForMapping( propertyType ) == true )
               continue;

            AvailablePropertyTypeViewData propertyTypeData = new AvailablePropertyTypeViewData();
            propertyTypeData.EntityId = EntityService.GetEntityId( session, propertyType );
            propertyTypeData.Name = propertyType.Name;
            // Properties from the stereotype are marked as not built-in and get an empty value
            // list, which enum types fill below in Position order.
            propertyTypeData.IsBuiltIn = false;
            propertyTypeData.PropertyTypeKind = PropertyTypeKindUtils.GetPropertyTypeKind( propertyType );
            propertyTypeData.PropertyTypeValues = new RiaFramework.RiaViewData.ViewDataCollection<AvailablePropertyTypeValueViewData>();
            // A text property whose large text format is XHTML is reported with the kind XHtml
            // instead of Text.
            if ( propertyTypeData.PropertyTypeKind == PropertyTypeKind.Text && propertyType.LargeTextFormat == LargeTextFormat.Xhtml )
            {
               propertyTypeData.PropertyTypeKind = PropertyTypeKind.XHtml;
            }
            stereoTypeData.PropertyTypes.Add( propertyTypeData );

            IEnumPropertyType enumPropertyType = propertyType as IEnumPropertyType;
            if ( enumPropertyType != null )
            {
               foreach ( IEnumPropertyTypeValue enumValue in enumPropertyType.Values.OrderBy( v => v.Position ) )
               {
                  AvailablePropertyTypeValueViewData propertyTypeValueData = new AvailablePropertyTypeValueViewData();
                  propertyTypeValueData.EntityId = EntityService.GetEntityId( session, enumValue );
                  propertyTypeValueData.Name = enumValue.Name;
                  propertyTypeData.PropertyTypeValues.Add( propertyTypeValueData );
               }
            }
         }


         // Built-in properties come after the stereotype's own properties. Sub-stereotypes are
         // processed only after this node is complete, which gives a depth-first build.
         AppendBuiltInProperties( session, contextProjectOrOrganization, contextEntityType, availableStereoType, stereoTypeData, application );


         IEnumerable<IStereoType> subStereoTypes = availableStereoType.GetSubStereoTypesForContext( session, contextProjectOrOrganization );

         foreach ( IStereoType subStereoType in subStereoTypes )
         {
            AppendAvailableStereoType( session, contextProjectOrOrganization, contextEntityType, subStereoType, resultDialogData, stereoTypeData, application);
         }
      }


      /// <summary>
      /// Hide the properties that hold the ids and keys of the linked external items
      /// </summary>
      private static bool IsHiddenPropertyForMapping( IPropertyType propertyType )
      {
         var name = propertyType.Name;
         if ( name=="AzureWorkItemId" || name=="IssueId" || name=="IssueKey" || name=="ParentIssueKey" )
            return true;

         return false;            
      }


      private static void AppendBuiltInProperties( RiaSession session, IElement contextProjectOrOrganization, Type contextEntityType, IStereoType stereoType, AvailableStereoTypeViewData stereoTypeData, string application )
      {
         // Name is always added, and CurrentState only when a state machine exists. Both carry
         // Azure keys, which the Jira defaults at the end replace with 'summary' and 'status'.
         AppendNameProperty( session, contextProjectOrOrganization, contextEntityType, stereoType, stereoTypeData );
         AppendCurrentStateProperty( session, contextProjectOrOrganization, contextEntityType, stereoType, stereoTypeData );

         foreach ( PropertyInfo propertyInfo in contextEntityType.GetProperties( BindingFlags.Public | BindingFlags.Instance ) )
         {
            if ( IsAvailableBuiltInProperty( contextEntityType, propertyInfo ) == false )
               continue;

            AppendBuiltInProperty( session, contextProjectOrOrganization, contextEntityType, propertyInfo, stereoTypeData );
         }
         // The defaults run last, so they cover every property collected for this node, custom
         // ones included.
         DefaultPropertyMappingHelper.SetDefaultPropertyMappingForApplication( stereoTypeData, contextEntityType, application);
      }


      /// <summary>
      /// Built-in member names that are flagged IsReadOnly in the dialog.
      /// </summary>
      private static List<string> ReadOnlyProperties = new List<string>()
      {
         "Identifier"
      };


      private static bool IsAvailableBuiltInProperty( Type contextEntityType, PropertyInfo propertyInfo )
      {
         // Reflected built-in properties are offered only for requirements. For any other type,
         // only Name and CurrentState are built in.
         if ( contextEntityType.FullName != typeof( Requirement ).FullName )
            return false;

         // Only public instance properties with one of these names are added, so a listed name
         // that the type does not have adds nothing.
         switch ( propertyInfo.Name )
         {
            case "Identifier":
            case "Procedures":
            case "PlannedWorkload":
            case "RiskDescription":
            case "Content":
            case "ApproachAndReason":
            case "OtherAcceptanceCriteria":
            case "RemarksToAcceptance":
            case "SourceOther":
            case "RiskEstimation":
               return true;
         }
         return false;
      }


      private static void AppendBuiltInProperty( RiaSession session, IElement contextProjectOrOrganization, Type contextEntityType, PropertyInfo propertyInfo, AvailableStereoTypeViewData stereoTypeData )
      {
         AvailablePropertyTypeViewData propertyTypeData = new AvailablePropertyTypeViewData();
         propertyTypeData.EntityId = null;
         // The name joins the type's full name and the member name with '|', for example
         // 'Namespace.Requirement|Content'. The default mapping splits off the part after the last
         // '|' to match 'Content'.
         propertyTypeData.Name = contextEntityType.FullName + "|" + propertyInfo.Name;
         propertyTypeData.LocalizationKey = MetamodelLocalizationExtension.ToLocalizationKey( contextEntityType.FullName, propertyInfo.Name );
         propertyTypeData.IsBuiltIn = true;
         propertyTypeData.PropertyTypeKind = PropertyTypeKindUtils.GetPropertyTypeKind( propertyInfo );
         propertyTypeData.IsReadOnly = ReadOnlyProperties.Contains( propertyInfo.Name );

         // For text members, the LargeTextFormat attribute, when present, decides whether the kind
         // becomes XHtml.
         if ( propertyTypeData.PropertyTypeKind == PropertyTypeKind.Text )
         {
            LargeTextFormatAttribute largeTextFormatAttribute = LargeTextFormatAttribute.GetFromType( propertyInfo );
            if ( largeTextFormatAttribute != null )
            {
               if ( largeTextFormatAttribute.Format == LargeTextFormat.Xhtml.ToString() )
               {
                  propertyTypeData.PropertyTypeKind = PropertyTypeKind.XHtml;
               }
            }
         }
         // Unlike stereotype properties, which always get a collection, reflected members get no
         // value list at all.
         propertyTypeData.PropertyTypeValues = null;

         if ( propertyInfo.Name == "PlannedWorkload" )
         {
            // PlannedWorkload may also be mapped as a decimal or integer field, in addition to its
            // own kind.
            propertyTypeData.AdditionalAvailablePropertyTypeKinds = new List<PropertyTypeKind>() { PropertyTypeKind.Decimal, PropertyTypeKind.Integer };
         }

         stereoTypeData.PropertyTypes.Add( propertyTypeData );
      }


      private static void AppendCurrentStateProperty( RiaSession session, IElement contextProjectOrOrganization, Type contextEntityType, IStereoType stereoType, AvailableStereoTypeViewData stereoTypeData )
      {
         // A stereotype without a state machine in this context gets no CurrentState entry.
         IStateMachine stateMachine = stereoType.GetContextStateMachine( session, contextProjectOrOrganization );
         if ( stateMachine == null )
            return;

         AvailablePropertyTypeViewData propertyTypeData = new AvailablePropertyTypeViewData();
         propertyTypeData.EntityId = EntityService.GetEntityId( session, stateMachine );
         // The plain name 'CurrentState' has no '|', so the default mapping matches it as it is.
         propertyTypeData.Name = "CurrentState";
         propertyTypeData.LocalizationKey = MetamodelLocalizationExtension.ToLocalizationKey( typeof( IElement ).FullName, "CurrentState" );
         propertyTypeData.IsBuiltIn = true;
         propertyTypeData.IsState = true;
         propertyTypeData.PropertyTypeKind = PropertyTypeKind.Enum;
         propertyTypeData.PropertyTypeValues = new RiaFramework.RiaViewData.ViewDataCollection<AvailablePropertyTypeValueViewData>();
         propertyTypeData.DefaultMappedArtifactPropertyKey = "System.State";
         // Only entries of type IState are listed, sorted by Position, and each one becomes a
         // value of the enum.
         IEnumerable<IState> states = stateMachine.States.OfType<IState>();
         foreach ( IState state in states.OrderBy( state => state.Position ) )
         {
            AvailablePropertyTypeValueViewData propertyTypeValueData = new AvailablePropertyTypeValueViewData();
            propertyTypeValueData.EntityId = EntityService.GetEntityId( session, state );
            propertyTypeValueData.Name = state.Name;
            propertyTypeData.PropertyTypeValues.Add( propertyTypeValueData );
         }
         stereoTypeData.PropertyTypes.Add( propertyTypeData );
      }


      private static void AppendNameProperty( RiaSession session, IElement contextProjectOrOrganization, Type contextEntityType, IStereoType stereoType, AvailableStereoTypeViewData stereoTypeData )
      {
         AvailablePropertyTypeViewData propertyTypeData = new AvailablePropertyTypeViewData();
         propertyTypeData.EntityId = null;
         propertyTypeData.Name = "Name";
         propertyTypeData.LocalizationKey = MetamodelLocalizationExtension.ToLocalizationKey( typeof( IElement ).FullName, "Name" );
         propertyTypeData.IsBuiltIn = true;
         propertyTypeData.PropertyTypeKind = PropertyTypeKind.Text;
         // This default stays for Azure DevOps, whose rules do not touch Name, but the Jira rules
         // replace it with 'summary'.
         propertyTypeData.DefaultMappedArtifactPropertyKey = "System.Title";
         stereoTypeData.PropertyTypes.Add( propertyTypeData );
      }
   }
}
