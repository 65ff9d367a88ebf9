/*
 * Extension helpers that reduce the wizard's launch-mode and process-type enums to boolean checks
 * and a Japanese label, grouping the three activation kinds against the two deactivation kinds.
 */
using Obtato.YmActivate.Wizard.ViewModel;

namespace Obtato.YmActivate.Wizard.ExtensionMethods
{
  public static class EnumExtensions
  {
    public static bool IsStandalone(this LaunchMode mode)
    {
      return mode == LaunchMode.Standalone;
    }

    public static string ToDisplayString(this ProcessType type)
    {
      // None and any other ungrouped value fall to default and return null, so callers must handle
      // a missing label.
      switch (type)
      {
        case ProcessType.Activation:
        case ProcessType.ChangingActivation:
        case ProcessType.AutoActivation:
          return "認証";
        case ProcessType.Deactivation:
        case ProcessType.ChangingDeactivation:
          return "認証解除";
        default:
          return null;
      }
    }

    public static bool IsActivation(this ProcessType type)
    {
      // Keep these three cases matching the activation group in ToDisplayString so the flag and
      // the label agree.
      switch (type)
      {
        case ProcessType.Activation:
        case ProcessType.ChangingActivation:
        case ProcessType.AutoActivation:
          return true;
        default:
          return false;
      }
    }
  }
}
