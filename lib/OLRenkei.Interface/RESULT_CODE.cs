namespace Obtato.Drive.OLRenkei.Interface
{
    public static class RESULT_CODE
    {
    }
}
