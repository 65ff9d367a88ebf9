/*
 * Code-behind for a user control that plays an animation storyboard and mirrors its state into the
 * view model's IsPlaying flag. The storyboard starts on load, and one button either skips it to
 * its end state or replays it from the start. When the animation ends, the control waits for
 * txtExecutionNo to become visible and then focuses it once. When the multi-block text box reports
 * its input complete, the view model's ExecuteCommand runs if it can.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Obtato.YmActivate.Wizard.ViewModel;

namespace Obtato.YmActivate.Wizard.View
{
    public partial class OtherComputerActivationView : UserControl
    {
        public OtherComputerActivationView()
        {
            InitializeComponent();
        }

        private Storyboard AnimationStoryboard
        {
            // The storyboard is looked up by resource key on every access, and is null when that
            // resource is not a Storyboard.
            get { return this.Resources["Storyboard1"] as Storyboard; }
        }

        private OtherComputerActivationViewModel ViewModel
        {
            get { return this.DataContext as OtherComputerActivationViewModel; }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.btnAnimeController.Focus();

            StartStoryboard();
        }

        /// <summary>
        /// INからの入力検知変更時
        /// </summary>
        private void TextBox_IsInputCompletedChanged(object sender, EventArgs e)
        {
            var textBox = sender as Obtato.IxroTo.Controls.MultiBlockTextBox;
            // Only the change to completed triggers the command; a change back to incomplete does
            // nothing.
            if(textBox.IsInputCompleted)
            {
                var vm = this.DataContext as OtherComputerActivationViewModel;
                if(vm == null) return;

                var command = vm.ExecuteCommand;
                if(command.CanExecute(null))
                {
                    command.Execute(null);
                }
            }
        }

        /// <summary>
        /// アニメーション完了時
        /// </summary>
        private void Storyboard_Completed(object sender, EventArgs e)
        {
            if (this.ViewModel == null)  return;

            this.ViewModel.IsPlaying = false;

            // Removing before adding keeps at most one subscription, even when this handler runs
            // more than once.
            this.txtExecutionNo.IsVisibleChanged -= new DependencyPropertyChangedEventHandler(txtExecutionNo_IsVisibleChanged);
            this.txtExecutionNo.IsVisibleChanged += new DependencyPropertyChangedEventHandler(txtExecutionNo_IsVisibleChanged);
        }

        /// <summary>
        /// アニメ停止開始ボタン
        /// </summary>
        private void btnAnimeController_Click(object sender, RoutedEventArgs e)
        {
            if (this.ViewModel == null)  return;

            if (this.ViewModel.IsPlaying)
            {
                AnimationStoryboard.Pause();
                // The Completed handler is detached around the skip and then called directly, so
                // the end-of-animation state is applied immediately.
                AnimationStoryboard.Completed -= new EventHandler(Storyboard_Completed);
                AnimationStoryboard.SkipToFill();
                Storyboard_Completed(AnimationStoryboard, EventArgs.Empty);
                AnimationStoryboard.Completed += new EventHandler(Storyboard_Completed); 
            }
            else
            {
                // Rewinds to zero so a replay starts from the first frame.
                AnimationStoryboard.Seek(new TimeSpan());
                StartStoryboard();
            }
        }

        private void txtExecutionNo_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The handler removes itself on the first visibility change and focuses only if that
            // change made the box visible.
            this.txtExecutionNo.IsVisibleChanged -= new DependencyPropertyChangedEventHandler(txtExecutionNo_IsVisibleChanged);
            if ((bool)e.NewValue) this.txtExecutionNo.Focus();
        }

        /// <summary>
        /// アニメーション開始
        /// </summary>
        private void StartStoryboard()
        {
            if (AnimationStoryboard == null) return;
            if (this.ViewModel == null)  return;

            // IsPlaying is set before Begin, so the button's next click takes the pause-and-skip
            // path.
            this.ViewModel.IsPlaying = true;

            AnimationStoryboard.Begin();
        }
    }
}
