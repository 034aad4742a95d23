/*
 * A selectable plan tile backed by nine dependency properties, letting a parent view bind the
 * title, prices, description and tag text. It also exposes the checked, coupon, tag and
 * IsActive_618 flags. The CLR properties only forward to GetValue and SetValue. Since bindings and
 * styles use the registered properties directly, extra code in a wrapper would not run for them.
 * No default values or change callbacks are registered, so flags start false, strings start null,
 * and nothing reacts to a change inside this class.
 */
using System.Windows;
using System.Windows.Controls;

namespace WellaRex.View.PayPalVIP
{
    /// <summary>
    /// PayPalVipItemControl.xaml 的交互逻辑
    /// </summary>
    public partial class PayPalVipItemControl : UserControl
    {
        public PayPalVipItemControl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Shows this tile as selected. Nothing here clears other tiles, so making the choice
        /// exclusive is left to the parent view.
        /// </summary>
        public bool IsChecked
        {
            // An unset bool property reads back as false, so this cast does not fail on a fresh
            // control.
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
        /// Stays null until set or bound, because the string properties have no registered default.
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
        /// Both prices are plain display strings, and no calculation or formatting happens in this
        /// control.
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
        /// Every registration uses PayPalVipItemControl as owner. The name passed in must equal the
        /// wrapper's name, or XAML bindings will not find the property.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty =
    DependencyProperty.Register("IsChecked", typeof(bool), typeof(PayPalVipItemControl), new PropertyMetadata());
        public static readonly DependencyProperty IsUseCouponProperty =
    DependencyProperty.Register("IsUseCoupon", typeof(bool), typeof(PayPalVipItemControl), new PropertyMetadata());
        public static readonly DependencyProperty IsActive_618Property =
    DependencyProperty.Register("IsActive_618", typeof(bool), typeof(PayPalVipItemControl), new PropertyMetadata());
        public static readonly DependencyProperty IsShowTagProperty =
    DependencyProperty.Register("IsShowTag", typeof(bool), typeof(PayPalVipItemControl), new PropertyMetadata());
        public static readonly DependencyProperty TagTextProperty =
    DependencyProperty.Register("TagText", typeof(string), typeof(PayPalVipItemControl), new PropertyMetadata());
        public static readonly DependencyProperty ItemTitleProperty =
    DependencyProperty.Register("ItemTitle", typeof(string), typeof(PayPalVipItemControl), new PropertyMetadata());
        public static readonly DependencyProperty DiscountPriceProperty =
    DependencyProperty.Register("DiscountPrice", typeof(string), typeof(PayPalVipItemControl), new PropertyMetadata());
        public static readonly DependencyProperty OriginalPriceProperty =
    DependencyProperty.Register("OriginalPrice", typeof(string), typeof(PayPalVipItemControl), new PropertyMetadata());
        public static readonly DependencyProperty ItemDescribeProperty =
    DependencyProperty.Register("ItemDescribe", typeof(string), typeof(PayPalVipItemControl), new PropertyMetadata());
    }
}
