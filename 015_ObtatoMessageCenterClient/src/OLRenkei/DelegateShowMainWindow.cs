namespace Obtato.MessageCenter.Client.OLRenkei
{
    /// <summary>
    /// メインウィンドウの表示
    /// </summary>
    public delegate void DelegateShowMainWindow();
}
