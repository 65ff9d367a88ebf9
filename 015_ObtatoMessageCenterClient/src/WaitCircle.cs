/*
 * Builds in code a busy indicator: a ring-shaped path with a blue-to-white gradient that turns a
 * full circle every two seconds, forever. The animation is stored as a resource and targets the
 * path by a registered name. For that reason, the resources and name scope must be set up before
 * anything starts it. It starts once in the constructor and again from a Loaded trigger.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace Obtato.MessageCenter.Client
{
    /// <summary>
    /// ウェイトサークル
    /// </summary>
    public class WaitCircle : UserControl
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public WaitCircle()
            : base()
        {
            // InitializeComponent must run before the lookup below, because it adds the storyboard
            // resource and registers the name path.
            InitializeComponent();
            ((Storyboard)(this.Resources["rotateStoryboard"])).Begin(this);
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void InitializeComponent()
        {
            NameScope.SetNameScope(this, new NameScope());
            InitializeResource();

            InitializeTrigger();

            Grid content = new Grid();
            this.Content = content;

            Path path = new Path();
            this.RegisterName("path", path);
            content.Children.Add(path);

            path.Data = Geometry.Parse("M -1e-3,0 A 1,1 0 1 0 +1e-3,0 Z M -1e-3,0.4 A 0.6,0.6 0 1 0 +1e-3,0.4 Z");
            path.Stroke = Brushes.Transparent;
            path.RenderTransformOrigin = new Point(0.5, 0.5);

            TransformGroup renderTransform = new TransformGroup();
            path.RenderTransform = renderTransform;

            renderTransform.Children.Add(new ScaleTransform());
            renderTransform.Children.Add(new SkewTransform());
            renderTransform.Children.Add(new RotateTransform());
            renderTransform.Children.Add(new TranslateTransform());

            LinearGradientBrush fill = new LinearGradientBrush();
            path.Fill = fill;

            path.Stretch = Stretch.Uniform;

            fill.StartPoint = new Point(0.5, 0.0);
            fill.EndPoint = new Point(0.5, 1.0);
            fill.GradientStops.Add(new GradientStop(Color.FromRgb(0x49, 0x7d, 0xbb), 0.0));
            fill.GradientStops.Add(new GradientStop(Colors.White, 1.0));
        }

        /// <summary>
        /// リソース登録
        /// </summary>
        private void InitializeResource()
        {
            // allocate resources
            DoubleAnimationUsingKeyFrames rotateAnimation = new DoubleAnimationUsingKeyFrames();
            // The two key frames go from 0 degrees at 0 seconds to 360 at 2 seconds, which is 180
            // degrees per second.
            rotateAnimation.KeyFrames.Add(new LinearDoubleKeyFrame(0d, KeyTime.FromTimeSpan(new System.TimeSpan(0, 0, 0, 0, 0))));
            rotateAnimation.KeyFrames.Add(new LinearDoubleKeyFrame(360d, KeyTime.FromTimeSpan(new System.TimeSpan(0, 0, 0, 2, 0))));
            rotateAnimation.RepeatBehavior = RepeatBehavior.Forever;
            // The name is resolved in the NameScope set on this control, where the path was
            // registered.
            Storyboard.SetTargetName(rotateAnimation, "path");
            // The path walks from RenderTransform to the transform group's Children, then item 2,
            // then Angle. Item 2 is the RotateTransform only because it was added third, so
            // reordering the transforms breaks the animation.
            Storyboard.SetTargetProperty(rotateAnimation, new PropertyPath("(0).(1)[2].(2)", new object[] { UIElement.RenderTransformProperty, TransformGroup.ChildrenProperty, RotateTransform.AngleProperty }));

            Storyboard rotateStoryboard = new Storyboard();
            rotateStoryboard.Children.Add(rotateAnimation);
            // This key is the one both the constructor and the Loaded trigger look up.
            this.Resources.Add("rotateStoryboard", rotateStoryboard);
        }

        /// <summary>
        /// トリガ登録
        /// </summary>
        private void InitializeTrigger()
        {
            // Each Loaded event starts the storyboard again, so the animation also runs when the
            // control is loaded back into the tree.
            EventTrigger loadedEventTrigger = new EventTrigger();
            loadedEventTrigger.RoutedEvent = Panel.LoadedEvent;
            loadedEventTrigger.Actions.Add(new BeginStoryboard() { Storyboard = (Storyboard)(this.Resources["rotateStoryboard"]) });
            this.Triggers.Add(loadedEventTrigger);
        }
    }
}
