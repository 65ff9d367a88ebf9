/*
 * Runs an action and, if it throws, writes an error state to the user's state file before
 * rethrowing the exception. The constructor deletes any existing state file in the encoded user
 * folder, so each wrapper starts with no state file present.
 */
using System;
using Obtato.MessageCenter.Client.OLRenkei.Model;

namespace Obtato.MessageCenter.Client.OLRenkei
{
    class OLRenkeiStateInfoCreateWapper
    {
        private int _funcCode;
        private string _userFolder;

        public OLRenkeiStateInfoCreateWapper(int funcCode, string userId)
        {
            _funcCode = funcCode;
            _userFolder = Common.EncodeString(userId);
            OLRenkeiStateInfo.DeleteFile(_userFolder);
        }

        /// <summary>
        /// OLRenkeiStateInfo.iniファイルの作成またはアップデートを管理する
        /// </summary>
        /// <param name="action"></param>
        public void Execute(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                //本体データのアップロードの成功は、状態情報をstateアップロード成功に変更するものではないので
                //OLRenkeiStateInfo.Createの引数はエラーとしてここに記述
                if ((e as OLRenkeiClientException)?.ResultCode != 83502)
                {
                    // Only result code 83502 skips this write. Any other exception does write the
                    // error state, including non-client exceptions, for which the cast yields
                    // null.
                    try
                    {
                        OLRenkeiStateInfo state = new OLRenkeiStateInfo(_userFolder);
                        state.SaveFile(Common.ENUMERATED.MYPORTAL_STATE.ERROR);
                    }
                    catch (OLRenkeiClientException createException)
                    {
                        // A failure to write the state is only logged under this wrapper's
                        // function code, so the caller still receives the original exception.
                        Common.OutputLog(_funcCode, createException.ResultCode, createException.Message, createException);
                    }
                }
                // 詳細不明の例外だから、呼び元で処理を任せる。
                throw;
            }
        }
    }
}
