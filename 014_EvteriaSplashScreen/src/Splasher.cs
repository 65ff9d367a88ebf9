/*
 * Shows a splash window on its own STA thread with its own dispatcher loop, and lets other threads
 * set its message and close it. ShowSplashScreen builds the window, binds it to a
 * SplashScreenViewModel and runs the dispatcher. CloseSpashScreen asks the view model to close,
 * and the view model's OnClose event then closes the window on its own thread, which ends the loop
 * and the thread. The static fields hold the current window and view model, and the flags under
 * syncRoot handle a close requested while the window is still being built.
 */
namespace Evteria.SplashScreen
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Resources;
    using System.Windows.Threading;
    using System.Windows.Markup;
    using System.Threading;
    using Evteria.SplashScreen.ViewModels;

    public class Splasher
    {
        static SplashScreen splashScreen;
        static SplashScreenViewModel splashScreenViewModel;
        static readonly object syncRoot = new object();
        /// <summary>
        /// True from the moment a show is accepted until the splash thread has started the view
        /// model; during that span CloseSpashScreen only records closeRequested.
        /// </summary>
        static bool splashStarting;
        static bool closeRequested;

        public static void ShowSplashScreen(string imageSource, string productName, string productVersion, Color productInfoColor, Color messageColor,
            bool fadeIn, bool fadeOut, bool topMost, int fadeInterval, int beforeCloseDelay, bool forceImageSource = false)
        {
            lock (syncRoot)
            {
                // A second call while a splash exists or is still being built does nothing.
                if (splashScreen != null || splashStarting)
                    return;
                splashStarting = true;
                closeRequested = false;
            }

            var thread = new Thread(() =>
            {
                splashScreen = new SplashScreen();
                splashScreen.Topmost = topMost;
                if (!String.IsNullOrEmpty(imageSource))
                {
                    ImageSource img = LoadResource<ImageSource>(imageSource, forceImageSource);

                    var imgBrush = new ImageBrush(img);
                    var imgBitmap = (BitmapSource)img;

                    splashScreen.Background = imgBrush;
                    // The window is sized to the image's pixel dimensions, taken as WPF units.
                    splashScreen.Width = imgBitmap.PixelWidth;
                    splashScreen.Height = imgBitmap.PixelHeight;
                }

                splashScreenViewModel = new SplashScreenViewModel(productName, productVersion, fadeIn, fadeOut,
                    fadeInterval, beforeCloseDelay);
                splashScreen.DataContext = splashScreenViewModel;
                splashScreen.productInfo.Foreground = new SolidColorBrush(productInfoColor);
                splashScreen.message.Foreground = new SolidColorBrush(messageColor);
                splashScreenViewModel.OnClose += splashScreenViewModel_OnClose;
                splashScreen.Show();
                // Closing the window shuts down this thread's dispatcher, so Dispatcher.Run below
                // returns and the thread can end.
                splashScreen.Closed += (sender2, e2) => splashScreen.Dispatcher.InvokeShutdown();
                splashScreenViewModel.Start();
                bool closeNow;
                lock (syncRoot)
                {
                    splashStarting = false;
                    closeNow = closeRequested;
                }
                // A close that arrived during startup is replayed here. It is queued so it runs
                // once Dispatcher.Run starts. The local copy keeps the call on this view model
                // even if the field is cleared later.
                if (closeNow)
                {
                    var startedViewModel = splashScreenViewModel;
                    splashScreen.Dispatcher.BeginInvoke(new Action(() => startedViewModel.Close()));
                }

                Dispatcher.Run();
            });
            // WPF windows need a single-threaded apartment, and as a background thread it does not
            // keep the process alive.
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
        }

        public static void CloseSpashScreen()
        {
            SplashScreenViewModel viewModel;
            lock (syncRoot)
            {
                // No view model exists yet to close, so the request is left for the splash thread
                // to act on after Start.
                if (splashStarting)
                {
                    closeRequested = true;
                    return;
                }
                viewModel = splashScreenViewModel;
            }
            if (viewModel != null)
                viewModel.Close();
        }

        public static void SetMessage(string message)
        {
            if (splashScreenViewModel != null)
                splashScreenViewModel.Message = message;
        }

        private static void splashScreenViewModel_OnClose(object sender, EventArgs e)
        {
            Action action = () =>
            {
                splashScreen.Close();
                splashScreenViewModel = null;
                splashScreen = null;
            };
            // OnClose can be raised on a timer thread, so the window is closed and the fields are
            // cleared through the window's own dispatcher.
            splashScreen.Dispatcher.Invoke(action);
        }


        /// <summary>
        /// Returns an ImageSource or Image for image content, or for any content when
        /// forceImageSource is set. Returns the parsed object for XAML content. Returns default(T)
        /// for any other content type or an unmatched T.
        /// </summary>
        static public T LoadResource<T>(string path, bool forceImageSource)
        {
            T result = default(T);

           StreamResourceInfo info = Application.GetResourceStream(new Uri(path, UriKind.Relative));

            if (info.ContentType.IndexOf("image") >= 0 || forceImageSource)
            {
                var bitmap = new BitmapImage();
                bitmap.BeginInit();
                
                bitmap.StreamSource = info.Stream;
                // OnLoad reads the whole image during EndInit, so the stream can be closed
                // afterwards.
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                
                bitmap.EndInit();
                if (typeof(T) == typeof(ImageSource))
                    result = (T)(object)bitmap;
                else if (typeof(T) == typeof(System.Windows.Controls.Image))
                    result = (T)(object)new System.Windows.Controls.Image { Source = bitmap };
            }
            else if (info.ContentType == "application/xaml+xml")
            {
                result = (T)XamlReader.Load(info.Stream);
            }
            info.Stream.Close();
            info.Stream.Dispose();

            return result;
        }
    }
}
