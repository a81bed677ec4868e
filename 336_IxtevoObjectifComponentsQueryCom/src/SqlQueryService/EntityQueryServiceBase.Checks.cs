/*
 * Two checks used while building filters. AssertSqlOperator rejects a missing operator with an
 * exception. IsContextTestArtifactRelationship tells whether a row's context table is an
 * ArtifactRelationship tagged with the global "Test" stereotype, looking that stereotype up once
 * per instance and reusing it.
 */
using System;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.MetaDataInfos;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.SqlQueryService
{
    internal abstract partial class EntityQueryServiceBase : QueryServiceBase<TableInfo, QueryPropertyInfo>
    {
        private static void AssertSqlOperator(string sqlOperator)
        {
            // Null, empty and whitespace-only operators all count as not set.
            if (string.IsNullOrWhiteSpace(sqlOperator))
            {
                throw new Exception("_MESSAGE_|QueryServices_Exceptions_GeneratingFilterFailed_SqlOperatorNotSet");
            }
        }

        private bool IsContextTestArtifactRelationship(TableInfo rowContextTableInfo)
        {
            if (rowContextTableInfo.ContextEntityType == null)
            {
                return false;
            }

            // The entity type is matched by its full name string, so a subclass of
            // ArtifactRelationship does not match.
            if (rowContextTableInfo.ContextEntityType.FullName != "Ixtevo.Objectif.Components.EntityComponent.Entities.ArtifactRelationship")
            {
                return false;
            }

            if (rowContextTableInfo.ContexStereoType == null)
            {
                return false;
            }

            // The flag is set even when the lookup returns null, so a missing "Test" stereotype is
            // not looked up again on later calls.
            if (!_isTestStereoTypeInitialized)
            {
                _testStereoType = Session.GetGlobalStereoTypeByName("Test");
                _isTestStereoTypeInitialized = true;
            }

            if (_testStereoType == null)
            {
                return false;
            }

            return rowContextTableInfo.ContexStereoType == _testStereoType;
        }
    }
}
