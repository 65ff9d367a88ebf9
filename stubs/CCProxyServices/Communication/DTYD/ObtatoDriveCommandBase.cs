// Stand-in for the maker's drive client (CCProxy DTYD): a command against the drive service, which
// is the drive folder of DriveFolder here; without it a command fails as a server communication
// error (72010), the code the callers handle for an unreachable server.
namespace Obtato.CommonApp.CCProxy.Communication.DTYD
{
    public abstract class ObtatoDriveCommandBase
    {
        public object ResultData { get; protected set; }

        public abstract void Execute();
    }
}
