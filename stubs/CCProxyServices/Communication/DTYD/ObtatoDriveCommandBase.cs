// Stand-in for the maker's drive client (CCProxy DTYD): a command against the drive service. The
// drive service can't be had here: commands that need it fail as a server communication error
// (72010), the code the callers handle for an unreachable server.
namespace Obtato.CommonApp.CCProxy.Communication.DTYD
{
    using Obtato.CommonApp.CCProxy.Communication.DataDef.Exceptions;

    public abstract class ObtatoDriveCommandBase
    {
        public object ResultData { get; protected set; }

        public abstract void Execute();

        protected static YDRenkeiException ServerUnavailable()
        {
            return new YDRenkeiException(72010, "ドライブサーバーに接続できません。");
        }
    }
}
