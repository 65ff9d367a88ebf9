/*
 * Draws a tiled image across a canvas and scrolls it sideways without end, as an indeterminate
 * progress bar. The constructor builds the tiled brush and a looping storyboard that moves the
 * brush's relative X offset from its current value to 1.2 over five seconds, started on Loaded.
 * Each arrange pass resizes one tile to the control's height.
 */
namespace Obtato.YmUpdate.Controls
{
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Media;
	using System.Windows.Media.Animation;

	/// <summary>
	/// バーバープログレスバー(愛称太郎)
	/// </summary>
	public class BarbarProgress : ContentControl
	{
		// <summary>
		// フィールド
		// </summary>

		private ImageBrush brush;
		private Storyboard story;

		/// <summary>
		/// Initializes a new instance of the Obtato.YmUpdate.Controls.BarbarProgress class.
		/// </summary>
		public BarbarProgress()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Gets or sets イメージソース
		/// </summary>
		public ImageSource ImageSource
		{
			// Reads and writes the brush created in the constructor, so the image set here is the
			// one that scrolls.
			get { return brush.ImageSource; }
			set { brush.ImageSource = value; }
		}

		/// <summary>
		/// InitializeComponent
		/// </summary>
		private void InitializeComponent()
		{
			brush = new ImageBrush();
			brush.TileMode = TileMode.Tile;
			brush.ViewportUnits = BrushMappingMode.Absolute;
			brush.RelativeTransform = new TranslateTransform();

			var panel = new Canvas();
			this.Content = panel;
			panel.Background = brush;

			story = new Storyboard();
			story.RepeatBehavior = RepeatBehavior.Forever;

			var anim = new DoubleAnimationUsingKeyFrames();
			story.Children.Add(anim);
			Storyboard.SetTargetProperty(anim, new PropertyPath("(Panel.Background).(Brush.RelativeTransform).(TranslateTransform.X)"));
			Storyboard.SetTarget(anim, panel);

			var linearKeyframe = new LinearDoubleKeyFrame(1.2, KeyTime.FromTimeSpan(System.TimeSpan.FromSeconds(5)));
			anim.KeyFrames.Add(linearKeyframe);

			var trigger = new EventTrigger(BarbarProgress.LoadedEvent);
			this.Triggers.Add(trigger);
			trigger.Actions.Add(new BeginStoryboard() { Storyboard = story });
		}

		/// <summary>
		/// ArrangeOverride
		/// </summary>
		/// <param name="arrangeBounds">arrangeBounds.</param>
		/// <returns>arrange size</returns>
		protected override Size ArrangeOverride(Size arrangeBounds)
		{
			double height = arrangeBounds.Height;
			// Each tile is 1.2 times as wide as the control is tall; an arranged height of 20
			// gives 24 by 20 tiles.
			brush.Viewport = new Rect(0, 0, height * 1.2, height);

			return base.ArrangeOverride(arrangeBounds);
		}
	}
}
