/*
 * Creates a TransactionScope that defaults to Serializable isolation and to Required, which joins
 * or starts the ambient transaction. Async flow is enabled so the transaction follows awaits.
 */
using System.Transactions;

namespace Brasatra.RMS.Utilities.Transactions;

public static class TransactionScopeFactory
{
    public static TransactionScope Create(IsolationLevel isolation = IsolationLevel.Serializable,
        TransactionScopeOption scopeOption = TransactionScopeOption.Required,
        TransactionScopeAsyncFlowOption scopeAsyncFlowOption = TransactionScopeAsyncFlowOption.Enabled)
    {
        var opts = new TransactionOptions() { IsolationLevel = isolation };
        return new TransactionScope(scopeOption, opts, scopeAsyncFlowOption);
    }
}
