namespace Obtato.YmUpdate.Controls
{
    /// <summary>
    /// Moduleを引数に取るイベントのハンドラ
    /// </summary>
    /// <param name="sender">イベントを発生させたオブジェクト。</param>
    /// <param name="e">イベントの引数。</param>
    public delegate void ModuleEventHandler(object sender, ModuleEventArgs e);
}
