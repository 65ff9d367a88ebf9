/*
 * Drives the splash fade and close timing, and exposes the product text, message and opacity as
 * change-notifying properties. One System.Timers timer steps Opacity by opacityEpsilon: upward
 * after Start when fading in, and downward after Close when fading out. Close can first wait
 * beforeCloseDelay milliseconds on a separate timer. OnClose is raised once the fade-out reaches
 * zero, or at once when there is no fade-out.
 */
namespace Evteria.SplashScreen.ViewModels
{
    using System.Timers;
    using System;

    internal class SplashScreenViewModel : ViewModelBase
    {
        #region Private members
        private bool _FadeIn;
        private bool _FadeOut;
        private string productInfo;
        private double opacity = 1;
        private string message;
        private Timer timer;
        /// <summary>
        /// This is the Opacity step per tick. It starts at +0.01 for fading in, and startClosing
        /// sets it to -0.01 for fading out.
        /// </summary>
        private double opacityEpsilon;
        private int _BeforeCloseDelay;

        public event EventHandler OnClose;
        #endregion

        #region ctor

        public SplashScreenViewModel(string productName, string productVersion, bool fadeIn, bool fadeOut, int fadeInterval,
            int beforeCloseDelay)
        {
            _FadeIn = fadeIn;
            _FadeOut = fadeOut;
            _BeforeCloseDelay = beforeCloseDelay;
            ProductInfo = productName + " " + productVersion;

            if (fadeIn)
                Opacity = 0;
            opacityEpsilon = 0.01;
            // The interval is fadeInterval/100 ms, so a full fade of 100 steps takes about
            // fadeInterval ms. For example, a fadeInterval of 500 gives 5 ms ticks.
            timer = new System.Timers.Timer((double)fadeInterval / 100);
            timer.Elapsed += timer_Elapsed;
        }
        #endregion


        #region Public Functions

        public void Start()
        {
            if (_FadeIn)
                timer.Start();
        }

        public void Close()
        {
            if(_BeforeCloseDelay>0)
            {
                Timer beforeCloseDelayTimer = new Timer(_BeforeCloseDelay);
                beforeCloseDelayTimer.Elapsed += beforeCloseDelayTimer_Elapsed;
                beforeCloseDelayTimer.Start();
            }
            else
               startClosing();
        }

        private void beforeCloseDelayTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            Timer senderTimer =  (sender as Timer);
            // The timer is stopped at its first tick, so the delay fires only once.
            senderTimer.Stop();
            startClosing();
        }

        private void startClosing()
        {
            if (_FadeOut)
            {
                opacityEpsilon = -0.01;
                timer.Start();
            }
            else
            {
                // Without a fade-out, the fade timer is released before OnClose is raised.
                timer.Close();
                if (OnClose != null)
                    OnClose(this, null);
            }
        }
        #endregion

        #region Properties
        public string ProductInfo
        {
            get { return productInfo; }
            set
            {
                productInfo = value;
                OnPropertyChanged("ProductInfo");
            }
        }

        public double Opacity
        {
            get { return opacity; }
            set
            {
                opacity = value;
                OnPropertyChanged("Opacity");
            }
        }
        public string Message
        {
            get { return message; }
            set
            {
                message = value;
                OnPropertyChanged("Message");
            }
        }

        #endregion

        #region Private Functions
        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            Opacity += opacityEpsilon;

            // Fade-in stops once Opacity reaches 1. Fade-out stops at 0 and then raises OnClose on
            // the timer's thread.
            if (opacityEpsilon > 0 && opacity >= 1)//Fade In
                timer.Stop();

            if (opacityEpsilon < 0 && opacity <= 0)//Fade Out
            {
                timer.Stop();
                if (OnClose != null)
                    OnClose(this, null);
            }
        }
        #endregion
    }
}
