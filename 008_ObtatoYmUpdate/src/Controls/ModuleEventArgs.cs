/*
 * Routed event arguments carrying the UpdateModuleInfo an event concerns, set once by the
 * constructor and read-only afterwards.
 */
using System.Windows;
using Obtato.YmWorkflow.UpdateFireworks;

namespace Obtato.YmUpdate.Controls
{
    public class ModuleEventArgs : RoutedEventArgs
    {
        public ModuleEventArgs(RoutedEvent routedEvent, UpdateModuleInfo module)
            : base(routedEvent)
        {
            this.Module = module;
        }

        public UpdateModuleInfo Module { get; private set; }
    }
}
