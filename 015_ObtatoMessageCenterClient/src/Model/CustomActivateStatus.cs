namespace Obtato.MessageCenter.Client.Model
{
    /// <summary>
    /// 製品のライセンス認証状態（YmStartupProxy の ActivateStatus と同じ値）
    /// </summary>
    public enum CustomActivateStatus
    {
        Activated = 0,
        ErrorStatus = -1,
    }
}
