/*
 * Runs an action on a WPF object's dispatcher thread, marshalling the call with Dispatcher.Invoke
 * from other threads and calling it directly when already on that thread.
 */
using System.Threading;
using System.Windows.Threading;

namespace Obtato.YmActivate.Wizard.ExtensionMethods
{
  public static class WPFControlExtensions
  {
    public static void InvokeIfNeeded(this DispatcherObject ctl, System.Action doit, DispatcherPriority priority)
    {
      // Invoke blocks the calling thread until the action has run on the dispatcher thread.
      if (Thread.CurrentThread != ctl.Dispatcher.Thread)
      {
        ctl.Dispatcher.Invoke(priority, doit);
      }
      else
      {
        doit();
      }
    }

    public static void InvokeIfNeeded(this DispatcherObject ctl, System.Action doit)
    {
      // Uses Normal dispatcher priority.
      InvokeIfNeeded(ctl, doit, DispatcherPriority.Normal);
    }

    public static void InvokeIfNeeded<T>(this DispatcherObject ctl, System.Action<T> doit, T args, DispatcherPriority priority)
    {
      if (Thread.CurrentThread != ctl.Dispatcher.Thread)
      {
        // The argument is passed through Invoke rather than captured, matching the direct call
        // below.
        ctl.Dispatcher.Invoke(priority, doit, args);
      }
      else
      {
        doit(args);
      }
    }
  }
}
