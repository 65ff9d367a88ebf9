using System;
using System.Collections.Generic;
using System.Reflection;

// Mono has no WPF, and 006's launcher methods name WPF's MessageBox, so Mono cannot compile them.
// While these tests run, a request for PresentationFramework is answered with this test assembly,
// which holds the few MessageBox types those methods name; a shown box is recorded, not shown.
namespace System.Windows
{
    public enum MessageBoxButton { OK = 0, OKCancel = 1, YesNoCancel = 3, YesNo = 4 }

    public enum MessageBoxImage { None = 0, Hand = 16, Question = 32, Exclamation = 48, Asterisk = 64, Stop = 16, Error = 16, Warning = 48, Information = 64 }

    public enum MessageBoxResult { None = 0, OK = 1, Cancel = 2, Yes = 6, No = 7 }

    public static class MessageBox
    {
        public static readonly List<string> Shown = new List<string>();

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            Shown.Add(messageBoxText);
            return MessageBoxResult.OK;
        }
    }
}

namespace YmUpdateWorker.Tests
{
    internal static class WpfStandIn
    {
        public static void Install()
        {
            AppDomain.CurrentDomain.AssemblyResolve += (sender, e) =>
                e.Name.StartsWith("PresentationFramework,", StringComparison.Ordinal) ? typeof(WpfStandIn).Assembly : null;
        }
    }
}
