namespace Obtato.MessageCenter.Client.OLRenkei
{
    /// <summary>
    /// 進捗表示の切り替え
    /// </summary>
    /// <param name="dispFlg">表示する場合 true</param>
    public delegate void DelegateCtrlProgress(bool dispFlg);
}
