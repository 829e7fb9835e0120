/*
 * Implements IPsdkAppsFlyer with no behavior: purchase reports and the started event are ignored,
 * and GetImplementation returns this same instance.
 */
using TabTale.Plugins.PSDK;

namespace TabTale.Plugins.PSDK
{
    public class AppsFlyerStub: IPsdkAppsFlyer
    {
        public void ReportPurchase(string price, string currency)
        {

        }

        public IPsdkAppsFlyer GetImplementation()
        {
            return this;
        }

        public void psdkStartedEvent()
        {
        }
    }
}
