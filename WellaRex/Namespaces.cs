/*
 * Namespaces the program's files import; the types they hold are in the files beside them.
 */
namespace WellaRex.Business.API { }
namespace WellaRex.Business.Vip { }
namespace WellaRex.Common { }
namespace WellaRex.Common.Helper { }
namespace WellaRex.Common.Resource { }
namespace WellaRex.Common.Tool { }
namespace WellaRex.Controls.WebPay { }
namespace WellaRex.Customs { }
namespace WellaRex.Extensions { }
namespace WellaRex.FileAssociation { }
namespace WellaRex.FileAssociation.Microsoft.RegHelper { }
namespace WellaRex.Model { }
namespace WellaRex.Service { }
namespace WellaRex.SubscribeService { }
namespace WellaRex.UpgradeVersion.Pay { }
namespace WellaRex.UpgradeVersion.Tips { }
namespace WellaRex.UpgradeVersion.Tool.Log { }
namespace WellaRex.View.Setting { }
namespace WellaRex.ViewModel.SettingView { }
namespace WellaRex.Views.FilePreview { }
namespace WellaRex.Visitors { }
namespace WellaRex.Visitors.Model { }
namespace WellaRex.ZipTools { }
namespace WellaRex.Help.Extension { }
namespace EasyPay.Help { }
namespace EasyPay.WebView { }
namespace EventBuiredReport.Model { }
