/*
 * Wraps a generic diagram revision as a package diagram. Session and instance handling are
 * inherited from the base class, and a resolver is added for the view the diagram was started
 * from.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;


namespace Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions
{
    [DomainEntityWrapperRevision(typeof(IAbstractDiagramRevision))]
    public class PackageDiagramRevision : AbstractDiagramRevision, IDiagramRevision, IExtenderDiagram
    {
        /// <summary>
        /// Reports 0 instead of dereferencing when the base holds no instance.
        /// </summary>
        public override Int64 Id { get { return Instance != null ? Instance.Id : 0; } }

        public PackageDiagramRevision(RiaSession session, IAbstractDiagramRevision instance)
            : base(session, instance)
        {

        }

        [Subsets(typeof(IPackageViewRevision), "StartedFrom")]
        public virtual Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageViewRevision SourceView
        {
            get
            {
                var element = this.Instance?.SourceView;
                if (element == null)
                {
                    return null;
                }
                // The source view is used directly when it already implements the package view
                // interface; otherwise it is looked up through the session by its Id and
                // ContextRevisionPointId.
                var view = element as IPackageViewRevision;
                if (view == null)
                {
                    view = RiaSession.QueryEntity<IPackageViewRevision>(element.Id, element.ContextRevisionPointId);
                }
                // Only views whose SubtypeName exactly matches the package-view name are wrapped,
                // with a new wrapper on each read; any other subtype, or no view, gives null.
                if (view != null && view.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageView")
                {
                    return new Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageViewRevision(RiaSession, view);
                }
                return null;
            }
        }
    }
}
