/*
 * Callback contract for purchase calls: success with or without a result dictionary, or an error.
 */
using System.Collections.Generic;

namespace com.amazon.device.iap.cpt
{
    public interface IDelegator {
        void ExecuteSuccess();
        void ExecuteSuccess(Dictionary<string, object> objDict);
        void ExecuteError(AmazonException e);
    }
}
