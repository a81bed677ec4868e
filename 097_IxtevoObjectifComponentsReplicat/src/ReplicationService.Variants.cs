/*
 * Implements the variant operations of the replication service: offering candidate owners for a
 * new variant, creating the variant, and comparing a variant, original or project template with
 * its counterpart. Most operations follow the same path. They resolve the context entity,
 * unwrapping an AbstractDomainEntityWrapper where needed, and reject elements that sit in an
 * extension or pattern. They check access rights, export one entity to a temporary file, then
 * either import that file under a new owner or hand the file path to a ShowDifferencesFromXmi
 * helper. The temporary file path is the only data passed from the export step to the import or
 * comparison step, so export must run first.
 */
using log4net;
using log4net.Config;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageServices;
using System;
using System.Collections.Generic;
using NHibernate;
using System.Linq;
using System.IO;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices
{
    public partial class ReplicationService : IModelService
    {
        /// <summary>
        /// Separated variant/template variant/revision data of context entity
        /// </summary>
        public ViewData GetVariantsBrowser(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {

            // convert to entity, through wrapper if needed
            IElement context;
            // The context may arrive wrapped; the wrapped instance is unwrapped and cast to
            // IElement, and a non-element in either form ends up as null and is rejected just
            // below.
            AbstractDomainEntityWrapper contextEntityWrapper = contextEntity as AbstractDomainEntityWrapper;
            if (contextEntityWrapper != null)
            {
                context = contextEntityWrapper.GetInstance() as IElement;
            }
            else
            {
                context = contextEntity as IElement;
            }
            if (context == null)
            {
                throw new ArgumentException("Context entity is not element.", "contextEntity");
            }
            // A context that lives in an extension cannot serve as the original of a variant, so
            // the browser is refused before any filter is built; the message uses the
            // "_MESSAGE_|key|argument" format used throughout this file.
            if (IsEntityInExtension(context))
            {
                throw new Exception(string.Format("_MESSAGE_|ReplicationService_Exception_CannotUpdateVariant_OriginalInExtension|{0}", context.Name));
            }

            //------FILTER CONSTRUCTION------
            //packages have either same stereotype, or contains at least element with same stereotype
            Filter packageFilter = new Filter()
            {
                ContextType = typeof(IPackage).FullName,
                CollectionName = "Packages",
                Condition = new PredicateCondition()
                {
                    PredicateType = "AnyElementInHierarchyHasStereotype",
                    Param = context.StereoType.Name
                }
            };

            // elements are packages or of the same type as the context
            Filter elementFilter = new Filter()
            {
                ContextType = typeof(IElement).FullName,
                CollectionName = "*"
            };
            // This single CombinedCondition becomes the element filter's condition, and the
            // variables assigned from it below all refer to this same object, so each
            // AddSubCondition call appends to one flat list of IsOfType checks.
            CombinedCondition condition = new CombinedCondition();

            // packages are handled by the package filter
            CombinedCondition packageExceptionCondition = condition;
            // The first sub-condition sets no combination operator; every later one is joined with
            // OR, so an element passes if it matches any of the listed types.
            packageExceptionCondition.AddSubCondition(new PredicateCondition()
            {
                PredicateType = "IsOfType",
                Param = typeof(IPackage).FullName
            });

            // when getting none sibling variants of directory products, we get only extensions
            // directory products in extension are considered as variants
            // on project all sibling variants should appear which only extensions 
            // can have as file product/directory product owners
            if (contextEntity is DirectoryProduct)
            {
                // The type test is on contextEntity as passed in, not on the unwrapped context, so
                // a wrapped DirectoryProduct or FileProduct takes neither branch and adds no extra
                // owner types.
                CombinedCondition packageExceptionBranchCondition = packageExceptionCondition;
                // For a DirectoryProduct context, extensions are also accepted as candidate
                // owners, giving the list IPackage OR Extension OR the context's own type.
                packageExceptionBranchCondition.AddSubCondition(new PredicateCondition()
                {
                    PredicateType = "IsOfType",
                    Param = typeof(Extension).FullName,
                    CombinationOperatorToPreviousCondition = Operator.OR
                });
            }
            // when getting none sibling variants of file product, we get only directory products
            // file product in extension are considered as variants while in project file products
            // can be variants if their direcory product owners are siblings
            else if (contextEntity is FileProduct)
            {
                // For a FileProduct context, directory products are accepted as owners in addition
                // to packages.
                CombinedCondition packageExceptionBranchCondition = packageExceptionCondition;
                packageExceptionBranchCondition.AddSubCondition(new PredicateCondition()
                {
                    PredicateType = "IsOfType",
                    Param = typeof(DirectoryProduct).FullName,
                    CombinationOperatorToPreviousCondition = Operator.OR
                });
                
                // Extensions are appended as well, so a FileProduct context ends with IPackage OR
                // DirectoryProduct OR Extension OR FileProduct's runtime type.
                CombinedCondition packageExceptionBranchConditionPost = packageExceptionCondition;
                packageExceptionBranchConditionPost.AddSubCondition(new PredicateCondition()
                {
                    PredicateType = "IsOfType",
                    Param = typeof(Extension).FullName,
                    CombinationOperatorToPreviousCondition = Operator.OR
                });
            }

            // filter only for entities of same type as context (e.g. Room, BaseObject, ...)
            CombinedCondition entityFilterBranchCondition = condition;
            // The runtime type of the unwrapped context is used, so only elements of exactly that
            // concrete type's name match here, not the interface.
            entityFilterBranchCondition.AddSubCondition(new PredicateCondition()
            {
                PredicateType = "IsOfType",
                Param = context.GetType().FullName,
                CombinationOperatorToPreviousCondition = Operator.OR
            });
            // The condition is attached only after every branch has added its sub-conditions, so
            // the element filter carries the full OR list.
            elementFilter.Condition = condition;

            // finalize filter
            filter = new List<Filter>() { packageFilter, elementFilter };

            // hierarchy filter for browser, this filter is added only in case of creating data of browser not browser updates
            Filter hierarchyFilter = new Filter()
            {
                ContextType = typeof(IElement).FullName,
                CollectionName = "*",
                Condition = new PredicateCondition()
                {
                    PredicateType = "HasVariantInHierarchy",
                    Param = context.Uuid.ToString()
                }
            };
            // The filter list is copied before the hierarchy filter is added, so the filter
            // sequence reassigned above keeps only the package and element filters; that
            // two-filter set is what is stored on the result below.
            IList<Filter> filterList = new List<Filter>(filter);
            // HasVariantInHierarchy is given the context's Uuid as text, tying the browser
            // contents to the context element.
            filterList.Add(hierarchyFilter);
            //----------------------------

            ViewData viewData;
            // logic for queries do not distinguish elements from activities
            if (context is Activity) {
                // Activities are queried through the project element browser view data and every
                // other element through the element dialog view data; both query from the
                // session's project with the same filter list.
                viewData = ViewDataServiceFactory.QueryViewData<SelectProjectElementBrowserViewData>(session, session.GetProject(), 6, filterList);
            } else
            {
                // QueryViewData receives the full list including the hierarchy filter, while only
                // the base filters are serialized back onto the result.
                viewData = ViewDataServiceFactory.QueryViewData<SelectElementDialogData>(session, session.GetProject(), 6, filterList);
            }
            // The base filters, without the hierarchy filter, are stored as XML on the returned
            // view data.
            viewData.Filter = filter.Select(f => f.ToXml()).ToList();

            // The returned view data is the browser content plus the base filters as XML strings,
            // one string per filter.
            return viewData;
        }

        /// <summary>
        /// Creates variant of context entity as child of entity selected by the user in dialog.
        /// </summary>
        public ViewData CreateVariant(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Each stage of variant creation is logged, so a failure can be placed between export
            // and import in the log.
            _logger.Info("CreateVariant: started.");

            // Both arguments are checked before any entity access; null input fails with
            // ArgumentNullException rather than a later null reference.
            if (contextEntity == null)
            {
                throw new ArgumentNullException("contextEntity", "Parameter cannot be null.");
            }

            if (inputViewDatas == null)
            {
                throw new ArgumentNullException("inputViewDatas", "Parameter cannot be null.");
            }

            // Exactly one input view data is accepted; zero or two or more fail here before the
            // type check below.
            if (inputViewDatas.Count() != 1)
            {
                throw new ArgumentException("Count of elements in collection is not valid.", "inputViewDatas");
            }

            // The single input must be the owner-selection dialog data, because it supplies both
            // the selected owner and the new variant's name.
            SelectVariantOwnerDialogData svd = inputViewDatas.FirstOrDefault() as SelectVariantOwnerDialogData;
            if (svd == null)
            {
                throw new ArgumentException("Input view data is not valid.", "inputViewDatas");
            }

            // convert to entity, through wrapper if needed
            IElement context = null;

            // The context is unwrapped the same way as in the browser: a wrapper yields its
            // instance, otherwise the object itself is cast to IElement.
            if (contextEntity is AbstractDomainEntityWrapper)
            {
                context = (contextEntity as AbstractDomainEntityWrapper).GetInstance() as IElement;
            }
            else
            {
                context = contextEntity as IElement;
            }

            if (context == null)
            {
                throw new ArgumentException("Context entity is not element.", "contextEntity");
            }

            // Elements inside a pattern are rejected before the owner, project or rights are
            // looked at.
            if (context.IsInPattern())
            {
                throw new InvalidOperationException(string.Format("_MESSAGE_|ReplicationService_Exception_CannotCreateVariantInPattern|{0}", string.Join(",", context.Name)));
            }

            // get parent entity of context
            IElement parent = context.Owner;
            // A context without an owner cannot be copied as a variant, because its parent is
            // needed both to find the target owner and to seed the parent id list passed to the
            // import.
            if (parent == null)
            {
                throw new Exception("Parent entity of source element is null.");
            }

            // get instance of current project
            var project = session.GetProject();
            // A session without a current project stops here, before the dialog selection is
            // resolved against it.
            if (project == null)
            {
                throw new Exception("Instance of current project is null.");
            }

            //get stereotype to of variant to create
            if (inputViewDatas.ElementAt(0) == null)
            {
                throw new ArgumentException("Input view data at position 1 is null");
            }
            // The id of the element picked in the dialog is resolved from the dialog data together
            // with the context, and it feeds the owner lookup on the next step.
            EntityId selectedUid = GetSelectedElementFromVariantDialog(session, svd, context);

            //find target parent for variant
            IElement variantParent = GetVariantEntityOwner(session, parent, context, selectedUid);

            // Rights are checked only after the target owner is known: read on the original and
            // create on the new owner, both before anything is logged or exported.
            AssertElementRight(session, context, AccessKind.Read);
            // Create rather than write is required on the target owner, since the import adds a
            // new child under it.
            AssertElementRight(session, variantParent, AccessKind.Create);

            // The original, its current parent and the chosen owner are compared before the action
            // is logged and before the temporary file is written.
            CheckIfNewParentContainsVariant(context, parent, variantParent);

            // The create action is logged with both the original and its future owner once all
            // checks have passed.
            LogVariantAction(session, context, variantParent, VariantAction.Create);

            // parent uids to clear ids copy
            IList<Guid> parentSetUids = new List<Guid>() { parent.Uuid };

            // context to recursively root copy
            IList<IElement> contextList = new List<IElement>() { context };

            // variant parents to all root copies
            IDictionary<string, object> variantParentDictionary = new Dictionary<string, object>();
            // Root copies are looked up by the string form of the original's Uuid; with one
            // context there is one entry, for example "<context uuid>" mapped to the chosen owner.
            variantParentDictionary.Add(new KeyValuePair<string, object>(context.Uuid.ToString(), variantParent));

            // back clone ids
            IDictionary<string, string> backCloneDictionary = new Dictionary<string, string>();
            // The same Uuid key maps to the name typed in the dialog, so the imported root copy
            // receives that name.
            backCloneDictionary.Add(context.Uuid.ToString(), svd.VariantName);

            // temporary file for kdm export
            string tempFilePath = Path.GetTempFileName();

            _logger.Info("CreateVariant: exporting.");
            // Only the context element is exported, with ExportType.Variant, into the temporary
            // file whose path was just obtained.
            ExportVariantOriginalEntities(session, project, contextList, tempFilePath, ExportType.Variant);
            _logger.Info("CreateVariant: exporting... finished.");

            _logger.Info("CreateVariant: importing.");
            // The import reads the file written by the export, so the two calls must stay in this
            // order. The parent ids, owner map and name map above tell it where to place the copy
            // and what to call it.
            ImportVariantOriginalEntities(session, project, parentSetUids, variantParentDictionary, backCloneDictionary, tempFilePath);
            _logger.Info("CreateVariant: importing... finished.");

            _logger.Info("CreateVariant: finished.");

            // Returns null for the ViewData result; the new variant exists only as the outcome of
            // the import, not in the returned value.
            return default;
        }

        /// <summary>
        /// Compares context variant or extension with its original, shows only existing and modified IModelElements and attributes with modified values
        /// </summary>
        public ViewData ShowDifferencesFromOriginalToVariant(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Compares the original given as context with a variant selected in the input view
            // data, exporting the original and diffing it against the variant.
            _logger.Info("ShowDifferencesFromOriginalToVariant: started.");

            // The context is the original, and the variant comes from the input view data; the two
            // roles are reversed in ShowDifferencesFromVariantToOriginal.
            IElement originalEntity = GetEntity<IElement>(contextEntity);
            IElement variantEntity = GetVariantEntity<IElement>(session, inputViewDatas);
            //content of variant entity contains variant changes in same hierarchy of original (independently XMI input is revision or variant)
            CheckIfTargetEntityIsVariant(originalEntity, variantEntity);
            // Read on the original and write on the variant are required, because the variant is
            // the side that receives the differences.
            AssertElementRight(session, originalEntity, AccessKind.Read);
            AssertElementRight(session, variantEntity, AccessKind.Write);

            var project = session.GetProject();
            // The project is taken from the session and is passed to the comparison helper after
            // the export.
            if (project == null)
            {
                throw new Exception("Instance of current project is null.");
            }

            // temporary file for kdm export
            string tempFilePath = Path.GetTempFileName();

            _logger.Info("ShowDifferencesFromOriginalToVariant: exporting.");
            // The original alone is exported as a variant export into the temporary file, which is
            // then compared with the variant's current content.
            ExportVariantOriginalEntities(session, project, new List<IElement>() { originalEntity }, tempFilePath, ExportType.Variant);
            _logger.Info("ShowDifferencesFromOriginalToVariant: exporting... finished.");

            _logger.Info("ShowDifferencesFromOriginalToVariant: calculating differences.");
            // Both boolean options are passed as true here, the same pair used by
            // ShowDifferencesFromOriginalToContextVariant, while the template comparisons pass
            // false twice.
            ViewData viewData = ShowDifferencesFromXmiToVariant(session, project, originalEntity, variantEntity, tempFilePath, true, true);
            _logger.Info("ShowDifferencesFromOriginalToVariant: calculating differences... finished.");

            _logger.Info("ShowDifferencesFromOriginalToVariant: finished.");

            return viewData;
        }

        /// <summary>
        /// Compares project template with project (context project or latest project version), shows existing and modified IModelElements and attributes with modified values
        /// Parameters:
        /// contextEntity - context project variant
        /// inputViewDatas - project template variant (ProjectTemplateViewData) or project template revision (ProjectTemplateRevisionViewData)
        /// </summary>
        public ViewData ShowDifferencesFromTemplateToProject(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            _logger.Info("ShowDifferencesFromTemplateToProject: started.");

            // The context must resolve to a Project, and the template project is taken only from
            // TemplateVariantViewData entries in the input.
            Project project = GetEntity<Project>(contextEntity);
            Project templateProject = GetVariantEntity<Project>(session, inputViewDatas.OfType<TemplateVariantViewData>());

            // A revision selection is preferred; the plain template view data is used only when no
            // revision view data is present.
            ViewData inputViewData = inputViewDatas.OfType<ProjectTemplateRevisionViewData>().FirstOrDefault();
            if (inputViewData == null)
            {
                inputViewData = inputViewDatas.OfType<ProjectTemplateViewData>().FirstOrDefault();
            }
            ViewData varianteData = inputViewData;
            if (varianteData == null)
            {
                throw new Exception("No version of template selected.");
            }
            // The selected item is loaded by its id and classified below as either a Project or a
            // ProjectRevision.
            object editedEntity = EntityService.QueryEntity(session, varianteData.EntityId);
            var entity = editedEntity as Project;
            var revision = editedEntity as ProjectRevision;

            CheckIfTargetEntityIsVariant(project, templateProject);

            // temporary file for kdm export
            string tempFilePath = Path.GetTempFileName();

            _logger.Info("ShowDifferencesFromTemplateToProject: exporting.");
            // A Project selection exports the context project with ExportType.MergeFromTemplate,
            // while a revision is exported through CreateProjectService. If the entity is neither
            // type, nothing is written to the temporary file.
            if (entity != null)
            {
                ExportVariantOriginalEntities(session, project, new List<IElement>() { project }, tempFilePath, ExportType.MergeFromTemplate);
            }
            else if (revision != null)
            {
                CreateProjectService.ExportProjectRevision(session, revision, tempFilePath);
            }
            _logger.Info("ShowDifferencesFromTemplateToProject: exporting... finished.");

            _logger.Info("ShowDifferencesFromTemplateToProject: calculating differences.");
            ViewData viewData = null;
            // The comparison branch mirrors the export branch; when the selected entity is neither
            // a Project nor a ProjectRevision no comparison runs and the method returns null.
            if (entity != null)
            {
                // The template project acts both as the project argument and as the target of the
                // comparison, with the loaded entity as the source.
                viewData = ShowDifferencesFromXmiToVariant(session, templateProject, entity, templateProject, tempFilePath, false, false);
            }
            else if (revision != null)
            {
                viewData = ShowDifferencesFromXmiToVariant(session, templateProject, revision, templateProject, tempFilePath, false, false);
            }
            _logger.Info("ShowDifferencesFromTemplateToProject: calculating differences... finished.");

            _logger.Info("ShowDifferencesFromTemplateToProject: finished.");

            return viewData;
        }

        /// <summary>
        /// Compares original of context variant or extension with context variant, shows only changes which are not made in variant hierarchy
        /// </summary>
        public ViewData ShowDifferencesFromVariantToOriginal(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            _logger.Info("ShowDifferencesFromVariantToOriginal: started.");

            // Here the project is the session's context cast to Project, not session.GetProject as
            // in CreateVariant.
            Project project = session.GetContextOrDefault() as Project;
            if (project == null)
            {
                throw new Exception("Instance of current project is null.");
            }

            IElement variantEntity = GetEntity<IElement>(contextEntity);
            // The variant only needs read rights because it is the source of the changes; write
            // rights are demanded on the original after it is resolved.
            AssertElementRight(session, variantEntity, AccessKind.Read);

            // Variants in extensions are refused before the original is looked up.
            if (IsEntityInExtension(variantEntity))
            {
                throw new Exception(string.Format("_MESSAGE_|ReplicationService_Exception_CannotUpdateOriginal_VariantInExtension|{0}", variantEntity.Name));
            }

            // The original is found from the variant within the scope given by the project's
            // HierarchicalOwnerId.
            IElement originalEntity = GetOriginalEntityForVariant(session, variantEntity, project.HierarchicalOwnerId);
            AssertElementRight(session, originalEntity, AccessKind.Write);

            // The original is also rejected when it lies in an extension, after its write right
            // has been checked.
            if (IsEntityInExtension(originalEntity))
            {
                throw new Exception(string.Format("_MESSAGE_|ReplicationService_Exception_CannotUpdateOriginal_OriginalInExtension|{0}", originalEntity.Name));
            }

            // temporary file for kdm export
            string tempFilePath = Path.GetTempFileName();

            _logger.Info("ShowDifferencesFromVariantToOriginal: exporting.");
            // The variant, not the original, is exported, because its content is what gets
            // compared against the original.
            ExportVariantOriginalEntities(session, project, new List<IElement>() { variantEntity }, tempFilePath, ExportType.Variant);
            _logger.Info("ShowDifferencesFromVariantToOriginal: exporting... finished.");

            _logger.Info("ShowDifferencesFromVariantToOriginal: calculating differences.");
            // The original-side comparison helper is used with one option flag, unlike the
            // variant-side helper, which takes two.
            ViewData viewData = ShowDifferencesFromXmiToOriginal(session, project, variantEntity, originalEntity, tempFilePath, true);
            _logger.Info("ShowDifferencesFromVariantToOriginal: calculating differences... finished.");

            _logger.Info("ShowDifferencesFromVariantToOriginal: finished.");

            return viewData;
        }

        /// <summary>
        /// Compares original of context variant or extension with context variant, shows only changes which are not made in variant hierarchy
        /// </summary>
        public ViewData ShowDifferencesFromOriginalToContextVariant(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            _logger.Info("ShowDifferencesFromOriginalToContextVariant: started.");

            Project project = session.GetContextOrDefault() as Project;
            if (project == null)
            {
                throw new Exception("Instance of current project is null.");
            }

            IElement variantEntity = GetEntity<IElement>(contextEntity);
            // The rights are reversed from ShowDifferencesFromVariantToOriginal: write on the
            // context variant and read on its original, since the variant receives the changes.
            AssertElementRight(session, variantEntity, AccessKind.Write);

            if (IsEntityInExtension(variantEntity))
            {
                throw new Exception(string.Format("_MESSAGE_|ReplicationService_Exception_CannotUpdateVariant_VariantInExtension|{0}", variantEntity.Name));
            }

            // The original is resolved from the context variant the same way as in
            // ShowDifferencesFromVariantToOriginal.
            IElement originalEntity = GetOriginalEntityForVariant(session, variantEntity, project.HierarchicalOwnerId);
            AssertElementRight(session, originalEntity, AccessKind.Read);

            if (IsEntityInExtension(originalEntity))
            {
                throw new Exception(string.Format("_MESSAGE_|ReplicationService_Exception_CannotUpdateVariant_OriginalInExtension|{0}", originalEntity.Name));
            }

            // temporary file for kdm export
            string tempFilePath = Path.GetTempFileName();

            _logger.Info("ShowDifferencesFromOriginalToContextVariant: exporting.");
            // The original is exported and then compared into the context variant, which is the
            // reverse direction of ShowDifferencesFromVariantToOriginal.
            ExportVariantOriginalEntities(session, project, new List<IElement>() { originalEntity }, tempFilePath, ExportType.Variant);
            _logger.Info("ShowDifferencesFromOriginalToContextVariant: exporting... finished.");

            _logger.Info("ShowDifferencesFromOriginalToContextVariant: calculating differences.");
            ViewData viewData = ShowDifferencesFromXmiToVariant(session, project, originalEntity, variantEntity, tempFilePath, true, true);
            _logger.Info("ShowDifferencesFromOriginalToContextVariant: calculating differences... finished.");

            _logger.Info("ShowDifferencesFromOriginalToContextVariant: finished.");

            return viewData;
        }

        /// <summary>
        /// Compares project template with project (context project or latest project version), shows existing and modified IModelElements and attributes with modified values
        /// Parameters:
        /// contextEntity - context project variant
        /// inputViewDatas - project template variant (ProjectTemplateViewData) or project template revision (ProjectTemplateRevisionViewData)
        /// </summary>
        public ViewData ShowDifferencesFromTemplateToContextProject(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Only the first input view data is used, of whatever type, and it is read before the
            // start is logged; an empty sequence fails here.
            ViewData inputViewData = inputViewDatas.FirstOrDefault();
            if (inputViewData == null)
            {
                throw new Exception("No version of template selected.");
            }
            object editedEntity = EntityService.QueryEntity(session, inputViewData.EntityId);

            _logger.Info("ShowDifferencesFromTemplateToContextProject: started.");

            // Unlike the other methods, the context is cast straight to Project without
            // unwrapping, so a wrapped project is rejected with an ArgumentException.
            Project project = contextEntity as Project;
            if (project == null)
            {
                throw new ArgumentException("Context entity is not a Project.", "contextEntity");
            }

            var entity = editedEntity as Project;
            var revision = editedEntity as ProjectRevision;

            // temporary file for kdm export
            string tempFilePath = Path.GetTempFileName();

            _logger.Info("ShowDifferencesFromTemplateToContextProject: exporting.");
            if (entity != null)
            {
                // The selected template project itself is exported here, as both the project and
                // the single exported element, with ExportType.MergeFromTemplate.
                ExportVariantOriginalEntities(session, entity, new List<IElement>() { entity }, tempFilePath, ExportType.MergeFromTemplate);
            }
            else if (revision != null)
            {
                CreateProjectService.ExportProjectRevision(session, revision, tempFilePath);
            }
            _logger.Info("ShowDifferencesFromTemplateToContextProject: exporting... finished.");

            _logger.Info("ShowDifferencesFromTemplateToContextProject: calculating differences.");
            ViewData viewData = null;
            if (entity != null)
            {
                // The context project is the target of the comparison, and the exported template
                // project or revision is the source.
                viewData = ShowDifferencesFromXmiToVariant(session, project, entity, project, tempFilePath, false, false);
            }
            else if (revision != null)
            {
                viewData = ShowDifferencesFromXmiToVariant(session, project, revision, project, tempFilePath, false, false);
            }
            _logger.Info("ShowDifferencesFromTemplateToContextProject: calculating differences... finished.");

            _logger.Info("ShowDifferencesFromTemplateToContextProject: finished.");

            return viewData;
        }
    }
}
