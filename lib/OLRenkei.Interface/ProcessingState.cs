/*
 * Byte codes for a shared file's processing state, 1 to 4; no state is assigned 0.
 */
namespace Obtato.Drive.OLRenkei.Interface
{
    /// <summary>
    /// 共有データの処理状態
    /// </summary>
    public static class ProcessingState
    {
        public const byte WaitingToProcess = 1;

        public const byte Processing = 2;

        public const byte ProcessingFailure = 3;

        public const byte ResumeEdit = 4;
    }
}
