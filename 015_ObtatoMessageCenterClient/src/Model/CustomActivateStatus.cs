namespace Obtato.MessageCenter.Client.Model
{
    /// <summary>
    /// 製品のライセンス認証状態
    /// </summary>
    public enum CustomActivateStatus
    {
        Activated,
        ErrorStatus,
    }
}
