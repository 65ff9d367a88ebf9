namespace Obtato.Drive.OLRenkei.Interface
{
    public enum PROCESS_INFORMATION
    {
    }
}
