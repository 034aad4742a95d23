/*
 * Price option control whose template must supply a RadioButton named PART_RB and a Label named
 * PART_LB. IsChecked is kept in step with the radio in both directions: the property callback
 * pushes changes into the radio, the radio's Checked and Unchecked events push changes back into
 * the property, and a mouse press on the label checks both. Each handler compares the current
 * value first, so a change made by one side does not bounce back as a second change.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WellaRex.UpgradeVersion.Control
{
    /// <summary>
    /// VipPriceButton.xaml 的交互逻辑
    /// </summary>
    public partial class VipPriceButton : System.Windows.Controls.Control
    {
        public static readonly DependencyProperty IsShowTagProperty = DependencyProperty.Register("IsShowTag", typeof(bool), typeof(VipPriceButton), new PropertyMetadata(false));
        public static readonly DependencyProperty PriceProperty = DependencyProperty.Register("Price", typeof(string), typeof(VipPriceButton), new PropertyMetadata(string.Empty));
        public static readonly DependencyProperty ItemNameProperty = DependencyProperty.Register("ItemName", typeof(string), typeof(VipPriceButton), new PropertyMetadata(string.Empty));
        public static readonly DependencyProperty RecommandProperty = DependencyProperty.Register("Recommand", typeof(string), typeof(VipPriceButton), new PropertyMetadata(string.Empty));
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register(
            "IsChecked", typeof(bool), typeof(VipPriceButton), new PropertyMetadata(false, OnPropertyChangedCallback));
        /// <summary>
        /// Template parts stay null until OnApplyTemplate runs, and the change callback checks for
        /// that.
        /// </summary>
        private RadioButton partRB;
        private Label partLB;

        public VipPriceButton()
        {
            InitializeComponent();
        }

        public bool IsShowTag
        {
            get => (bool)GetValue(IsShowTagProperty);
            set => SetValue(IsShowTagProperty, value);
        }

        public string Price
        {
            get => (string)GetValue(PriceProperty);
            set => SetValue(PriceProperty, value);
        }

        public string ItemName
        {
            get => (string)GetValue(ItemNameProperty);
            set => SetValue(ItemNameProperty, value);
        }

        public string Recommand
        {
            get => (string)GetValue(RecommandProperty);
            set => SetValue(RecommandProperty, value);
        }

        public bool IsChecked
        {
            get => (bool)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }

        public static void OnPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is VipPriceButton s)
            {
                // Before the template is applied partRB is null. The value is then only stored,
                // and the end of OnApplyTemplate copies it to the radio.
                if (s.partRB != null) s.partRB.IsChecked = s.IsChecked;
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Both parts are required: a template lacking either one leaves a null field, and the
            // event subscriptions below then fail.
            this.partRB = (RadioButton)this.Template.FindName("PART_RB", this);
            this.partLB = (Label)this.Template.FindName("PART_LB", this);
            this.partRB.Checked += new RoutedEventHandler(this.PartRB_Checked);
            this.partRB.Unchecked += new RoutedEventHandler(this.PartRB_Unchecked);
            partLB.MouseDown += PartLB_MouseDown;
            // IsChecked is copied last, after the handlers are attached, so a value set before the
            // template existed still reaches the radio. The Checked handler that this may raise
            // finds IsChecked already true and does nothing.
            this.partRB.IsChecked = IsChecked;
        }

        private void PartLB_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!this.IsChecked)
            {
                this.partRB.IsChecked = true;
                this.IsChecked = true;
            }
        }

        /// <summary>
        /// Runs whenever the radio is unchecked. Clearing IsChecked re-enters the property
        /// callback, which sets the radio to false again and has no further effect.
        /// </summary>
        private void PartRB_Unchecked(object sender, RoutedEventArgs e)
        {
            if (IsChecked) this.IsChecked = false;
        }

        private void PartRB_Checked(object sender, RoutedEventArgs e)
        {
            if (!this.IsChecked)
                this.IsChecked = true;
        }

    }

}
