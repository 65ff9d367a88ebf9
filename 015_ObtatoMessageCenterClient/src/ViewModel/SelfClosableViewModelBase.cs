
namespace Obtato.MessageCenter.Client.ViewModel
{
    /// <summary>
    /// ウィンドウ側が自身のウィンドウを閉じることを容認するViewModelの基底クラス
    /// </summary>
    public class SelfClosableViewModelBase : ViewModelBase
    {
    }
}
