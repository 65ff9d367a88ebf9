/*
 * An error notice that hosts content and switches between a collapsed height, an expanded height
 * and a hidden state. Child content written in the markup goes into InnerContent because of the
 * ContentProperty attribute. Setting IsActive to true shows the notice at ShrinkHeight; setting it
 * to false sets Height to 0 and hides it. Changing IsExpanded sets Height to ExpandHeight or
 * ShrinkHeight. Changes to the two height values have no callback, so Height follows them only on
 * the next expand, collapse or activation.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Obtato.MessageCenter.Client.Controls.Notify
{
    /// <summary>
    /// ErrorNotify.xaml の相互作用ロジック
    /// </summary>
    [ContentProperty("InnerContent")]
    public partial class ErrorNotify : UserControl
    {
        public ErrorNotify()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Height used while collapsed, 300 unless set.
        /// </summary>
        public static DependencyProperty ShrinkHeightProperty = DependencyProperty.Register(
            "ShrinkHeight", typeof(double), typeof(ErrorNotify), new PropertyMetadata(300.0));

        /// <summary>
        /// Registered under the name ExpandHeight, which is the name bindings and styles must use;
        /// 514 unless set.
        /// </summary>
        public static DependencyProperty ExpandedHeightProperty = DependencyProperty.Register(
            "ExpandHeight", typeof(double), typeof(ErrorNotify), new PropertyMetadata(514.0));

        public double ShrinkHeight
        {
            get
            {
                return (double)GetValue(ShrinkHeightProperty);
            }
            set
            {
                SetValue(ShrinkHeightProperty, value);
            }
        }

        public double ExpandHeight
        {
            get
            {
                return (double)GetValue(ExpandedHeightProperty);
            }
            set
            {
                SetValue(ExpandedHeightProperty, value);
            }
        }

        public static readonly DependencyProperty ErrorTitleProperty = DependencyProperty.Register(
            "ErrorTitle", typeof(string), typeof(ErrorNotify),
            new PropertyMetadata(null));

        public string ErrorTitle
        {
            get
            {
                return (string)GetValue(ErrorTitleProperty);
            }
            set
            {
                SetValue(ErrorTitleProperty, value);
            }
        }

        public static readonly DependencyProperty InnerContentProperty = DependencyProperty.Register(
            "InnerContent", typeof(object), typeof(ErrorNotify));

        public object InnerContent
        {
            get
            {
                return GetValue(InnerContentProperty);
            }
            set
            {
                SetValue(InnerContentProperty, value);
            }
        }

        public static readonly DependencyProperty IsExpandedProperty = DependencyProperty.Register(
            "IsExpanded", typeof(bool), typeof(ErrorNotify),
            new PropertyMetadata(false, IsExpandedPropertyChanged));

        public bool IsExpanded
        {
            get
            {
                return (bool)GetValue(IsExpandedProperty);
            }
            set
            {
                SetValue(IsExpandedProperty, value);
            }
        }

        public static readonly DependencyProperty IsActiveProperty = DependencyProperty.Register(
            "IsActive", typeof(bool), typeof(ErrorNotify),
            new PropertyMetadata(false, IsActivePropertyChanged));

        public bool IsActive
        {
            get
            {
                return (bool)GetValue(IsActiveProperty);
            }
            set
            {
                SetValue(IsActiveProperty, value);
            }
        }

        /// <summary>
        /// Sets Height from the new value even while the notice is inactive, so expanding a hidden
        /// notice changes its Height without showing it.
        /// </summary>
        private static void IsExpandedPropertyChanged(
            DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var obj = d as ErrorNotify;
            if (obj == null || !(e.NewValue is bool))
            {
                return;
            }

            if ((bool)e.NewValue)
            {
                obj.Height = obj.ExpandHeight;
            }
            else
            {
                obj.Height = obj.ShrinkHeight;
            }
        }

        /// <summary>
        /// Activation always starts collapsed: when IsExpanded is already true, resetting it to
        /// false lets IsExpandedPropertyChanged apply ShrinkHeight, and otherwise ShrinkHeight is
        /// set directly.
        /// </summary>
        private static void IsActivePropertyChanged(
            DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var obj = d as ErrorNotify;
            if (obj == null || !(e.NewValue is bool))
            {
                return;
            }

            if ((bool)e.NewValue)
            {
                obj.Visibility = Visibility.Visible;

                if (!obj.IsExpanded)
                {
                    obj.Height = obj.ShrinkHeight;
                }
                else
                {
                    obj.IsExpanded = false;
                }
            }
            else
            {
                // Height is set to zero as well as hiding the notice.
                obj.Height = 0.0;
                obj.Visibility = Visibility.Hidden;
            }
        }
    }
}
