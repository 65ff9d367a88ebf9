/*
 * Carries the ProcessType chosen on a wizard page to ActivationModeSelected subscribers; the
 * parameterless constructor defaults it to ProcessType.None.
 */
using System;
using Obtato.YmActivate.Wizard.ViewModel.Dialog;

namespace Obtato.YmActivate.Wizard.ViewModel
{
    public class ActivationModeSelectedEventArgs : EventArgs
    {
        public ActivationModeSelectedEventArgs()
            : this(ProcessType.None)
        {
        }

        public ActivationModeSelectedEventArgs(ProcessType type)
        {
            this.ProcessType = type;
        }

        public ProcessType ProcessType { get; set; }
    }
}
