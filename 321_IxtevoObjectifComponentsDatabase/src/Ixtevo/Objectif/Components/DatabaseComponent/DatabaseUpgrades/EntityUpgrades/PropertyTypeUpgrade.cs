/*
 * Inserts property types, their default properties and enum values directly with SQL commands, and
 * looks up existing property types by uuid or by parent, name and type. Every insert takes its new
 * id from NHibernateHiLoGenerator.Generate on the given session and runs on that session's
 * connection and transaction. An enum property type gets a second row in IEnumPropertyType that
 * shares its id, and each of its values points back to it through ParentID. A value marked as
 * default also gets an IProperty row whose ValueAsEnumValueID holds that value's id. The property
 * type must therefore be created first, since values and default properties need its returned id.
 */
namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.EntityUpgrades
{
    using System;
    using System.Data.SqlClient;

    using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

    /// <summary>
    /// Provides common for all update enumeration actions
    /// </summary>
    public static class PropertyTypeUpgrade
    {
        /// <summary>
        /// Codes written to the Type column and matched by GetPropertyTypeByName; of these three,
        /// only the enum code changes what CreatePropertyType writes.
        /// </summary>
        public const int PropertyTypeType_Bool = 4;

        public const int PropertyTypeType_String = 0;

        public const int PropertyTypeType_Enum = 6;

        /// <summary>
        /// Creates a built-in, non-hidden enum property type, which writes both the IPropertyType
        /// row and the IEnumPropertyType row; pass the returned id to CreateEnumPropertyTypeValue
        /// when adding its values.
        /// </summary>
        internal static long CreateEnumPropertyType(SqlSession session, string name, string uuid, long parentId)
        {
            return PropertyTypeUpgrade.CreatePropertyType(session, name, uuid, PropertyTypeUpgrade.PropertyTypeType_Enum, parentId);
        }

        /// <summary>
        /// Create a property type, and a ref.
        /// 
        /// The property type will be buildin, and not hidden.
        /// </summary>
        internal static long CreatePropertyType(SqlSession session, string name, string uuid, int type, long parentId)
        {
            return PropertyTypeUpgrade.CreatePropertyType(session, name, uuid, type, parentId, true, false);
        }

        /// <summary>
        /// Create a property type, and a ref.
        /// </summary>
        internal static long CreatePropertyType(
            SqlSession session,
            string name,
            string uuid,
            int type,
            long parentId,
            bool isBuildIn,
            bool isHidden)
        {
            // Runs before an id is generated, as CreateEnumPropertyTypeValue also does;
            // CreateDefaultProperty skips this call and generates its id directly.
            NHibernateHiLoGenerator.Initialize();

            string insertIfModelPropertyTypeSQLString =
                @"INSERT INTO [IPropertyType] 
                    ([IPropertyTypeID], 
                    [Version], 
                    [SemanticVersion], 
                    [Ouid], 
                    [EntityTypeName], 
                    [Name], 
                    [Type], 
                    [IsHidden], 
                    [IsBuildIn], 
                    [Cardinality], 
                    [Uuid], 
                    [Stub], 
                    [ByteArrayFormat], 
                    [LargeTextFormat], 
                    [ParentID])
                VALUES
                    (@IPropertyTypeID, 
                    @Version, 
                    @SemanticVersion, 
                    @Ouid, 
                    @EntityTypeName, 
                    @Name, 
                    @Type, 
                    @IsHidden, 
                    @IsBuildIn, 
                    @Cardinality, 
                    @Uuid, 
                    @Stub, 
                    @ByteArrayFormat, 
                    @LargeTextFormat, 
                    @ParentID)";

            // One generated id serves as the key of the IPropertyType row and, for enums, of the
            // IEnumPropertyType row, and it is what callers receive back.
            long propertyTypeId = NHibernateHiLoGenerator.Generate(session);

            // The only place the type code affects the write: it selects the EntityTypeName value
            // and whether the extra enum table row is inserted.
            bool isEnumPropertyType = type == PropertyTypeUpgrade.PropertyTypeType_Enum;

            using (SqlCommand insertIfModelPropertyTypeSQL = new SqlCommand(insertIfModelPropertyTypeSQLString, session.SqlConnection, session.SqlTransaction))
            {
                insertIfModelPropertyTypeSQL.Parameters.Add(new SqlParameter("@IPropertyTypeID", propertyTypeId));
                insertIfModelPropertyTypeSQL.Parameters.Add(new SqlParameter("@Version", 1));
                // Convert.ToInt32 is needed because a literal 0 converts implicitly to SqlDbType
                // and would select the SqlParameter(string, SqlDbType) constructor, leaving the
                // parameter without a value; the literal 1 above has no such conversion.
                insertIfModelPropertyTypeSQL.Parameters.Add(new SqlParameter("@SemanticVersion", Convert.ToInt32(0)));
                insertIfModelPropertyTypeSQL.Parameters.Add(new SqlParameter("@Ouid", Guid.Empty));
                // Discriminator stored with the row: an enum code 6 gives "IEnumPropertyType",
                // while any other code, such as 0 or 4, gives "IPropertyType".
                insertIfModelPropertyTypeSQL.Parameters.Add(new SqlParameter("@EntityTypeName", isEnumPropertyType ? "IEnumPropertyType" : "IPropertyType"));
                insertIfModelPropertyTypeSQL.Parameters.Add(new SqlParameter("@Name", name));
                insertIfModelPropertyTypeSQL.Parameters.Add(new SqlParameter("@Type", type));
                insertIfModelPropertyTypeSQL.Parameters.Add(new SqlParameter("@IsHidden", isHidden));
                insertIfModelPropertyTypeSQL.Parameters.Add(new SqlParameter("@IsBuildIn", isBuildIn));
                insertIfModelPropertyTypeSQL.Parameters.Add(new SqlParameter("@Cardinality", Convert.ToInt32(0)));
                insertIfModelPropertyTypeSQL.Parameters.Add(new SqlParameter("@Uuid", uuid));
                insertIfModelPropertyTypeSQL.Parameters.Add(new SqlParameter("@Stub", false));
                insertIfModelPropertyTypeSQL.Parameters.Add(new SqlParameter("@ByteArrayFormat", Convert.ToInt32(0)));
                insertIfModelPropertyTypeSQL.Parameters.Add(new SqlParameter("@LargeTextFormat", Convert.ToInt32(0)));
                insertIfModelPropertyTypeSQL.Parameters.Add(new SqlParameter("@ParentID", parentId));

                insertIfModelPropertyTypeSQL.ExecuteNonQuery();
            }

            // The enum row holds only the shared key, so it must be inserted after the
            // IPropertyType row that carries the same id.
            if (isEnumPropertyType)
            {
                string insertEnumPropertyTypeSQLString =
                    @"INSERT INTO [IEnumPropertyType] 
                        ([IEnumPropertyTypeID])
                    VALUES
                        (@IEnumPropertyTypeID)";

                using (SqlCommand insertIfModelEnumPropertyTypeSQL = new SqlCommand(insertEnumPropertyTypeSQLString, session.SqlConnection, session.SqlTransaction))
                {
                    insertIfModelEnumPropertyTypeSQL.Parameters.Add(new SqlParameter("@IEnumPropertyTypeID", propertyTypeId));

                    insertIfModelEnumPropertyTypeSQL.ExecuteNonQuery();
                }
            }

            return propertyTypeId;
        }
        
        /// <summary>
        /// Inserts one IProperty row as the default of the given property type. The value column is
        /// chosen by the runtime type of value: a string fills ValueAsString, a bool fills
        /// ValueAsBool, and a boxed long fills ValueAsLong. Any other type, including an int such
        /// as 5 rather than 5L, or null, leaves all three of these columns null.
        /// </summary>
        internal static void CreateDefaultProperty(SqlSession session, long propertyTypeId, string uuid, Object value, Object enumValueId = null)
        {
            string insertPropertiesSQLString =
                @"INSERT INTO [IProperty]
                            ([IPropertyID],  
                            [Version], 
                            [SemanticVersion], 
                            [Ouid], 
                            [ValueAsString], 
                            [ValueAsBool], 
                            [ValueAsLong], 
                            [ValueAsEnumValueID], 
                            [Uuid], 
                            [Stub], 
                            [PropertyTypeID], 
                            [PropertyTypeWhereIAmDefaultID])
                    VALUES     
                            (@IPropertyID, 
                            @Version, 
                            @SemanticVersion, 
                            @Ouid, 
                            @ValueAsString, 
                            @ValueAsBool, 
                            @ValueAsLong, 
                            @ValueAsEnumValueID, 
                            @Uuid, 
                            @Stub, 
                            @PropertyTypeID, 
                            @PropertyTypeWhereIAmDefaultID)";

            // Unlike the other insert methods, this method does not call Initialize before
            // generating its id.
            long propertyId = NHibernateHiLoGenerator.Generate(session);

            using (SqlCommand insertProperties = new SqlCommand(insertPropertiesSQLString, session.SqlConnection, session.SqlTransaction))
            {
                insertProperties.Parameters.Add(new SqlParameter("@IPropertyID", propertyId));
                insertProperties.Parameters.Add(new SqlParameter("@Version", 1));
                insertProperties.Parameters.Add(new SqlParameter("@SemanticVersion", Convert.ToInt32(0)));
                insertProperties.Parameters.Add(new SqlParameter("@Ouid", Guid.Empty));
                insertProperties.Parameters.Add(new SqlParameter("@Uuid", uuid));
                insertProperties.Parameters.Add(new SqlParameter("@Stub", false));
                insertProperties.Parameters.Add(new SqlParameter("@PropertyTypeID", propertyTypeId));
                // Both columns get the same id, so the new property is attached to the property
                // type and also marked as that type's default.
                insertProperties.Parameters.Add(new SqlParameter("@PropertyTypeWhereIAmDefaultID", propertyTypeId));
                insertProperties.Parameters.Add(new SqlParameter("@ValueAsString", value is string ? value : DBNull.Value));
                insertProperties.Parameters.Add(new SqlParameter("@ValueAsBool", value is bool ? value : DBNull.Value));
                insertProperties.Parameters.Add(new SqlParameter("@ValueAsLong", value is long ? value : DBNull.Value));
                // Set only when enumValueId is a boxed long, such as the id returned by
                // CreateEnumPropertyTypeValue; otherwise, including the default null, the column
                // is null.
                insertProperties.Parameters.Add(new SqlParameter("@ValueAsEnumValueID", enumValueId is long ? enumValueId : DBNull.Value));
                insertProperties.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Adds a value to an enum property type without making it the default, so no IProperty row
        /// is written.
        /// </summary>
        internal static long CreateEnumPropertyTypeValue(SqlSession session, string name, string uuid, long enumPropertyTypeId)
        {
            return PropertyTypeUpgrade.CreateEnumPropertyTypeValue(session, name, uuid, enumPropertyTypeId, false);
        }

        /// <summary>
        /// Inserts one IEnumPropertyTypeValue row under enumPropertyTypeId and returns its new id;
        /// with isDefaultValue set, it also records that value as the enum type's default property.
        /// </summary>
        internal static long CreateEnumPropertyTypeValue(SqlSession session, string name, string uuid, long enumPropertyTypeId, bool isDefaultValue)
        {
            NHibernateHiLoGenerator.Initialize();
            string insertIfModelEnumPropertyTypeValueSQLString =
                @"INSERT INTO [IEnumPropertyTypeValue] 
                        ([IEnumPropertyTypeValueID], 
                        [Version], 
                        [SemanticVersion], 
                        [Ouid], 
                        [Name], 
                        [Uuid], 
                        [Stub], 
                        [ParentID])
                    VALUES
                        (@IEnumPropertyTypeValueID, 
                        @Version, 
                        @SemanticVersion, 
                        @Ouid, 
                        @Name, 
                        @Uuid, 
                        @Stub, 
                        @ParentID)";

            long enumPropertyTypeValueId = NHibernateHiLoGenerator.Generate(session);

            using (SqlCommand insertCommand = new SqlCommand(insertIfModelEnumPropertyTypeValueSQLString, session.SqlConnection, session.SqlTransaction))
            {
                insertCommand.Parameters.Add(new SqlParameter("@IEnumPropertyTypeValueID", enumPropertyTypeValueId));
                insertCommand.Parameters.Add(new SqlParameter("@Version", 1));
                insertCommand.Parameters.Add(new SqlParameter("@SemanticVersion", Convert.ToInt32(0)));
                insertCommand.Parameters.Add(new SqlParameter("@Ouid", Guid.Empty));
                insertCommand.Parameters.Add(new SqlParameter("@Name", name));
                insertCommand.Parameters.Add(new SqlParameter("@Uuid", uuid));
                insertCommand.Parameters.Add(new SqlParameter("@Stub", false));
                // ParentID ties the value to its enum property type, so enumPropertyTypeId should
                // be an id returned by CreateEnumPropertyType.
                insertCommand.Parameters.Add(new SqlParameter("@ParentID", enumPropertyTypeId));

                insertCommand.ExecuteNonQuery();
            }

            if (isDefaultValue == true)
            {
                // The default property gets its own freshly generated uuid, separate from the uuid
                // given for the value.
                string newUUID = Guid.NewGuid().ToString();

                // Passing null as value leaves the string, bool and long columns null, so only
                // ValueAsEnumValueID identifies the default, set to the value row just inserted.
                CreateDefaultProperty(session, enumPropertyTypeId, newUUID, null, enumPropertyTypeValueId);
            }

            return enumPropertyTypeValueId;
        }

        /// <summary>
        /// Returns the id of the property type with the given uuid, or null when no row matches. A
        /// null uuid is sent as an empty string, and if several rows match, ExecuteScalar returns
        /// the first column of the first row.
        /// </summary>
        internal static long? GetPropertyType(SqlSession sqlSession, string propertyTypeUuid)
        {
            using (SqlCommand sqlCommand = new SqlCommand("select IPropertyTypeID from IPropertyType where Uuid = @Uuid", sqlSession.SqlConnection, sqlSession.SqlTransaction))
            {
                sqlCommand.Parameters.Add(new SqlParameter("@Uuid", propertyTypeUuid ?? string.Empty));

                object result = sqlCommand.ExecuteScalar();

                if (result == null || result == DBNull.Value)
                    return null;

                // The unboxing cast succeeds only when the column comes back as a 64-bit integer;
                // any other numeric type throws InvalidCastException.
                return (long)result;
            }
        }

        /// <summary>
        /// Finds a property type by parent, name and type code. The argument named propertyTypeId
        /// is compared with the Type column, so it takes a code such as PropertyTypeType_Bool
        /// rather than a row id. A null name is sent as an empty string, and null is returned when
        /// nothing matches.
        /// </summary>
        internal static long? GetPropertyTypeByName(SqlSession sqlSession, long parentStereoTypeId, string propertyTypeName, long propertyTypeId)
        {
            using (SqlCommand sqlCommand = new SqlCommand("SELECT IPropertyTypeID FROM IPropertyType WHERE ParentID = @ParentID AND Name = @Name AND Type = @Type", sqlSession.SqlConnection, sqlSession.SqlTransaction))
            {
                sqlCommand.Parameters.Add(new SqlParameter("@ParentID", parentStereoTypeId));
                sqlCommand.Parameters.Add(new SqlParameter("@Name", propertyTypeName ?? string.Empty));
                sqlCommand.Parameters.Add(new SqlParameter("@Type", propertyTypeId));

                object result = sqlCommand.ExecuteScalar();

                if (result == null || result == DBNull.Value)
                    return null;

                return (long)result;
            }
        }
    }
}
