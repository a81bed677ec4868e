/*
 * Wraps an action in a repeatable-read transaction on a session, turning any exception into a
 * logged rollback and a false result.
 */
using System;
using System.Data;
using log4net;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.ComponentDefinitionGenerator
{
    public static class TransactionHelper
    {
        internal static bool Execute(RiaSession session, ILog logger, Action action)
        {
            try
            {
                session.BeginTransaction(IsolationLevel.RepeatableRead);
                action();
                // Flush and Commit sit inside the try, so their failures also roll back.
                session.Flush();
                session.Commit();
            }
            catch (Exception ex)
            {
                logger.Error("Transaction failed.", ex);
                session.Rollback();
                return false;
            }
            finally
            {
                // Runs on success and failure alike.
                session.CloseTransaction();
            }
            return true;
        }
    }
}
