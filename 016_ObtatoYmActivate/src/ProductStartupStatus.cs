/*
 * Product startup states; ActivatedAndNotTrial equals Activated, both zero.
 */
namespace Obtato.YmActivate
{
    /// <summary>
    /// 製品起動状態
    /// </summary>
    public enum ProductStartupStatus
    {
        Error = -1,
        Activated = 0,
        ActivatedAndNotTrial = Activated,
        Trial = 1,
        NotActivatedAndNotTrial = 2
    }
}
