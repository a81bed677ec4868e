/*
 * Defines the serializable view data that describes product directories and files, their dialogs,
 * the options for getting and importing them, and the rows of a product tree. Every class derives
 * from ViewData and is a DataContract in one shared XML namespace, so only members marked
 * DataMember are serialized. Directory types nest recursively: a directory holds file children and
 * sub-directory children of its own type, which forms a tree of any depth. Framework attributes
 * mark single child views, eager collections, lazy collections and extension collections. Several
 * classes also hold open ViewData slots or object dictionaries for values that other components
 * add.
 */
namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas {
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// The DataContract namespace is part of the serialized identity of every class here, so both
    /// ends of an exchange must use the same string or they cannot read each other's objects. Each
    /// ViewDataExtension attribute pairs the full name of a view data type from another component
    /// with the string "AdditionalChildren". A rename of that property would not update these
    /// strings.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProductComponent/ProductViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData",
                       "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData",
                       "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.OrgPackageViewData",
                       "AdditionalChildren")]
    [ViewDataExtension("Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ExtensionViewData",
                       "AdditionalChildren")]
    public class DirectoryProductViewData : ViewData {

        /// <summary>
        /// No DataMember sets a Name or Order. Each member is therefore serialized under its
        /// property name and, by the DataContractSerializer default, in alphabetical order after
        /// base-class members, so renaming a property changes the format for both ends.
        /// </summary>
        [DataMember()]
        public string StereoTypeName { get; set; }

        /// <summary>
        /// StereoTypeId and StereoTypeName travel as separate values, and nothing in this class
        /// keeps them consistent with each other.
        /// </summary>
        [DataMember()]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// FileProducts and SubDirectoryProducts are LazyViewDataCollection members with the lazy
        /// child attribute, whereas the import types use plain ViewDataCollection. Like every
        /// auto-property here, each one stays null until assigned, because nothing in the class
        /// initializes it.
        /// </summary>
        [DataMember()]
        [LazyViewDataChildViewCollection()]
        public LazyViewDataCollection<FileProductViewData> FileProducts { get; set; }

        [DataMember()]
        public string Name { get; set; }

        [DataMember()]
        [LazyViewDataChildViewCollection()]
        public LazyViewDataCollection<DirectoryProductViewData> SubDirectoryProducts { get; set; }

        [DataMember()]
        [ViewDataChildView()]
        public CurrentElementStateViewData CurrentElementStateView { get; set; }

        [DataMember()]
        public string StereoTypeHierarchy { get; set; }

        /// <summary>
        /// AdditionalChildren is typed as the base ViewData, so it can hold items of any derived
        /// type. It is the slot that the ViewDataExtension attributes above name. Each derived type
        /// placed in it must be resolvable by the serializer, for example as a known type, or
        /// serializing the collection fails.
        /// </summary>
        [DataMember()]
        [LazyViewDataChildViewExtensionCollection()]
        public LazyViewDataCollection<ViewData> AdditionalChildren { get; set; }

        /// <summary>
        /// Position and ElementPositionId are independent members. This class enforces no ordering
        /// or uniqueness on Position.
        /// </summary>
        [DataMember()]
        public long Position { get; set; }

        [DataMember()]
        public EntityId ElementPositionId { get; set; }
    }

    /// <summary>
    /// Unlike the directory class, this leaf type has no child file or directory collections, and
    /// its single ViewDataExtension attribute names only PatternViewData for its own
    /// AdditionalChildren.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProductComponent/ProductViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData",
                       "AdditionalChildren")]
    public class FileProductViewData : ViewData {

        [DataMember()]
        public string StereoTypeName { get; set; }

        [DataMember()]
        public EntityId StereoTypeId { get; set; }

        [DataMember()]
        public string Name { get; set; }

        [DataMember()]
        public string StereoTypeHierarchy { get; set; }

        [DataMember()]
        public string CheckOutPath { get; set; }

        [DataMember()]
        [ViewDataChildView()]
        public CurrentElementStateViewData CurrentElementStateView { get; set; }

        /// <summary>
        /// CurrentUserIsAdminForFile is a plain bool. When it is missing from a message it
        /// deserializes as false, never as an unknown state.
        /// </summary>
        [DataMember()]
        public bool CurrentUserIsAdminForFile { get; set; }

        [DataMember()]
        [LazyViewDataChildViewExtensionCollection()]
        public LazyViewDataCollection<ViewData> AdditionalChildren { get; set; }

        [DataMember()]
        public string CheckOutUserFullName { get; set; }

        /// <summary>
        /// MaxFileSize is nullable, so null stays distinct from 0. The file types elsewhere hold
        /// FileSizeInBytes as long, so a comparison between the two converts long to double.
        /// </summary>
        [DataMember()]
        public double? MaxFileSize { get; set; }

        [DataMember()]
        public EntityId CheckOutUserId { get; set; }
    }

    /// <summary>
    /// DirectoryProductDialogViewData carries the data of a dialog for one directory: its element
    /// data, working folder paths, description, dialog settings and history. Its AdditionalChildren
    /// is an eager ViewDataCollection with the non-lazy extension attribute, unlike the lazy slot
    /// on DirectoryProductViewData.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProductComponent/ProductViewDatas")]
    public class DirectoryProductDialogViewData : ViewData {
        
        /// <summary>
        /// Dialogelement mit den Elementdaten
        /// </summary>
		/// Minimum cardinality: 1
		/// Maximum cardinality: 1
        [DataMember()]
        [ViewDataChildView()]
        public ElementStateViewData Element { get; set; }
        
        /// <summary>
        /// DefaultWorkingFolderPath, CurrentUserWorkingFolderPath and IsRelativeWorkingFolderPath
        /// are independent members. The flag is not derived from either path here, so it has to be
        /// set explicitly.
        /// </summary>
        [DataMember()]
        public string DefaultWorkingFolderPath { get; set; }
        
        [DataMember()]
        public string Name { get; set; }
        
        /// <summary>
        /// TabPositionSettings is held as a plain string, and this class does no parsing or
        /// validation of it.
        /// </summary>
        [DataMember()]
        public string TabPositionSettings { get; set; }
        
        [DataMember()]
        public string CurrentUserWorkingFolderPath { get; set; }
        
        [DataMember()]
        [ViewDataChildViewExtensionCollection()]
        public ViewDataCollection<ViewData> AdditionalChildren { get; set; }
        
        [DataMember()]
        public string DirectoryDescription { get; set; }
        
        /// <summary>
        /// Optional dialog element for element variations which are bound to their base element, going along with it's conditions and swapping.
        /// </summary>
		/// Minimum cardinality: 0
		/// Maximum cardinality: 1
        [DataMember()]
        [ViewDataChildView()]
        public ElementVariationViewData ElementVariation { get; set; }
        
        [DataMember()]
        public bool IsRelativeWorkingFolderPath { get; set; }
        
        /// <summary>
        /// Optional dialog element
        /// </summary>
		/// Minimum cardinality: 0
		/// Maximum cardinality: 1
        [DataMember()]
        [ViewDataChildView()]
        public DialogSettingsViewData DialogSettings { get; set; }
        
        /// <summary>
        /// History dialog element for basic elements.
        /// </summary>
		/// Minimum cardinality: 1
		/// Maximum cardinality: 1
        [DataMember()]
        [ViewDataChildView()]
        public ElementDialogHistoryViewData ElementDialogHistoryView { get; set; }
    }

    /// <summary>
    /// FileProductDialogViewData combines file system metadata (dates, size, attributes, checksum),
    /// checkout and lock details, working folder paths and several child views, all for a single
    /// file dialog.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProductComponent/ProductViewDatas")]
    public class FileProductDialogViewData : ViewData {
        
        /// <summary>
        /// The three file dates are non-nullable DateTime, so an unset value is DateTime.MinValue
        /// rather than null. CheckOutDate below is nullable and can be null.
        /// </summary>
        [DataMember()]
        public DateTime FileCreationDate { get; set; }
        
        [DataMember()]
        public DateTime FileModificationDate { get; set; }
        
        [DataMember()]
        public DateTime FileAccessDate { get; set; }
        
        /// <summary>
        /// FileSizeInBytes is a signed 64-bit long, so sizes above the Int32 limit of 2,147,483,647
        /// bytes still fit without overflow.
        /// </summary>
        [DataMember()]
        public long FileSizeInBytes { get; set; }
        
        /// <summary>
        /// FileAttributes is a raw long with no enum type attached, and this class gives no meaning
        /// to its bits.
        /// </summary>
        [DataMember()]
        public long FileAttributes { get; set; }
        
        [DataMember()]
        public string CheckOutPath { get; set; }
        
        [DataMember()]
        public Nullable<DateTime> CheckOutDate { get; set; }
        
        [DataMember()]
        public string CheckOutComputer { get; set; }
        
        /// <summary>
        /// Checksum is a string with no algorithm or encoding fixed here, so two values are only
        /// comparable when both were produced the same way.
        /// </summary>
        [DataMember()]
        public string Checksum { get; set; }
        
        /// <summary>
        /// Dialogelement mit den Elementdaten
        /// </summary>
		/// Minimum cardinality: 1
		/// Maximum cardinality: 1
        [DataMember()]
        [ViewDataChildView()]
        public ElementStateViewData Element { get; set; }
        
        [DataMember()]
        public bool IsRelativeWorkingFolderPath { get; set; }
        
        [DataMember()]
        public string DefaultWorkingFolderPath { get; set; }
        
        [DataMember()]
        public string CurrentUserWorkingFolderPath { get; set; }
        
        [DataMember()]
        public string LocalFilePath { get; set; }
        
        /// <summary>
        /// ElementLockId and LockedByUserId describe a lock separately from the checkout members
        /// (CheckOutUserId, CheckOutPath, CheckOutDate), so one file view can carry both a lock
        /// holder and a checkout user.
        /// </summary>
        [DataMember()]
        public EntityId ElementLockId { get; set; }
        
        [DataMember()]
        public EntityId LockedByUserId { get; set; }
        
        [DataMember()]
        public string TabPositionSettings { get; set; }
        
        [DataMember()]
        public string LockedByUserFullName { get; set; }
        
        [DataMember()]
        public string FileDescription { get; set; }
        
        [DataMember()]
        public string Name { get; set; }
        
        /// <summary>
        /// Optional dialog element for element attachments.
        /// </summary>
		/// Minimum cardinality: 0
		/// Maximum cardinality: 1
        [DataMember()]
        [ViewDataChildViewExtensionCollection()]
        public ViewDataCollection<ViewData> Attachments { get; set; }
        
        /// <summary>
        /// SatisfiedRequirements, like Attachments above it, is a collection of the base ViewData
        /// with the extension collection attribute, so its items can be of any derived type.
        /// </summary>
        [DataMember()]
        [ViewDataChildViewExtensionCollection()]
        public ViewDataCollection<ViewData> SatisfiedRequirements { get; set; }
        
        /// <summary>
        /// Optional dialog element for element variations which are bound to their base element, going along with it's conditions and swapping.
        /// </summary>
		/// Minimum cardinality: 0
		/// Maximum cardinality: 1
        [DataMember()]
        [ViewDataChildView()]
        public ElementVariationViewData ElementVariation { get; set; }
        
        [DataMember()]
        public string CheckOutUserFullName { get; set; }
        
        [DataMember()]
        public EntityId CheckOutUserId { get; set; }
        
        /// <summary>
        /// Nullable&lt;double&gt; is the same type as the double? on FileProductViewData, so the
        /// two MaxFileSize members serialize identically.
        /// </summary>
        [DataMember()]
        public Nullable<double> MaxFileSize { get; set; }
        
        /// <summary>
        /// Optional dialog element for referenced by elements.
        /// </summary>
		/// Minimum cardinality: 0
		/// Maximum cardinality: 1
        [DataMember()]
        [ViewDataChildViewCollection()]
        public ViewDataCollection<FileReferencedByElementViewData> FileReferencedBy { get; set; }
        
        /// <summary>
        /// Optional dialog element
        /// </summary>
		/// Minimum cardinality: 0
		/// Maximum cardinality: 1
        [DataMember()]
        [ViewDataChildView()]
        public DialogSettingsViewData DialogSettings { get; set; }
        
        /// <summary>
        /// History dialog element for basic elements.
        /// </summary>
		/// Minimum cardinality: 1
		/// Maximum cardinality: 1
        [DataMember()]
        [ViewDataChildView()]
        public ElementDialogHistoryViewData ElementDialogHistoryView { get; set; }
    }
    
    /// <summary>
    /// GetFileProductDialogViewData holds the options of a get dialog for one file: whether working
    /// folders are used, the local path, recently used paths, and one GetFileProductViewData child
    /// that describes the file.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProductComponent/ProductViewDatas")]
    public class GetFileProductDialogViewData : ViewData {
        
        [DataMember()]
        public bool UseWorkingFolders { get; set; }
        
        [DataMember()]
        public string CurrentUserWorkingFolderPath { get; set; }
        
        [DataMember()]
        [ViewDataChildViewCollection()]
        public ViewDataCollection<RecentlyUsedPathSettingViewData> RecentlyUsedPathSettings { get; set; }
        
        [DataMember()]
        public string LocalPath { get; set; }
        
        [DataMember()]
        [ViewDataChildView()]
        public GetFileProductViewData GetFileProductView { get; set; }
    }

    /// <summary>
    /// GetDirectoryProductViewData has the same recursive shape as DirectoryProductViewData, with
    /// lazy FileProducts and SubDirectoryProducts. Its collections are typed to the Get file and
    /// directory classes, so the tree is built from those types.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProductComponent/ProductViewDatas")]
    public class GetDirectoryProductViewData : ViewData {

        [DataMember()]
        [LazyViewDataChildViewCollection()]
        public LazyViewDataCollection<GetFileProductViewData> FileProducts { get; set; }

        [DataMember()]
        [LazyViewDataChildViewCollection()]
        public LazyViewDataCollection<GetDirectoryProductViewData> SubDirectoryProducts { get; set; }

        [DataMember()]
        public string DefaultWorkingFolderPath { get; set; }

        [DataMember()]
        public string CurrentUserWorkingFolderPath { get; set; }

        [DataMember()]
        public string Name { get; set; }
    }

    /// <summary>
    /// GetFileProductViewData adds a LocalFileName, IsCheckedOutByCurrentUser and an optional
    /// ImportFileProductsDialogView child to the usual file metadata.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProductComponent/ProductViewDatas")]
    public class GetFileProductViewData : ViewData {
        
        [DataMember()]
        public DateTime FileCreationDate { get; set; }
        
        [DataMember()]
        public DateTime FileModificationDate { get; set; }
        
        [DataMember()]
        public DateTime FileAccessDate { get; set; }
        
        [DataMember()]
        public long FileSizeInBytes { get; set; }
        
        [DataMember()]
        public long FileAttributes { get; set; }
        
        [DataMember()]
        public string Checksum { get; set; }
        
        [DataMember()]
        public string LocalFileName { get; set; }
        
        [DataMember()]
        public string CurrentUserWorkingFolderPath { get; set; }
        
        [DataMember()]
        public string DefaultWorkingFolderPath { get; set; }
        
        /// <summary>
        /// IsCheckedOutByCurrentUser is a precomputed bool. This class does not compare
        /// CheckOutPath or any user id to derive it.
        /// </summary>
        [DataMember()]
        public bool IsCheckedOutByCurrentUser { get; set; }
        
        [DataMember()]
        public string CheckOutPath { get; set; }
        
        /// <summary>
        /// Dialog view data of the import dialog
        /// </summary>
		/// Minimum cardinality: 0
		/// Maximum cardinality: 1
        [DataMember()]
        [ViewDataChildView()]
        public ImportFileProductsDialogViewData ImportFileProductsDialogView { get; set; }
        
        [DataMember()]
        public string Name { get; set; }
    }
    
    /// <summary>
    /// GetDirectoryProductDialogViewData holds only option flags, paths and recently used path
    /// settings for a directory, and no file or directory views.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProductComponent/ProductViewDatas")]
    public class GetDirectoryProductDialogViewData : ViewData {
        
        [DataMember()]
        public string CurrentUserWorkingFolderPath { get; set; }
        
        [DataMember()]
        public bool UseWorkingFolders { get; set; }
        
        /// <summary>
        /// Recursive, RecursiveCheckOut and RecursiveDownload are three separate bools with no
        /// relation enforced here. For example, Recursive can be false while RecursiveDownload is
        /// true.
        /// </summary>
        [DataMember()]
        public bool Recursive { get; set; }
        
        [DataMember()]
        public string LocalPath { get; set; }
        
        [DataMember()]
        public bool EmptyDirectories { get; set; }
        
        [DataMember()]
        [ViewDataChildViewCollection()]
        public ViewDataCollection<RecentlyUsedPathSettingViewData> RecentlyUsedPathSettings { get; set; }
        
        [DataMember()]
        public bool MakeAsNewWorkingFolderPath { get; set; }
        
        [DataMember()]
        public bool RecursiveCheckOut { get; set; }
        
        [DataMember()]
        public bool RecursiveDownload { get; set; }
    }

    /// <summary>
    /// ImportDirectoryProductDialogViewData shares the Recursive and EmptyDirectories options with
    /// the get dialog and adds CreateRootDirectory. CurrentUserWorkingFolderPath is its only path.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProductComponent/ProductViewDatas")]
    public class ImportDirectoryProductDialogViewData : ViewData {
        
        [DataMember()]
        public string CurrentUserWorkingFolderPath { get; set; }
        
        [DataMember()]
        public bool Recursive { get; set; }
        
        [DataMember()]
        public bool CreateRootDirectory { get; set; }
        
        [DataMember()]
        public bool EmptyDirectories { get; set; }
    }

    /// <summary>
    /// FileProducts and SubDirectoryProducts use plain ViewDataCollection here instead of the lazy
    /// type, so the whole nested structure an import root holds is part of the object graph that
    /// gets serialized.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProductComponent/ProductViewDatas")]
    public class ImportDirectoryProductViewData : ViewData {
        
        [DataMember()]
        public DateTime CreationDate { get; set; }
        
        [DataMember()]
        public string Name { get; set; }
        
        [DataMember()]
        [ViewDataChildViewCollection()]
        public ViewDataCollection<ImportFileProductViewData> FileProducts { get; set; }
        
        [DataMember()]
        [ViewDataChildViewCollection()]
        public ViewDataCollection<ImportDirectoryProductViewData> SubDirectoryProducts { get; set; }
    }

    /// <summary>
    /// ImportFileProductViewData holds only file metadata and a name, with no checkout, lock or
    /// working folder members.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProductComponent/ProductViewDatas")]
    public class ImportFileProductViewData : ViewData {
        
        [DataMember()]
        public DateTime FileCreationDate { get; set; }
        
        [DataMember()]
        public DateTime FileModificationDate { get; set; }
        
        [DataMember()]
        public DateTime FileAccessDate { get; set; }
        
        [DataMember()]
        public long FileSizeInBytes { get; set; }
        
        [DataMember()]
        public long FileAttributes { get; set; }
        
        [DataMember()]
        public string Checksum { get; set; }
        
        [DataMember()]
        public string Name { get; set; }
    }

    /// <summary>
    /// ProductHierarchyViewData is the root of a product tree with grid columns. DirectoryProducts
    /// holds the top-level directory rows, GridColumns the column definitions and Settings a single
    /// CustomizedViewTypeSettingsViewData child.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProductComponent/ProductViewDatas")]
    public class ProductHierarchyViewData : ViewData {

        [DataMember()]
        [ViewDataChildViewCollection()]
        public ViewDataCollection<DirectoryProductTreeViewData> DirectoryProducts { get; set; }

        /// <summary>
        /// AdditionalValues maps string keys to object values. Each value must be of a type the
        /// serializer can resolve, such as a primitive or a registered known type, or serializing
        /// the dictionary fails. Keys are case-sensitive under the default comparer, and the
        /// comparer is not serialized.
        /// </summary>
        [DataMember()]
        public Dictionary<string, object> AdditionalValues { get; set; }

        [DataMember()]
        public string Name { get; set; }

        [DataMember()]
        [ViewDataChildViewCollection()]
        public ViewDataCollection<GridColumnViewData> GridColumns { get; set; }

        [DataMember()]
        [ViewDataChildView()]
        public CustomizedViewTypeSettingsViewData Settings { get; set; }

        [DataMember()]
        public string StereoTypeHierarchy { get; set; }
    }

    /// <summary>
    /// In each directory row, FileProducts is an eager collection, while SubDirectoryProducts and
    /// AdditionalChildRows are lazy collections.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProductComponent/ProductViewDatas")]
    public class DirectoryProductTreeViewData : ViewData {
        
        [DataMember()]
        public DateTime CreationDate { get; set; }
        
        [DataMember()]
        public string Name { get; set; }
        
        [DataMember()]
        [ViewDataChildViewCollection()]
        public ViewDataCollection<FileProductTreeViewData> FileProducts { get; set; }
        
        [DataMember()]
        [LazyViewDataChildViewCollection()]
        public LazyViewDataCollection<DirectoryProductTreeViewData> SubDirectoryProducts { get; set; }
        
        /// <summary>
        /// TimeStamp is a separate DateTime beside CreationDate. Both are DateTime.MinValue when
        /// unset.
        /// </summary>
        [DataMember()]
        public DateTime TimeStamp { get; set; }
        
        [DataMember()]
        public Dictionary<string, object> AdditionalValues { get; set; }
        
        [DataMember()]
        [LazyViewDataChildViewCollection()]
        public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }
    }

    /// <summary>
    /// FileProductTreeViewData, the file row of the tree, repeats many file and checkout members of
    /// FileProductDialogViewData and adds state, stereotype and timestamp fields.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProductComponent/ProductViewDatas")]
    public class FileProductTreeViewData : ViewData {
        
        [DataMember()]
        public DateTime FileCreationDate { get; set; }
        
        [DataMember()]
        public DateTime FileModificationDate { get; set; }
        
        [DataMember()]
        public DateTime FileAccessDate { get; set; }
        
        [DataMember()]
        public long FileSizeInBytes { get; set; }
        
        [DataMember()]
        public long FileAttributes { get; set; }
        
        [DataMember()]
        public string CheckOutPath { get; set; }
        
        [DataMember()]
        public Nullable<DateTime> CheckOutDate { get; set; }
        
        [DataMember()]
        public string CheckOutComputer { get; set; }
        
        [DataMember()]
        public string Name { get; set; }
        
        /// <summary>
        /// The member here is CheckOutUserName, while the other file types use
        /// CheckOutUserFullName, so code that maps between them has to pair these members by hand.
        /// </summary>
        [DataMember()]
        public string CheckOutUserName { get; set; }
        
        [DataMember()]
        public DateTime TimeStamp { get; set; }
        
        [DataMember()]
        public DateTime CheckOutUserTimeStamp { get; set; }
        
        [DataMember()]
        public EntityId CheckOutUserId { get; set; }
        
        [DataMember()]
        public Dictionary<string, object> AdditionalValues { get; set; }
        
        [DataMember()]
        public bool CurrentUserIsAdminForFile { get; set; }
        
        [DataMember()]
        public string StereoTypeName { get; set; }
        
        [DataMember()]
        [LazyViewDataChildViewCollection()]
        public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }
        
        /// <summary>
        /// CurrentStateIcon is raw bytes, which DataContractSerializer writes as base64 text. A
        /// 3,000-byte icon becomes 4,000 characters, and null and an empty array remain distinct
        /// values.
        /// </summary>
        [DataMember()]
        public byte[] CurrentStateIcon { get; set; }
        
        [DataMember()]
        public string CurrentStateName { get; set; }
        
        [DataMember()]
        public EntityId StereoTypeId { get; set; }
        
        [DataMember()]
        public EntityId CurrentStateId { get; set; }
    }
    
    /// <summary>
    /// TreeElementStateViewData lists a state's outgoing transitions as eager child views, next to
    /// an open AdditionalValues dictionary that follows the same serialization rule as the one on
    /// ProductHierarchyViewData.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProductComponent/ProductViewDatas")]
    public class TreeElementStateViewData : ViewData {
        
        [DataMember()]
        [ViewDataChildViewCollection()]
        public ViewDataCollection<TreeElementTransitionsViewData> OutgoingTransitions { get; set; }
        
        [DataMember()]
        public Dictionary<string, object> AdditionalValues { get; set; }
    }

    /// <summary>
    /// Each transition names its event type twice, by EventTypeName and by EventTypeId, and nothing
    /// here keeps the two consistent.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProductComponent/ProductViewDatas")]
    public class TreeElementTransitionsViewData : ViewData {
        
        [DataMember()]
        public string EventTypeName { get; set; }
        
        [DataMember()]
        public EntityId EventTypeId { get; set; }
        
        [DataMember()]
        public Dictionary<string, object> AdditionalValues { get; set; }
    }

    /// <summary>
    /// FileProductHistoryDialogData holds a file name and its FileProductHistoryEntryViewData items
    /// as an eager child collection.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProductComponent/ProductViewDatas")]
    public class FileProductHistoryDialogData : ViewData {
        
        [DataMember()]
        public string Name { get; set; }
        
        [DataMember()]
        [ViewDataChildViewCollection()]
        public ViewDataCollection<FileProductHistoryEntryViewData> HistoryEntries { get; set; }
    }
}
