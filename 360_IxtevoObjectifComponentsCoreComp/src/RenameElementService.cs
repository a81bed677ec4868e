/*
 * Renames model elements and a few other entities when the "RenameElement" command is dispatched
 * through ExecuteCommand. A block aggregation wrapper is handled first by reflection. Otherwise
 * the code unwraps an IElement, either directly or from a domain entity wrapper, and if there is
 * none it switches on the type to handle releases, updates and development templates. For
 * packages, classes, methods, attributes and class properties, the technical name follows the
 * display name only while it still equals the old name or that name's derived technical form.
 * Changes are persisted through the session, and renamed elements also schedule an automatic
 * revision on transaction commit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices
{
    /// <summary>
    /// Implementierung zum Umbenennen eines Elements
    /// </summary>
    public class RenameElementService: IModelService
    {
        /// <summary>
        /// The result is always null; the whole effect is the changes written to the session.
        /// </summary>
        public ViewData RenameElement(RiaSession session, object contextEntity, RenameElementViewData inputViewData, IEnumerable<Filter> filter)
        {
            // A block aggregation wrapper is handled entirely here, so it never reaches the
            // IElement path below.
            if (TrySetSpecialDomainEntityWrapperName(session, contextEntity, inputViewData.ElementName))
                return null;

            // Wrapper entities are unwrapped so that a wrapped element is renamed like a plain
            // IElement.
            var item = contextEntity as IElement ?? (contextEntity as AbstractDomainEntityWrapper)?.GetInstance() as IElement;
            if (item != null)
            {
                HandleElementNameChange(session, item, inputViewData);
            }
            else
            {
                // Context objects that are not one of the switched types fall through the switch
                // without any change.
                HandleSimpleEntityNameChange(session, contextEntity, inputViewData);
            }

            return null;
        }

        private static void HandleElementNameChange(RiaSession session, IElement element, RenameElementViewData inputViewData)
        {
            // An unchanged name returns early, so there is no save and no revision.
            if (element.Name == inputViewData.ElementName) return;

            // Example: Name "Kundenübersicht" with TechnicalName "Kundenuebersicht" matches
            // CreateTechnicalName(Name), so a rename to "Auftrag Liste" sets TechnicalName to
            // "Auftrag_Liste". A hand-edited technical name that matches neither test is kept.
            if (element is IPackage package)
            {
                if (package.Name == package.TechnicalName || package.TechnicalName == CreateTechnicalName(package.Name))
                    package.TechnicalName = CreateTechnicalName(inputViewData.ElementName);
            }
            else if (element is IClass aClass)
            {
                if (aClass.Name == aClass.TechnicalName || aClass.TechnicalName == CreateTechnicalName(aClass.Name))
                    aClass.TechnicalName = CreateTechnicalName(inputViewData.ElementName);
            }
            else if (element is IMethod method)
            {
                if (method.Name == method.TechnicalName || method.TechnicalName == CreateTechnicalName(method.Name))
                    method.TechnicalName = CreateTechnicalName(inputViewData.ElementName);
            }
            else if (element is IAttribute attribute)
            {
                if (attribute.Name == attribute.TechnicalName || attribute.TechnicalName == CreateTechnicalName(attribute.Name))
                    attribute.TechnicalName = CreateTechnicalName(inputViewData.ElementName);
            }
            else if (element is IClassProperty classProperty)
            {
                if (classProperty.Name == classProperty.TechnicalName || classProperty.TechnicalName == CreateTechnicalName(classProperty.Name))
                    classProperty.TechnicalName = CreateTechnicalName(inputViewData.ElementName);
            }

            // IElement types not listed above get only their display name changed.
            element.Name = inputViewData.ElementName;
            session.SaveOrUpdate(element);
            // The revision is registered after SaveOrUpdate and is created when the transaction
            // commits.
            CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, element, false, true);
        }

        private static void HandleSimpleEntityNameChange(RiaSession session, object contextEntity, RenameElementViewData inputViewData)
        {
            switch (contextEntity)
            {
                case Release release:
                    HandleReleaseNameChange(session, release, inputViewData);
                    break;
                case Update update:
                    HandleUpdateNameChange(session, update, inputViewData);
                    break;
                case DevelopmentTemplate developmentTemplate:
                    HandleDevelopmentTemplateNameChange(session, developmentTemplate, inputViewData);
                    break;
            }
        }

        private static void HandleReleaseNameChange(RiaSession session, Release release, RenameElementViewData inputViewData)
        {
            // Equal names skip the save; a produced release also keeps its name.
            if (release.Name == inputViewData.ElementName) return;

            //Release was already released and can not be renamed
            if (release.IsReleaseProduced()) return;

            release.Name = inputViewData.ElementName;
            session.SaveOrUpdate(release);
        }

        private static void HandleUpdateNameChange(RiaSession session, Update update, RenameElementViewData inputViewData)
        {
            // Same rule as for releases: an unchanged name or a produced update leaves the entity
            // untouched.
            if (update.Name == inputViewData.ElementName) return;

            //Update was already released and can not be renamed
            if (update.IsUpdateProduced()) return;

            update.Name = inputViewData.ElementName;
            session.SaveOrUpdate(update);
        }

        private static void HandleDevelopmentTemplateNameChange(RiaSession session, DevelopmentTemplate developmentTemplate, RenameElementViewData inputViewData)
        {
            // Templates have no produced-state check, so any differing name is applied.
            if (developmentTemplate.Name == inputViewData.ElementName) return;

            developmentTemplate.Name = inputViewData.ElementName;
            session.SaveOrUpdate(developmentTemplate);
        }

        private static bool TrySetSpecialDomainEntityWrapperName(RiaSession session, object contextEntity, string name)
        {
            // The wrapper is matched by its full type name string instead of a type reference, so
            // renaming that type silently disables this branch.
            if (contextEntity.GetType().FullName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation")
            {
                SetBlockAggregationName(session, contextEntity, name);
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Echte Bezeichnung der Klassenspalte ändern
        /// </summary>
        private static void SetBlockAggregationName(RiaSession session, object contextEntity, string name)
        {
            // The wrapped element and the wrapper's PartRoleName property are renamed separately.
            // If the property is missing, nothing changes, yet the caller still treats the rename
            // as handled.
            var blockAggregationElement = ((AbstractDomainEntityWrapper)contextEntity).GetInstance() as IElement;
            var propertyInfo = contextEntity.GetType().GetProperty("PartRoleName");
            if (propertyInfo == null) return;

            var className = propertyInfo.GetValue(contextEntity)?.ToString();
            // The element's name follows the role name only when the two were equal; otherwise
            // only the wrapper's PartRoleName changes.
            if (blockAggregationElement.Name == className)
            {
                blockAggregationElement.Name = name;
                session.SaveOrUpdate(blockAggregationElement);
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, blockAggregationElement, false, true);
            }

            // The wrapper itself is always saved and gets a revision, using the other
            // CreateAutoRevisionOnTransactionCommit call form.
            propertyInfo.SetValue(contextEntity, name);
            session.SaveOrUpdate(contextEntity);
            CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, contextEntity);
        }

        /// <summary>
        /// Transliterates German umlauts and ß, replaces every other non-ASCII-alphanumeric
        /// character with "_", then collapses runs of underscores.
        /// </summary>
        public static string CreateTechnicalName(string name)
        {
            //Umlaute umschreiben
            name = Regex.Replace(name, "ä", "ae");
            // Only a leading capital umlaut becomes "Ae". The remaining ones become "AE", so "ÄÄ"
            // yields "AeAE".
            name = Regex.Replace(name, "^Ä", "Ae");
            name = Regex.Replace(name, "Ä", "AE");
            name = Regex.Replace(name, "ö", "oe");
            name = Regex.Replace(name, "^Ö", "Oe");
            name = Regex.Replace(name, "Ö", "OE");
            name = Regex.Replace(name, "ü", "ue");
            name = Regex.Replace(name, "^Ü", "Ue");
            name = Regex.Replace(name, "Ü", "UE");
            name = Regex.Replace(name, "ß", "ss");
            //nur A-Z,0-9 und "_" verwenden
            name = Regex.Replace(name, "[^abcdefghijklmnopqrstuvwxyz0-9_]", "_", RegexOptions.IgnoreCase);
            //mehrfache _ zu einem _ zusammenfassen
            name = Regex.Replace(name, "_{2,}", "_", RegexOptions.IgnoreCase);

            return name;
        }

        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;
            switch (operationId)
            {
                case "RenameElement":
                    // Only the first input view data is used, and it must be a
                    // RenameElementViewData or the cast throws.
                    result = RenameElement(session, contextEntity, (RenameElementViewData)inputViewDatas.FirstOrDefault(), filter);
                    break;

                default:
                    // Any id other than "RenameElement" throws instead of being ignored.
                    throw new Exception($"Unknown operation id: {operationId}");
            }
            return result;
        }
    }
}
