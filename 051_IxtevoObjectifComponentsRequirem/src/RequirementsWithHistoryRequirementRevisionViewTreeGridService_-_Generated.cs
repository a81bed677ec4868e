/*
 * Builds the TreeQueryProperty objects that CreateProperty returns, with one private factory for
 * each view attribute name it accepts. Each factory makes one of three property kinds. A custom
 * property gets a table and a CLR type but no column. A domain element property is addressed by a
 * property name and a value kind. A column value property is bound to a named column. The
 * BuiltInPropertyName values set here are the keys CreateViewDatas later looks up in
 * BuiltInPropertyQueryResultAliases or passes to GetResultEntityId, so renaming a key on one side
 * breaks the lookup on the other. Some factories read from the IElement base table and others from
 * the table passed in; for the StereoType and CurrentState attributes, that table is the one
 * joined by CreateQueryJoinForViewTypePath.
 */
#pragma warning disable 1591 // disable warning CS1591 - Missing XML description for publicly visible type or member

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementQueryServices
{
	using System;
	
	public partial class RequirementsWithHistoryRequirementRevisionViewTreeGridService :
		Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeGridServiceBase
	{
		/// <summary>
		/// Date, like UserName and Description below, is a TreeQueryCustomProperty: it receives the
		/// attribute table and a CLR type but names no column, unlike the column value properties
		/// further down.
		/// </summary>
		private Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty CreateDateProperty(
							Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable attributeTable,
							Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute,
							string displayName)
		{
			var property = new Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryCustomProperty(attributeTable, typeof(System.DateTime), viewAttribute.Name, displayName);
			// The built-in name is the key under which the query result exposes this property's
			// column alias. Here it equals the attribute name, but that does not hold for every
			// factory: "StereoType Name" maps to StereoTypeName, for example.
			property.BuiltInPropertyName = "Date";
			property.IsBuiltInProperty = true;
			return property;
		}

		/// <summary>
		/// Same shape as CreateDateProperty but typed String; CreateViewDatas copies no value under
		/// the UserName key into a named view data field.
		/// </summary>
		private Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty CreateUserNameProperty(
							Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable attributeTable,
							Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute,
							string displayName)
		{
			var property = new Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryCustomProperty(attributeTable, typeof(System.String), viewAttribute.Name, displayName);
			property.BuiltInPropertyName = "UserName";
			property.IsBuiltInProperty = true;
			return property;
		}

		/// <summary>
		/// Typed String like UserName; as with Date and UserName, no assignment in CreateViewDatas
		/// reads the Description key.
		/// </summary>
		private Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty CreateDescriptionProperty(
							Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable attributeTable,
							Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute,
							string displayName)
		{
			var property = new Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryCustomProperty(attributeTable, typeof(System.String), viewAttribute.Name, displayName);
			property.BuiltInPropertyName = "Description";
			property.IsBuiltInProperty = true;
			return property;
		}

		/// <summary>
		/// Custom String property for the stereotype hierarchy, built like Description except for
		/// the selectable flag below.
		/// </summary>
		private Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty CreateStereoTypeHierarchyProperty(
							Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable attributeTable,
							Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute,
							string displayName)
		{
			var property = new Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryCustomProperty(attributeTable, typeof(System.String), viewAttribute.Name, displayName);
			property.BuiltInPropertyName = "StereoTypeHierarchy";
			property.IsBuiltInProperty = true;
			// This is the only factory here that sets IsSelectable, and it turns it off for this
			// attribute; every other property keeps whatever default TreeQueryProperty gives it.
			property.IsSelectable = false;
			return property;
		}

		/// <summary>
		/// Custom property typed Int64 rather than String, so the value carried under the
		/// EntityVersion key is a 64-bit number.
		/// </summary>
		private Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty CreateEntityVersionProperty(
							Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable attributeTable,
							Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute,
							string displayName)
		{
			var property = new Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryCustomProperty(attributeTable, typeof(System.Int64), viewAttribute.Name, displayName);
			property.BuiltInPropertyName = "EntityVersion";
			property.IsBuiltInProperty = true;
			return property;
		}

		private Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty CreateIdentifierProperty(
							Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable attributeTable,
							Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute,
							string displayName)
		{
			// A domain element property: the value is addressed by the property name Identifier
			// and the Text kind rather than by a column. CreateViewDatas reads it back through
			// BuiltInDomainElementPropertyValue<String> with that same name, not through the alias
			// table.
			var property = new Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryDomainElementProperty(attributeTable, Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants.TreeQueryDomainElementPropertyTypeKind.Text, typeof(System.String), viewAttribute.Name, displayName, "Identifier");
			property.BuiltInPropertyName = "Identifier";
			property.IsBuiltInProperty = true;
			return property;
		}

		/// <summary>
		/// Content and the six text attributes after it share one pattern: a Text domain element
		/// property typed String, marked as HTML, and not built in.
		/// </summary>
		private Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty CreateContentProperty(
							Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable attributeTable,
							Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute,
							string displayName)
		{
			var property = new Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryDomainElementProperty(attributeTable, Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants.TreeQueryDomainElementPropertyTypeKind.Text, typeof(System.String), viewAttribute.Name, displayName, "Content");
			// LargeTextFormat.Html marks the string as HTML text rather than plain text.
			property.LargeTextFormat = Ixtevo.Objectif.Components.EntityComponent.EntityEnums.LargeTextFormat.Html;
			// With IsBuiltInProperty false and no BuiltInPropertyName, CreateViewDatas fills no
			// named view data field from this property.
			property.IsBuiltInProperty = false;
			return property;
		}

		private Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty CreateSourceOtherProperty(
							Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable attributeTable,
							Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute,
							string displayName)
		{
			// The last constructor argument, SourceOther, is the domain element property name the
			// value is looked up by; it equals the attribute name CreateProperty matched.
			var property = new Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryDomainElementProperty(attributeTable, Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants.TreeQueryDomainElementPropertyTypeKind.Text, typeof(System.String), viewAttribute.Name, displayName, "SourceOther");
			property.LargeTextFormat = Ixtevo.Objectif.Components.EntityComponent.EntityEnums.LargeTextFormat.Html;
			property.IsBuiltInProperty = false;
			return property;
		}

		private Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty CreateApproachAndReasonProperty(
							Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable attributeTable,
							Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute,
							string displayName)
		{
			// Same Html text pattern as Content, keyed by the domain element property name
			// ApproachAndReason.
			var property = new Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryDomainElementProperty(attributeTable, Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants.TreeQueryDomainElementPropertyTypeKind.Text, typeof(System.String), viewAttribute.Name, displayName, "ApproachAndReason");
			property.LargeTextFormat = Ixtevo.Objectif.Components.EntityComponent.EntityEnums.LargeTextFormat.Html;
			property.IsBuiltInProperty = false;
			return property;
		}

		private Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty CreateRiskDescriptionProperty(
							Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable attributeTable,
							Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute,
							string displayName)
		{
			// Same pattern again, for RiskDescription; only the trailing property name differs
			// from the Content factory.
			var property = new Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryDomainElementProperty(attributeTable, Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants.TreeQueryDomainElementPropertyTypeKind.Text, typeof(System.String), viewAttribute.Name, displayName, "RiskDescription");
			property.LargeTextFormat = Ixtevo.Objectif.Components.EntityComponent.EntityEnums.LargeTextFormat.Html;
			property.IsBuiltInProperty = false;
			return property;
		}

		private Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty CreateRiskEstimationProperty(
							Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable attributeTable,
							Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute,
							string displayName)
		{
			// RiskEstimation is also handled as Html text typed String, not as a number, even
			// though its name suggests an estimate.
			var property = new Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryDomainElementProperty(attributeTable, Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants.TreeQueryDomainElementPropertyTypeKind.Text, typeof(System.String), viewAttribute.Name, displayName, "RiskEstimation");
			property.LargeTextFormat = Ixtevo.Objectif.Components.EntityComponent.EntityEnums.LargeTextFormat.Html;
			property.IsBuiltInProperty = false;
			return property;
		}

		private Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty CreateProceduresProperty(
							Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable attributeTable,
							Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute,
							string displayName)
		{
			// Html text domain element property keyed by Procedures, built exactly like Content.
			var property = new Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryDomainElementProperty(attributeTable, Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants.TreeQueryDomainElementPropertyTypeKind.Text, typeof(System.String), viewAttribute.Name, displayName, "Procedures");
			property.LargeTextFormat = Ixtevo.Objectif.Components.EntityComponent.EntityEnums.LargeTextFormat.Html;
			property.IsBuiltInProperty = false;
			return property;
		}

		private Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty CreateOtherAcceptanceCriteriaProperty(
							Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable attributeTable,
							Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute,
							string displayName)
		{
			// Html text domain element property keyed by OtherAcceptanceCriteria.
			var property = new Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryDomainElementProperty(attributeTable, Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants.TreeQueryDomainElementPropertyTypeKind.Text, typeof(System.String), viewAttribute.Name, displayName, "OtherAcceptanceCriteria");
			property.LargeTextFormat = Ixtevo.Objectif.Components.EntityComponent.EntityEnums.LargeTextFormat.Html;
			property.IsBuiltInProperty = false;
			return property;
		}

		private Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty CreateRemarksToAcceptanceProperty(
							Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable attributeTable,
							Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute,
							string displayName)
		{
			// Html text domain element property keyed by RemarksToAcceptance, the last of the
			// seven text attributes that share this pattern.
			var property = new Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryDomainElementProperty(attributeTable, Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants.TreeQueryDomainElementPropertyTypeKind.Text, typeof(System.String), viewAttribute.Name, displayName, "RemarksToAcceptance");
			property.LargeTextFormat = Ixtevo.Objectif.Components.EntityComponent.EntityEnums.LargeTextFormat.Html;
			property.IsBuiltInProperty = false;
			return property;
		}

		private Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty CreatePlannedWorkloadProperty(
							Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable attributeTable,
							Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute,
							string displayName)
		{
			// This factory pairs the Long kind with Int64, in the same way the text attributes
			// pair the Text kind with String.
			var property = new Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryDomainElementProperty(attributeTable, Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants.TreeQueryDomainElementPropertyTypeKind.Long, typeof(System.Int64), viewAttribute.Name, displayName, "PlannedWorkload");
			// Not built in, and unlike the text attributes it sets no LargeTextFormat, since the
			// value is numeric.
			property.IsBuiltInProperty = false;
			return property;
		}

		private Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty CreateNameProperty(
							Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable attributeTable,
							Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute,
							string displayName)
		{
			// Reads the Name column from the IElement base table, not from attributeTable itself.
			// GetQueryTable_Requirement attaches that table under the alias plus "_IElement", so
			// for alias R the column comes from R_IElement.
			var property = new Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(System.String), viewAttribute.Name, displayName, "Name");
			// CreateViewDatas casts the value under the Name alias to String and stores it in the
			// view data's Name.
			property.BuiltInPropertyName = "Name";
			property.IsBuiltInProperty = true;
			return property;
		}

		private Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty CreateStereoTypeNameProperty(
							Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable attributeTable,
							Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute,
							string displayName)
		{
			// Uses attributeTable directly, which for this attribute is the IStereoType table.
			// GetQueryTable_IStereoType gives that table no base table, so its own Name column
			// holds the stereotype name.
			var property = new Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryColumnValueProperty(attributeTable, typeof(System.String), viewAttribute.Name, displayName, "Name");
			// The key StereoTypeName, without the space in the attribute name, is the one
			// CreateViewDatas looks up to fill StereoTypeName.
			property.BuiltInPropertyName = "StereoTypeName";
			property.IsBuiltInProperty = true;
			return property;
		}

		private Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty CreateCurrentStateIconProperty(
							Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable attributeTable,
							Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute,
							string displayName)
		{
			// Reads the Icon column of the joined IState table as a byte array; CreateViewDatas
			// casts the value under this alias to Byte[].
			var property = new Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryColumnValueProperty(attributeTable, typeof(System.Byte[]), viewAttribute.Name, displayName, "Icon");
			// Marks the byte array as image data rather than an opaque blob.
			property.ByteArrayFormat = Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ByteArrayFormat.Image;
			property.BuiltInPropertyName = "CurrentStateIcon";
			property.IsBuiltInProperty = true;
			return property;
		}

		private Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty CreateCurrentStateNameProperty(
							Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable attributeTable,
							Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute,
							string displayName)
		{
			// The IState table is built by GetQueryTable_IState with an IStateElement base table,
			// which in turn has an IElement base table, and the state's Name comes from that
			// IElement table. With alias S, that is S_IStateElement_IElement.
			var property = new Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(System.String), viewAttribute.Name, displayName, "Name");
			// This key differs from the one CreateNameProperty uses, so the requirement's own Name
			// and its state's name land in separate view data fields.
			property.BuiltInPropertyName = "CurrentStateName";
			property.IsBuiltInProperty = true;
			return property;
		}

		private Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty CreateStereoTypeIdProperty(
							Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable attributeTable,
							Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute,
							string displayName)
		{
			// IStereoTypeID is the entity identifier field of the IStereoType table in both its
			// plain and revision forms, and it is also the target column of the StereoType join in
			// CreateQueryJoinForViewTypePath.
			var property = new Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryColumnValueProperty(attributeTable, typeof(System.Int64), viewAttribute.Name, displayName, "IStereoTypeID");
			// CreateViewDatas does not cast this alias directly; it passes the key StereoTypeId
			// and the entity name IStereoType to GetResultEntityId.
			property.BuiltInPropertyName = "StereoTypeId";
			property.IsBuiltInProperty = true;
			return property;
		}

		private Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty CreateCurrentStateIdProperty(
							Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable attributeTable,
							Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute,
							string displayName)
		{
			// Same pattern for the current state: IStateID is both the IState entity identifier
			// field and the CurrentState join target column.
			var property = new Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryColumnValueProperty(attributeTable, typeof(System.Int64), viewAttribute.Name, displayName, "IStateID");
			// Read back in CreateViewDatas through GetResultEntityId with the key CurrentStateId
			// and the entity name IState.
			property.BuiltInPropertyName = "CurrentStateId";
			property.IsBuiltInProperty = true;
			return property;
		}
	}
}
#pragma warning restore 1591
