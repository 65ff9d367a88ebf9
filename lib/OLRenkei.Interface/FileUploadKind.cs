/*
 * Upload kind codes as ints; only one exists, temporary save with value 1.
 */
namespace Obtato.Drive.OLRenkei.Interface
{
    /// <summary>
    /// アップロードの種類
    /// </summary>
    public static class FileUploadKind
    {
        public const int TemporarySave = 1;
    }
}
