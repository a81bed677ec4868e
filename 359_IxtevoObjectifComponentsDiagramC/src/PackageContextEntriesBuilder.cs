/*
 * Builds the context entries for a package from six sources and appends them in a fixed order. The
 * sources are the imports it makes, the imports of it made by other packages, non-import client
 * and server dependencies, its child packages, and its parent package. Every pass checks runtime
 * types against viewDataTypeInformation and tags its entries with a DirectionName naming the
 * source. Import objects found among Clients and Servers are skipped, so imports reach the list
 * only through PackageImports and ExportedPackageImports. Child and parent entries carry no
 * relationship fields, and none of these entries set OtherElementOwnerId.
 */
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramServices
{
    /// <summary>
    /// The class has no fields; BuildPackageEntries is its only public entry, and the private
    /// passes share nothing but the arguments passed along.
    /// </summary>
    public class PackageContextEntriesBuilder
    {
        /// <summary>
        /// The call order fixes the list order: PackageImports, ExportedPackageImports, Clients,
        /// Servers, Packages, then ParentAsPackage. Entries are appended after whatever the list
        /// already holds.
        /// </summary>
        public void BuildPackageEntries(RiaSession session, IPackage package, List<ShowNodeContextEntryViewData> entryViewDatas, ViewDataTypeInformation viewDataTypeInformation)
        {
            this.BuildPackageImportEntries(session, package, viewDataTypeInformation, entryViewDatas);
            this.BuildExportedPackageImportsEntries(session, package, viewDataTypeInformation, entryViewDatas);
            this.BuildClientsWithoutImportsEntries(package, session, viewDataTypeInformation, entryViewDatas);
            this.BuildServersWithoutImportsRelationshipEntries(package, session, viewDataTypeInformation, entryViewDatas);
            this.BuildPackagesEntries(session, package, viewDataTypeInformation, entryViewDatas);
            this.BuildParentPackageEntry(session, package, viewDataTypeInformation, entryViewDatas);

        }
        /// <summary>
        /// Servers is filtered with a runtime type test, so an Import, or any subclass of Import,
        /// among the server relationships is skipped here.
        /// </summary>
        private void BuildServersWithoutImportsRelationshipEntries(IPackage entity, RiaSession session, ViewDataTypeInformation viewDataTypeInformation, List<ShowNodeContextEntryViewData> entryViewDatas)
        {
            foreach (IDependsRelationship serverRelationship in entity.Servers.Where(c => !(c is Import)))
            {
                Object serverWrapper;

                // Only domain dependencies are swapped for a session wrapper of their SubtypeName;
                // any other relationship is type-checked and identified as it is.
                if (serverRelationship is IDomainDependency)
                {
                    IDomainDependency domainDependency = (IDomainDependency)serverRelationship;

                    serverWrapper = EntityService.GetWrapperInstance(session, domainDependency.SubtypeName, domainDependency);
                }
                else
                {
                    serverWrapper = serverRelationship;
                }

                // Relationships whose resolved type is unregistered are dropped before the server
                // element is read.
                if (viewDataTypeInformation.ContainsEntityType(serverWrapper.GetType()))
                {
                    IElement serverElement = serverRelationship.ServerElement;

                    Object serverElementWrapper;

                    // The far end is wrapped only when it is a domain element or a diagram
                    // element. This chain has no domain-dependency branch, so such a far end is
                    // type-checked raw unless it also matches one of the first two interfaces.
                    if (serverElement is IDomainElement)
                    {
                        IDomainElement domainElement = (IDomainElement)serverElement;

                        serverElementWrapper = EntityService.GetWrapperInstance(session, domainElement.SubtypeName, domainElement);
                    }
                    else if (serverElement is IDiagramElement)
                    {
                        IDiagramElement diagramElement = (IDiagramElement)serverElement;

                        serverElementWrapper = EntityService.GetWrapperInstance(session, diagramElement.SubtypeName, diagramElement);
                    }
                    else
                    {
                        serverElementWrapper = serverElement;
                    }

                    // An entry needs both the relationship and the server element to resolve to
                    // registered types.
                    if (viewDataTypeInformation.ContainsEntityType(serverElementWrapper.GetType()))
                    {
                        // ContextElementId is taken from the package itself, not a wrapper. The
                        // relationship and far-end StereoType must be non-null or the initializer
                        // throws.
                        ShowNodeContextEntryViewData entryViewData = new ShowNodeContextEntryViewData()
                        {
                            ContextElementId = EntityService.GetEntityId(session, entity),
                            RelationshipStereotypeName = serverRelationship.StereoType.Name,
                            RelationshipName = serverRelationship.Name,
                            RelationshipId = EntityService.GetEntityId(session, serverWrapper),
                            RelationshipViewDataFullName = viewDataTypeInformation[serverWrapper.GetType()],
                            OtherElementStereotypeName = serverElement.StereoType.Name,
                            OtherElementName = serverElement.Name,
                            OtherElementId = EntityService.GetEntityId(session, serverElementWrapper),
                            OtherElementViewDataFullName = viewDataTypeInformation[serverElementWrapper.GetType()],
                            DirectionName = "Servers"
                        };

                        entryViewDatas.Add(entryViewData);
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors the server pass over Clients, with ClientElement as the far end and
        /// DirectionName "Clients"; Import relationships are excluded in the same way.
        /// </summary>
        private void BuildClientsWithoutImportsEntries(IPackage entity, RiaSession session, ViewDataTypeInformation viewDataTypeInformation, List<ShowNodeContextEntryViewData> entryViewDatas)
        {
            foreach (IDependsRelationship clientRelationship in entity.Clients.Where(c => !(c is Import)))
            {
                Object clientWrapper;

                // Domain dependencies are wrapped by SubtypeName so the type filter sees the
                // wrapper type.
                if (clientRelationship is IDomainDependency)
                {
                    IDomainDependency domainDependency = (IDomainDependency)clientRelationship;

                    clientWrapper = EntityService.GetWrapperInstance(session, domainDependency.SubtypeName, domainDependency);
                }
                else
                {
                    clientWrapper = clientRelationship;
                }

                // The first filter on the relationship's resolved type; when it fails, the client
                // element is not resolved.
                if (viewDataTypeInformation.ContainsEntityType(clientWrapper.GetType()))
                {
                    IElement clientElement = clientRelationship.ClientElement;

                    Object clientElementWrapper;

                    // The same two-branch wrapping as the server pass, so a client element that is
                    // neither a domain nor a diagram element stays raw.
                    if (clientElement is IDomainElement)
                    {
                        IDomainElement domainElement = (IDomainElement)clientElement;

                        clientElementWrapper = EntityService.GetWrapperInstance(session, domainElement.SubtypeName, domainElement);
                    }
                    else if (clientElement is IDiagramElement)
                    {
                        IDiagramElement diagramElement = (IDiagramElement)clientElement;

                        clientElementWrapper = EntityService.GetWrapperInstance(session, diagramElement.SubtypeName, diagramElement);
                    }
                    else
                    {
                        clientElementWrapper = clientElement;
                    }

                    // The second filter on the client element's resolved type; both checks must
                    // pass for an entry.
                    if (viewDataTypeInformation.ContainsEntityType(clientElementWrapper.GetType()))
                    {
                        ShowNodeContextEntryViewData entryViewData = new ShowNodeContextEntryViewData()
                        {
                            ContextElementId = EntityService.GetEntityId(session, entity),
                            RelationshipStereotypeName = clientRelationship.StereoType.Name,
                            RelationshipName = clientRelationship.Name,
                            RelationshipId = EntityService.GetEntityId(session, clientWrapper),
                            RelationshipViewDataFullName = viewDataTypeInformation[clientWrapper.GetType()],
                            OtherElementStereotypeName = clientElement.StereoType.Name,
                            OtherElementName = clientElement.Name,
                            OtherElementId = EntityService.GetEntityId(session, clientElementWrapper),
                            OtherElementViewDataFullName = viewDataTypeInformation[clientElementWrapper.GetType()],
                            DirectionName = "Clients"
                        };

                        entryViewDatas.Add(entryViewData);
                    }
                }
            }
        }


        /// <summary>
        /// Adds at most one entry, for the package's parent, and only when the parent exists and
        /// its type is registered.
        /// </summary>
        private void BuildParentPackageEntry(RiaSession session, IPackage entity, ViewDataTypeInformation viewDataTypeInformation, List<ShowNodeContextEntryViewData> entryViewDatas)
        {
            // A package without a parent adds nothing. Because this is the last pass in
            // BuildPackageEntries, returning early here skips nothing else.
            if (entity.ParentAsPackage != null)
            {
                IPackage parentPackage = entity.ParentAsPackage;


                // The parent's raw runtime type is checked with no wrapping. An unregistered type
                // ends this method with no entry.
                if (!viewDataTypeInformation.ContainsEntityType(parentPackage.GetType()))
                {
                    return;
                }

                // This entry has no relationship, so the Relationship properties are left unset
                // and only the parent's details are filled.
                ShowNodeContextEntryViewData entryViewData = new ShowNodeContextEntryViewData()
                {
                    ContextElementId = EntityService.GetEntityId(session, entity),
                    OtherElementStereotypeName = parentPackage.StereoType.Name,
                    OtherElementName = parentPackage.Name,
                    OtherElementId = EntityService.GetEntityId(session, parentPackage),
                    OtherElementViewDataFullName = viewDataTypeInformation[parentPackage.GetType()],
                    DirectionName = "ParentAsPackage"
                };
                entryViewDatas.Add(entryViewData);
            }
        }
        /// <summary>
        /// Adds one entry per child package whose raw runtime type is registered. Children are not
        /// wrapped and the entries carry no relationship fields.
        /// </summary>
        private void BuildPackagesEntries(RiaSession session, IPackage entity, ViewDataTypeInformation viewDataTypeInformation, List<ShowNodeContextEntryViewData> entryViewDatas)
        {
            foreach (IPackage package in entity.Packages)
            {
                if (viewDataTypeInformation.ContainsEntityType(package.GetType()))
                {
                    ShowNodeContextEntryViewData entryViewData = new ShowNodeContextEntryViewData()
                    {
                        ContextElementId = EntityService.GetEntityId(session, entity),
                        OtherElementStereotypeName = package.StereoType.Name,
                        OtherElementName = package.Name,
                        OtherElementId = EntityService.GetEntityId(session, package),
                        OtherElementViewDataFullName = viewDataTypeInformation[package.GetType()],
                        DirectionName = "Packages"
                    };
                    // Each registered child yields its own entry, so a package with three
                    // registered children adds three "Packages" entries.
                    entryViewDatas.Add(entryViewData);
                }
            }
        }
        /// <summary>
        /// Reports imports in which this package is the exported side: each far end is the package
        /// doing the importing.
        /// </summary>
        private void BuildExportedPackageImportsEntries(RiaSession session, IPackage entity, ViewDataTypeInformation viewDataTypeInformation, List<ShowNodeContextEntryViewData> entryViewDatas)
        {
            // The foreach casts each item to Import, so an item of another type would throw
            // InvalidCastException.
            foreach (Import packageImport in entity.ExportedPackageImports)
            {
                // The Import's own runtime type must be registered before its importing package is
                // read.
                if (viewDataTypeInformation.ContainsEntityType(packageImport.GetType()))
                {
                    // The importing package must be non-null, because GetType is called on it
                    // next.
                    IPackage importingPackage = packageImport.PackageImportingPackage;

                    // An import is reported only when the importing package's type is registered
                    // as well.
                    if (viewDataTypeInformation.ContainsEntityType(importingPackage.GetType()))
                    {
                        ShowNodeContextEntryViewData entryViewData = new ShowNodeContextEntryViewData()
                        {
                            ContextElementId = EntityService.GetEntityId(session, entity),
                            RelationshipStereotypeName = packageImport.StereoType.Name,
                            RelationshipName = packageImport.Name,
                            RelationshipId = EntityService.GetEntityId(session, packageImport),
                            RelationshipViewDataFullName = viewDataTypeInformation[packageImport.GetType()],
                            OtherElementStereotypeName = importingPackage.StereoType.Name,
                            OtherElementName = importingPackage.Name,
                            OtherElementId = EntityService.GetEntityId(session, importingPackage),
                            OtherElementViewDataFullName = viewDataTypeInformation[importingPackage.GetType()],
                            DirectionName = "ExportedPackageImports"
                        };
                        entryViewDatas.Add(entryViewData);
                    }
                }
            }
        }
        /// <summary>
        /// Reports imports this package makes: each far end is the package the import points to
        /// through ExportedPackage.
        /// </summary>
        private void BuildPackageImportEntries(RiaSession session, IPackage entity, ViewDataTypeInformation viewDataTypeInformation, List<ShowNodeContextEntryViewData> entryViewDatas)
        {
            foreach (Import packageImport in entity.PackageImports)
            {
                // An unregistered Import type skips the import without reading its exported
                // package.
                if (viewDataTypeInformation.ContainsEntityType(packageImport.GetType()))
                {
                    // The exported package must be non-null for the type check below.
                    IPackage exportedPackage = packageImport.ExportedPackage;

                    // Both the Import and the exported package must be registered; the Import
                    // itself supplies the relationship ID and view-data name unwrapped.
                    if (viewDataTypeInformation.ContainsEntityType(exportedPackage.GetType()))
                    {
                        ShowNodeContextEntryViewData entryViewData = new ShowNodeContextEntryViewData()
                        {
                            ContextElementId = EntityService.GetEntityId(session, entity),
                            RelationshipStereotypeName = packageImport.StereoType.Name,
                            RelationshipName = packageImport.Name,
                            RelationshipId = EntityService.GetEntityId(session, packageImport),
                            RelationshipViewDataFullName = viewDataTypeInformation[packageImport.GetType()],
                            OtherElementStereotypeName = exportedPackage.StereoType.Name,
                            OtherElementName = exportedPackage.Name,
                            OtherElementId = EntityService.GetEntityId(session, exportedPackage),
                            OtherElementViewDataFullName = viewDataTypeInformation[exportedPackage.GetType()],
                            DirectionName = "PackageImports"
                        };
                        entryViewDatas.Add(entryViewData);
                    }
                }
            }
        }
    }
}
