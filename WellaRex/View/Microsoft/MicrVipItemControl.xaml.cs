/*
 * A selectable plan tile with nine dependency properties, so a parent view can bind its title,
 * prices, description and tag text. It also carries the checked, coupon, tag and IsActive_618
 * flags. Each CLR property simply forwards to GetValue and SetValue. WPF bindings and styles
 * bypass these wrappers, so any logic added to them would be skipped. The empty PropertyMetadata
 * registers no callbacks, so flags default to false, strings default to null, and value changes
 * trigger nothing in this class.
 */
using System.Windows;
using System.Windows.Controls;

namespace WellaRex.View.Microsoft
{
    /// <summary>
    /// MicrVipItemControl.xaml 的交互逻辑
    /// </summary>
    public partial class MicrVipItemControl : UserControl
    {
        public MicrVipItemControl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Selects this tile for display. Exclusive selection among tiles is not enforced here and
        /// must come from the parent view.
        /// </summary>
        public bool IsChecked
        {
            // Reading before any set is safe, because an unset bool property yields false.
            get { return (bool)this.GetValue(IsCheckedProperty); }
            set { this.SetValue(IsCheckedProperty, value); }
        }
        public bool IsUseCoupon
        {
            get { return (bool)this.GetValue(IsUseCouponProperty); }
            set { this.SetValue(IsUseCouponProperty, value); }
        }
        public bool IsActive_618
        {
            get { return (bool)this.GetValue(IsActive_618Property); }
            set { this.SetValue(IsActive_618Property, value); }
        }
        public bool IsShowTag
        {
            get { return (bool)this.GetValue(IsShowTagProperty); }
            set { this.SetValue(IsShowTagProperty, value); }
        }
        /// <summary>
        /// Null until something is set or bound, since no string default is registered.
        /// </summary>
        public string TagText
        {
            get { return (string)this.GetValue(TagTextProperty); }
            set { this.SetValue(TagTextProperty, value); }
        }
        public string ItemTitle
        {
            get { return (string)this.GetValue(ItemTitleProperty); }
            set { this.SetValue(ItemTitleProperty, value); }
        }
        /// <summary>
        /// Prices arrive as finished text, and this control neither computes nor formats them.
        /// </summary>
        public string DiscountPrice
        {
            get { return (string)this.GetValue(DiscountPriceProperty); }
            set { this.SetValue(DiscountPriceProperty, value); }
        }
        public string OriginalPrice
        {
            get { return (string)this.GetValue(OriginalPriceProperty); }
            set { this.SetValue(OriginalPriceProperty, value); }
        }
        public string ItemDescribe
        {
            get { return (string)this.GetValue(ItemDescribeProperty); }
            set { this.SetValue(ItemDescribeProperty, value); }
        }
        /// <summary>
        /// Registered with MicrVipItemControl as owner. The name string must match the wrapper
        /// property so XAML can resolve bindings against it.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty =
    DependencyProperty.Register("IsChecked", typeof(bool), typeof(MicrVipItemControl), new PropertyMetadata());
        public static readonly DependencyProperty IsUseCouponProperty =
    DependencyProperty.Register("IsUseCoupon", typeof(bool), typeof(MicrVipItemControl), new PropertyMetadata());
        public static readonly DependencyProperty IsActive_618Property =
    DependencyProperty.Register("IsActive_618", typeof(bool), typeof(MicrVipItemControl), new PropertyMetadata());
        public static readonly DependencyProperty IsShowTagProperty =
    DependencyProperty.Register("IsShowTag", typeof(bool), typeof(MicrVipItemControl), new PropertyMetadata());
        public static readonly DependencyProperty TagTextProperty =
    DependencyProperty.Register("TagText", typeof(string), typeof(MicrVipItemControl), new PropertyMetadata());
        public static readonly DependencyProperty ItemTitleProperty =
    DependencyProperty.Register("ItemTitle", typeof(string), typeof(MicrVipItemControl), new PropertyMetadata());
        public static readonly DependencyProperty DiscountPriceProperty =
    DependencyProperty.Register("DiscountPrice", typeof(string), typeof(MicrVipItemControl), new PropertyMetadata());
        public static readonly DependencyProperty OriginalPriceProperty =
    DependencyProperty.Register("OriginalPrice", typeof(string), typeof(MicrVipItemControl), new PropertyMetadata());
        public static readonly DependencyProperty ItemDescribeProperty =
    DependencyProperty.Register("ItemDescribe", typeof(string), typeof(MicrVipItemControl), new PropertyMetadata());
    }
}
