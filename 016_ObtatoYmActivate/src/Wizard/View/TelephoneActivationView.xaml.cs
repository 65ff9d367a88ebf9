/*
 * Runs the telephone activation screen. A step animation plays on load, and the control button
 * either stops it at its end state or replays it from the start. The view model's IsPlaying flag
 * follows whether the storyboard is running and decides which of the two the button does. Once the
 * execution number box reports complete input, the view model's ExecuteCommand runs. When the
 * animation finishes by itself, focus moves to that box the next time it becomes visible.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Obtato.YmActivate.Mvvm;
using Obtato.YmActivate.Wizard.ViewModel;
using Obtato.IxroTo.Controls;

namespace Obtato.YmActivate.Wizard.View
{
    /// <summary>
    /// TelephoneActivationView.xaml の相互作用ロジック
    /// </summary>
    public partial class TelephoneActivationView : UserControl
    {
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public TelephoneActivationView()
        {
            InitializeComponent();
        }

        private Storyboard AnimationStoryboard
        {
            // The storyboard is looked up in the resources on every access; the result is null if
            // the key is missing or the resource is not a Storyboard.
            get { return this.Resources["Storyboard1"] as Storyboard; }
        }

        private TelephoneActivationViewModel ViewModel
        {
            get { return this.DataContext as TelephoneActivationViewModel; }
        }

        private void UserControl_Loaded( object sender, RoutedEventArgs e )
        {
            this.btnAnimeController.Focus();
            this.StartStoryboard();
        }

        private void TextBox_IsInputCompletedChanged( object sender, EventArgs e )
        {
            // Acts only when the box changes to completed; a change back to incomplete does
            // nothing.
            if (( sender as MultiBlockTextBox ).IsInputCompleted)
            {
                var vm = this.DataContext as TelephoneActivationViewModel;
                if (vm == null)
                {
                    return;
                }

                var command = vm.ExecuteCommand;
                if ( command.CanExecute( null ) == true )
                {
                    command.Execute( null );
                }
            }
        }

        private void Storyboard_Completed(object sender, EventArgs e)
        {
            if (this.ViewModel == null)
            {
                return;
            }

            this.ViewModel.IsPlaying = false;
            // Focus is not set here; txtExecutionNo_IsVisibleChanged moves it when the box next
            // becomes visible.
            this.txtExecutionNo.IsVisibleChanged -= txtExecutionNo_IsVisibleChanged;
            this.txtExecutionNo.IsVisibleChanged += txtExecutionNo_IsVisibleChanged;
        }

        private void btnAnimeController_Click(object sender, RoutedEventArgs e)
        {
            if (this.ViewModel == null)
            {
                return;
            }

            // 再生中の場合は停止する
            if (this.ViewModel.IsPlaying)
            {
                this.AnimationStoryboard.Pause();

                // Completed is detached around SkipToFill, so jumping to the end state cannot run
                // Storyboard_Completed; it is called directly instead.
                this.AnimationStoryboard.Completed -= this.Storyboard_Completed;
                this.AnimationStoryboard.SkipToFill();
                this.Storyboard_Completed(this.AnimationStoryboard, EventArgs.Empty);
                this.AnimationStoryboard.Completed += this.Storyboard_Completed;
            }
            else
            {
                this.AnimationStoryboard.Seek(TimeSpan.Zero);
                this.StartStoryboard();
            }
        }

        private void txtExecutionNo_IsVisibleChanged( object sender, DependencyPropertyChangedEventArgs e )
        {
            // The handler removes itself on the first change, even a change to hidden, so each
            // subscription moves focus at most once.
            this.txtExecutionNo.IsVisibleChanged -= txtExecutionNo_IsVisibleChanged;

            if ((bool)e.NewValue == true)
            {
                this.txtExecutionNo.Focus();
            }
        }

        private void StartStoryboard()
        {
            if (this.AnimationStoryboard == null)
            {
                return;
            }

            if (this.ViewModel == null)
            {
                return;
            }

            this.ViewModel.IsPlaying = true;
            this.AnimationStoryboard.Begin();
        }
    }
}
