/*
 * A selectable plan tile whose shown state lives in nine dependency properties, so a parent view
 * can bind to them. They cover the title, both prices, the description, the tag text, and the
 * checked, coupon, tag and IsActive_618 flags. Each CLR property is a bare wrapper over GetValue
 * and SetValue. Bindings and styles reach the registered properties directly, so logic placed in a
 * wrapper would be skipped by them. The empty PropertyMetadata adds no change callbacks, and
 * defaults come from the property types: false for flags and null for strings.
 */
using System.Windows;
using System.Windows.Controls;

namespace WellaRex.View.WebPay
{
    /// <summary>
    /// WebPayVipItemControl.xaml 的交互逻辑
    /// </summary>
    public partial class WebPayVipItemControl : UserControl
    {
        public WebPayVipItemControl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Marks this tile as the chosen plan. This class does not uncheck sibling tiles, so
        /// one-of-many selection has to come from the parent.
        /// </summary>
        public bool IsChecked
        {
            // The cast is safe even before any set, because an unset bool property reads back as
            // false.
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
        /// Null until a value is set or bound, since no string default is registered.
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
        /// Prices are kept as ready-made strings, and this control does no arithmetic or currency
        /// formatting on them.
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
        /// Static initialisers run before the first instance is built, so the wrappers above can
        /// use these fields. Each registered name must match its wrapper's name for XAML to resolve
        /// the binding.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty =
    DependencyProperty.Register("IsChecked", typeof(bool), typeof(WebPayVipItemControl), new PropertyMetadata());
        public static readonly DependencyProperty IsUseCouponProperty =
    DependencyProperty.Register("IsUseCoupon", typeof(bool), typeof(WebPayVipItemControl), new PropertyMetadata());
        public static readonly DependencyProperty IsActive_618Property =
    DependencyProperty.Register("IsActive_618", typeof(bool), typeof(WebPayVipItemControl), new PropertyMetadata());
        public static readonly DependencyProperty IsShowTagProperty =
    DependencyProperty.Register("IsShowTag", typeof(bool), typeof(WebPayVipItemControl), new PropertyMetadata());
        public static readonly DependencyProperty TagTextProperty =
    DependencyProperty.Register("TagText", typeof(string), typeof(WebPayVipItemControl), new PropertyMetadata());
        public static readonly DependencyProperty ItemTitleProperty =
    DependencyProperty.Register("ItemTitle", typeof(string), typeof(WebPayVipItemControl), new PropertyMetadata());
        public static readonly DependencyProperty DiscountPriceProperty =
    DependencyProperty.Register("DiscountPrice", typeof(string), typeof(WebPayVipItemControl), new PropertyMetadata());
        public static readonly DependencyProperty OriginalPriceProperty =
    DependencyProperty.Register("OriginalPrice", typeof(string), typeof(WebPayVipItemControl), new PropertyMetadata());
        public static readonly DependencyProperty ItemDescribeProperty =
    DependencyProperty.Register("ItemDescribe", typeof(string), typeof(WebPayVipItemControl), new PropertyMetadata());
    }
}
