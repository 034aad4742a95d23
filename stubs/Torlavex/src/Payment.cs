/*
 * Stand-in for the maker's shared base library (Torlavex), outside code that is not served here.
 * Payment, product and order managers. Products and order status come from the maker's billing
 * server, which is not here: the stand-in's product list is empty and a queried order stays
 * unpaid. Only a pay implementation itself (such as the store purchase) can report an order paid.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Torlavex.Models.App;

namespace Torlavex.AppBase.Payment
{
    public interface IPay
    {
        string PayIcon { get; }
        string PayName { get; }
        Color? BrandColor { get; }
        Task ExecutePaymentAsync(OrderInfo orderInfo, Window parentWindow = null);
    }

    public abstract class PayBase : IPay
    {
        protected readonly IOrderManager _orderManager;

        protected PayBase(IOrderManager orderManager)
        {
            _orderManager = orderManager;
        }

        public abstract string PayIcon { get; }
        public abstract string PayName { get; }
        public abstract Color? BrandColor { get; }
        public abstract Task ExecutePaymentAsync(OrderInfo orderInfo, Window parentWindow = null);
    }

    public interface IOrderManager
    {
        event EventHandler<OrderStatusArgs> OrderStatusChangedEvent;
        void OnOrderStatusChanged(OrderStatusArgs args);
        Task AddOrderToQueryOrderStatusStack(OrderInfo orderInfo);
    }


    public interface IPaymentManager
    {
        event EventHandler<GoodsWindowClosedEventArgs> GoodsWindowClosed;
        Task LaunchPaymentAsync(OrderInfo orderInfo, Window parentWindow = null);
        void RegisterGoodsWindow<TWindow, TViewModel>() where TWindow : Window;
        void OpenGoodsWindow(Window owner = null);
        void OpenCustomGoodsWindow<TWindow, TViewModel>(Window owner = null) where TWindow : Window;
    }


    public interface IProductRepository
    {
        Task<ProductInfo[]> GetProductsAsync(string groupId = "default");
    }

    public interface IProductManager
    {
        Task<ProductInfo[]> GetProductsAsync(string groupId = "default");
    }

}

namespace Torlavex.AppBase
{
    using Torlavex.AppBase.Payment;

    public class OrderStatusArgs : EventArgs
    {
        public PayState State { get; set; }
        public OrderInfo OrderInfo { get; set; }
    }

    /// <summary>View model of a goods window: the payment manager hands it the window, loads it when
    /// the window opens and unloads it when the window closes.</summary>
    public interface IGoodsWindowVm
    {
        Window Window { get; set; }
        bool CanOpen { get; }
        Task LoadedAsync();
        void Unloaded();
        void OnPaySuccess();
        bool CloseWindowWhenPaySuccess { get; set; }
    }

    public class GoodsWindowClosedEventArgs : EventArgs
    {
        public Window Window { get; set; }
        public bool PaySuccess { get; set; }
    }

    public class ProductManager : IProductManager
    {
        public Task<ProductInfo[]> GetProductsAsync(string groupId = "default")
            => AppManager.Current.Ioc.Resolve<IProductRepository>().GetProductsAsync(groupId);
    }

    public class PaymentManager : IPaymentManager
    {
        private readonly IOrderManager _orderManager;
        private Type _goodsWindowType;
        private Type _goodsVmType;

        public PaymentManager(IOrderManager orderManager)
        {
            _orderManager = orderManager;
        }

        public event EventHandler<GoodsWindowClosedEventArgs> GoodsWindowClosed;

        public async Task LaunchPaymentAsync(OrderInfo orderInfo, Window parentWindow = null)
        {
            if (string.IsNullOrEmpty(orderInfo.OutTradeNo))
            {
                orderInfo.OutTradeNo = Guid.NewGuid().ToString("N");
            }
            var pay = AppManager.Current.Ioc.Resolve<IPay>();
            await pay.ExecutePaymentAsync(orderInfo, parentWindow);
        }

        public void RegisterGoodsWindow<TWindow, TViewModel>() where TWindow : Window
        {
            _goodsWindowType = typeof(TWindow);
            _goodsVmType = typeof(TViewModel);
        }

        public void OpenGoodsWindow(Window owner = null) => Open(_goodsWindowType, _goodsVmType, owner);

        public void OpenCustomGoodsWindow<TWindow, TViewModel>(Window owner = null) where TWindow : Window
            => Open(typeof(TWindow), typeof(TViewModel), owner);

        private void Open(Type windowType, Type vmType, Window owner)
        {
            var vm = AppManager.Current.Ioc.Resolve(vmType);
            var goods = vm as IGoodsWindowVm;
            if (goods != null && !goods.CanOpen)
            {
                return;
            }
            var window = (Window)Activator.CreateInstance(windowType);
            window.DataContext = vm;
            window.Owner = owner;
            if (goods != null)
            {
                goods.Window = window;
                window.Loaded += async (s, e) => await goods.LoadedAsync();
                window.Closed += (s, e) => goods.Unloaded();
            }
            var paid = false;
            EventHandler<OrderStatusArgs> onStatus = (s, e) =>
            {
                if (e.State != PayState.Paid) return;
                paid = true;
                goods?.OnPaySuccess();
                if (goods?.CloseWindowWhenPaySuccess == true) window.Close();
            };
            _orderManager.OrderStatusChangedEvent += onStatus;
            window.ShowDialog();
            _orderManager.OrderStatusChangedEvent -= onStatus;
            GoodsWindowClosed?.Invoke(this, new GoodsWindowClosedEventArgs { Window = window, PaySuccess = paid });
        }
    }

    public class OrderManager : IOrderManager
    {
        public event EventHandler<OrderStatusArgs> OrderStatusChangedEvent;

        public void OnOrderStatusChanged(OrderStatusArgs args) => OrderStatusChangedEvent?.Invoke(this, args);

        /// <summary>The billing server is not here, so the order is reported unpaid; like a
        /// server's answer, the status arrives after this call has returned.</summary>
        public async Task AddOrderToQueryOrderStatusStack(OrderInfo orderInfo)
        {
            await Task.Yield();
            OnOrderStatusChanged(new OrderStatusArgs { State = PayState.Unpaid, OrderInfo = orderInfo });
        }
    }

    /// <summary>The product records come from the billing server, which is not here.</summary>
    public abstract class ProductRepositoryBase : IProductRepository
    {
        public virtual Task<ProductInfo[]> GetProductsAsync(string groupId = "default")
            => Task.FromResult(Array.Empty<ProductInfo>());
    }

    public class DefaultProductRepository : ProductRepositoryBase
    {
    }
}

namespace Torlavex.AppBase.Data
{
    public interface IDataManager
    {
    }

    public class DataManager : IDataManager
    {
    }
}

