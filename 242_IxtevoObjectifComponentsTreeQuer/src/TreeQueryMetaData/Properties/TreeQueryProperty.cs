/*
 * Holds what every query column shares: the owning table, name and caption, value type, the kind
 * of view attribute it stands for, and the flags and formats that govern how the value is selected
 * and shown. Table, kind and type are fixed at construction. The name read back for results
 * prefers a built-in property name when one is set.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties
{
	public abstract class TreeQueryProperty
	{
		private readonly System.Type _propertyType;
		private string _resultPropertyName;
		private readonly ViewAttributeKind _viewAttributeKind;
		private readonly TreeQueryTable _table;

		protected TreeQueryProperty(TreeQueryTable table, string name, string columnCaption, ViewAttributeKind viewAttributeKind, System.Type propertyType)
		{
			_table = table;
			_viewAttributeKind = viewAttributeKind;
			Name = name;
			_resultPropertyName = name;
			ColumnCaption = columnCaption;
			_propertyType = propertyType;
			// New properties are selectable, with undefined large text and byte array formats
			// until a caller changes them; DateTimeFormat keeps its enum default.
			IsSelectable = true;
            LargeTextFormat = LargeTextFormat.Undefined;
            ByteArrayFormat = ByteArrayFormat.Undefined;
        }

		public System.Type PropertyType
		{
			get { return _propertyType; }
		}

		public string Name { get; private set; }
		public string ColumnCaption { get; set; }

		public bool IsBuiltInProperty { get; set; }
		public string BuiltInPropertyName { get; set; }
        public bool IsHidden { get; set; }
		public bool IsSelectable { get; set; }
		public bool IsReadOnly { get; set; }
		public bool IsRevisionContext { get; set; }
		public long Position { get; set; }

		public EntityId CustomizedViewAttributeId { get; set; }

		public virtual LargeTextFormat LargeTextFormat { get; set; }
        public virtual ByteArrayFormat ByteArrayFormat { get; set; }
        public virtual DateTimeFormat DateTimeFormat { get; set; }
        public bool IsUtc { get; set; }

		public System.Guid? ViewAttributeUuId { get; set; }
		
		public string ResultPropertyName
		{
			get
			{
				// A non-blank BuiltInPropertyName wins over anything set here. With Name "Title"
				// and BuiltInPropertyName "Caption" this returns "Caption", and the stored or
				// assigned name shows again only once the built-in name is blank.
				if (!string.IsNullOrWhiteSpace(BuiltInPropertyName))
				{
					return BuiltInPropertyName;
				}

				return _resultPropertyName;
			}
			set
			{
				_resultPropertyName = value;
			}
		}

		public ViewAttributeKind ViewAttributeKind
		{
			get { return _viewAttributeKind; }
		}

		public TreeQueryTable Table
		{
			get { return _table; }
		}
	}
}
