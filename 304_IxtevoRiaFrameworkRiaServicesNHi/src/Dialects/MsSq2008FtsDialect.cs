/*
 * Extends the SQL Server 2008 dialect so queries can call the full-text predicates FREETEXT and
 * CONTAINS.
 */
using NHibernate.Dialect;
using NHibernate.Dialect.Function;

namespace Ixtevo.RiaFramework.RiaServicesNHibernate.Dialects
{
    public class MsSq2008FtsDialect : MsSql2008Dialect
    {
        public MsSq2008FtsDialect()
        {
            RegisterFunction("FREETEXT", new StandardSQLFunction("FREETEXT"));
            RegisterFunction("CONTAINS", new StandardSQLFunction("CONTAINS"));
        }
    }
}
