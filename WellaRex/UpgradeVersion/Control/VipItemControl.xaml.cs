/*
 * Plan card user control that only exposes state for its XAML to bind: selection, coupon and
 * IsActive_618 flags, an optional tag with text, and strings for the title, both prices and the
 * description. The properties only hold values. No change callbacks or coercion are registered, so
 * any visual reaction must come from bindings or triggers in the XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace WellaRex.UpgradeVersion.Control
{
    /// <summary>
    /// VipItemControl.xaml 的交互逻辑
    /// </summary>
    public partial class VipItemControl : UserControl
    {
        /// <summary>
        /// Reads and writes go straight to the dependency property, so bindings, styles and code
        /// all see the same value.
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return (bool)GetValue(IsCheckedProperty);
            }
            set
            {
                SetValue(IsCheckedProperty, value);
            }
        }

        public bool IsUseCoupon
        {
            get
            {
                return (bool)GetValue(IsUseCouponProperty);
            }
            set
            {
                SetValue(IsUseCouponProperty, value);
            }
        }

        /// <summary>
        /// Like the other flags, this only stores a bool for the XAML to react to.
        /// </summary>
        public bool IsActive_618
        {
            get
            {
                return (bool)GetValue(IsActive_618Property);
            }
            set
            {
                SetValue(IsActive_618Property, value);
            }
        }

        public bool IsShowTag
        {
            get { return (bool)GetValue(IsShowTagProperty); }
            set { SetValue(IsShowTagProperty, value); }
        }

        public string TagText
        {
            get
            {
                return (string)GetValue(TagTextProperty);
            }
            set
            {
                SetValue(TagTextProperty, value);
            }
        }

        public string ItemTitle
        {
            get { return (string)GetValue(ItemTitleProperty); }
            set { SetValue(ItemTitleProperty, value); }
        }

        /// <summary>
        /// Prices are plain strings, so the currency symbol and formatting are up to whoever sets
        /// them. Nothing here parses or compares them.
        /// </summary>
        public string DiscountPrice
        {
            get { return (string)GetValue(DiscountPriceProperty); }
            set { SetValue(DiscountPriceProperty, value); }
        }

        public string OriginalPrice
        {
            get { return (string)GetValue(OriginalPriceProperty); }
            set { SetValue(OriginalPriceProperty, value); }
        }

        public string ItemDescribe
        {
            get { return (string)GetValue(ItemDescribeProperty); }
            set { SetValue(ItemDescribeProperty, value); }
        }

        /// <summary>
        /// These registrations come after the wrappers in the source but still run before any
        /// instance exists, because static field initializers finish before the first constructor
        /// call. Empty PropertyMetadata leaves the defaults at false for the bool properties and
        /// null for the strings.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(bool), typeof(VipItemControl), new PropertyMetadata());
        public static readonly DependencyProperty IsUseCouponProperty = DependencyProperty.Register("IsUseCoupon", typeof(bool), typeof(VipItemControl), new PropertyMetadata());
        public static readonly DependencyProperty IsActive_618Property = DependencyProperty.Register("IsActive_618", typeof(bool), typeof(VipItemControl), new PropertyMetadata());
        public static readonly DependencyProperty IsShowTagProperty = DependencyProperty.Register("IsShowTag", typeof(bool), typeof(VipItemControl), new PropertyMetadata());
        public static readonly DependencyProperty TagTextProperty = DependencyProperty.Register("TagText", typeof(string), typeof(VipItemControl), new PropertyMetadata());
        public static readonly DependencyProperty ItemTitleProperty = DependencyProperty.Register("ItemTitle", typeof(string), typeof(VipItemControl), new PropertyMetadata());


        public static readonly DependencyProperty DiscountPriceProperty = DependencyProperty.Register("DiscountPrice", typeof(string), typeof(VipItemControl), new PropertyMetadata());
        public static readonly DependencyProperty OriginalPriceProperty = DependencyProperty.Register("OriginalPrice", typeof(string), typeof(VipItemControl), new PropertyMetadata());
        public static readonly DependencyProperty ItemDescribeProperty = DependencyProperty.Register("ItemDescribe", typeof(string), typeof(VipItemControl), new PropertyMetadata());
        /// <summary>
        /// InitializeComponent loads the XAML content. The dependency properties keep their
        /// defaults until a binding or a caller sets them.
        /// </summary>
        public VipItemControl()
        {
            InitializeComponent();
        }
    }
}
