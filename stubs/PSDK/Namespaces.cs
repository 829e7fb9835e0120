// Stand-in for the publisher SDK's other namespaces (PSDK): a plain stand-in; the game imports them without using anything from them, so each holds one empty class.
namespace TabTale.Plugins.Ads { internal class AdsNamespace { } }
namespace TabTale.Plugins.Billing { internal class BillingNamespace { } }
namespace TabTale.Plugins.Billing.Abstract { internal class BillingAbstractNamespace { } }
namespace Com.Tabtale.PublishingTools { internal class PublishingToolsNamespace { } }
