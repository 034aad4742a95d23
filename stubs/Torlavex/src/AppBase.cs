/*
 * Stand-in for the maker's shared base library (Torlavex), outside code that is not served here.
 * The app manager holds a small type container and the account, payment, product and order
 * managers the app registers in it. Sign-in and payment go through the maker's services, which
 * are not here: the stand-in's server answers refuse, so no user becomes VIP through it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Torlavex.Analysis;
using Torlavex.AppBase.Account;
using Torlavex.AppBase.Data;
using Torlavex.AppBase.Payment;
using Torlavex.Common;
using Torlavex.Models.App;
using Torlavex.Server.Models;

namespace Torlavex.AppBase
{
    public class AppConfig
    {
        public AppInfo AppInfo { get; set; }
        public string SemInstallerNameFile { get; set; }
    }

}

namespace Torlavex.AppBase.Shared
{
    /// <summary>Type container: singletons are created once, other bindings on each Resolve.</summary>
    public class AppIoc
    {
        private readonly Dictionary<Type, Type> _types = new Dictionary<Type, Type>();
        private readonly Dictionary<Type, object> _singles = new Dictionary<Type, object>();
        private readonly HashSet<Type> _singleTypes = new HashSet<Type>();

        public AppIoc Register<TService, TImpl>() where TImpl : TService
        {
            _types[typeof(TService)] = typeof(TImpl);
            _singleTypes.Remove(typeof(TService));
            _singles.Remove(typeof(TService));
            return this;
        }

        public AppIoc RegisterSingle<TService, TImpl>() where TImpl : TService
        {
            _types[typeof(TService)] = typeof(TImpl);
            _singleTypes.Add(typeof(TService));
            _singles.Remove(typeof(TService));
            return this;
        }

        public T Resolve<T>() => (T)Resolve(typeof(T));

        public object Resolve(Type type)
        {
            if (_singles.TryGetValue(type, out var single)) return single;
            var impl = _types.TryGetValue(type, out var bound) ? bound : type;
            if (impl.IsAbstract || impl.IsInterface) return null;
            var ctor = impl.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
            var instance = ctor.Invoke(ctor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray());
            if (_singleTypes.Contains(type)) _singles[type] = instance;
            return instance;
        }
    }

}

namespace Torlavex.AppBase
{
    using Torlavex.AppBase.Shared;

    public static class AppIocEx
    {
        public static AppIoc RegisterAccountManager<T>(AppIoc ioc) where T : IAccountManager => ioc.RegisterSingle<IAccountManager, T>();
        public static AppIoc RegisterDataManager<T>(AppIoc ioc) where T : IDataManager => ioc.RegisterSingle<IDataManager, T>();
        public static AppIoc RegisterPaymentManager<T>(AppIoc ioc) where T : IPaymentManager => ioc.RegisterSingle<IPaymentManager, T>();
        public static AppIoc RegisterProductManager<T>(AppIoc ioc) where T : IProductManager => ioc.RegisterSingle<IProductManager, T>();
        public static AppIoc RegisterOrderManager<T>(AppIoc ioc) where T : IOrderManager => ioc.RegisterSingle<IOrderManager, T>();
    }

    public class AppManager
    {
        public static AppManager Current { get; } = new AppManager();

        public AppIoc Ioc { get; } = new AppIoc();
        public AppInfo AppInfo { get; private set; } = new AppInfo();
        public string AppName => AppInfo?.AppName;
        public ServerAppConfig ServerAppConfig { get; private set; } = new ServerAppConfig();
        public IAnalysis Analysis { get; } = new AnalysisService();

        public IAccountManager Account => Ioc.Resolve<IAccountManager>();
        public IPaymentManager Payment => Ioc.Resolve<IPaymentManager>();
        public IProductManager ProductManager => Ioc.Resolve<IProductManager>();
        public IOrderManager OrderManager => Ioc.Resolve<IOrderManager>();

        public event EventHandler AnalysisAndABTestInitComplated;

        public void EnabledDevLogs(bool enabled = true) => TorlavexDev.Logger.Enabled = enabled;

        public void SetAppConfig(AppConfig config)
        {
            AppInfo = config.AppInfo ?? new AppInfo();
            ServerAppConfig = new ServerAppConfig { Package = AppInfo.Package, ApiKey = AppInfo.TorlavexApiKey };
        }

        public Task InitAnalysisAsync(object options)
        {
            AnalysisAndABTestInitComplated?.Invoke(this, EventArgs.Empty);
            return Task.CompletedTask;
        }
    }
}
