/*
 * A plain Button that carries an icon, a name, a description, a flag and a progress number as
 * bindable dependency properties, so a style or template can draw them. The class has no logic of
 * its own; each CLR property only forwards to GetValue or SetValue.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WellaRex.Controls
{
    public class AppRecommendButton : Button
    {
        /// <summary>
        /// AppIcon, AppName and AppDescribe register without a default, so they start as null until
        /// XAML or a binding sets them.
        /// </summary>
        public static readonly DependencyProperty AppIconProperty = DependencyProperty.Register("AppIcon", typeof(ImageSource), typeof(AppRecommendButton),
                new PropertyMetadata());

        public static readonly DependencyProperty AppNameProperty = DependencyProperty.Register("AppName", typeof(string), typeof(AppRecommendButton),
                new PropertyMetadata());

        public static readonly DependencyProperty AppDescribeProperty = DependencyProperty.Register("AppDescribe", typeof(string), typeof(AppRecommendButton),
                 new PropertyMetadata());

        /// <summary>
        /// Defaults to Collapsed, so whatever the template binds to this stays hidden unless a
        /// caller shows it.
        /// </summary>
        public static readonly DependencyProperty IdentifyVisibilityProperty = DependencyProperty.Register("IdentifyVisibility", typeof(Visibility), typeof(AppRecommendButton),
                new PropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// The default is written as (double)0 because WPF requires the metadata default to match
        /// the registered type exactly. A plain int 0 would make registration throw when the type
        /// loads.
        /// </summary>
        public static readonly DependencyProperty ProgressProperty = DependencyProperty.Register("Progress", typeof(double), typeof(AppRecommendButton),
                new PropertyMetadata((double)0));

        /// <summary>
        /// No default is given, so WPF uses false for this bool.
        /// </summary>
        public static readonly DependencyProperty IsRecommendProperty = DependencyProperty.Register("IsRecommend", typeof(bool), typeof(AppRecommendButton),
                new PropertyMetadata());
        /// <summary>
        /// Bindings and XAML set dependency properties directly and skip these wrappers, so logic
        /// added to a getter or setter would not always run.
        /// </summary>
        public ImageSource AppIcon
        {
            get { return (ImageSource)GetValue(AppIconProperty); }
            set { SetValue(AppIconProperty, value); }
        }

        public string AppName
        {
            get { return (string)GetValue(AppNameProperty); }
            set { SetValue(AppNameProperty, value); }
        }

        public string AppDescribe
        {
            get { return (string)GetValue(AppDescribeProperty); }
            set { SetValue(AppDescribeProperty, value); }
        }

        public Visibility IdentifyVisibility
        {
            get { return (Visibility)GetValue(IdentifyVisibilityProperty); }
            set { SetValue(IdentifyVisibilityProperty, value); }
        }

        public double Progress
        {
            get { return (double)GetValue(ProgressProperty); }
            set { SetValue(ProgressProperty, value); }
        }

        public bool IsRecommend
        {
            get { return (bool)GetValue(IsRecommendProperty); }
            set { SetValue(IsRecommendProperty, value); }
        }

    }
}
