// Stand-in for the maker's user-registration server: handler of the account lookup result.
namespace Obtato.IxroTo.BizLogic.Procedures
{
    /// <summary>お客様番号取得の完了を受け取ります。</summary>
    public delegate void ReceiveAccountNumberCompleteEventHandler(object sender, ReceiveAccountNumberCompleteEventArgs e);
}
