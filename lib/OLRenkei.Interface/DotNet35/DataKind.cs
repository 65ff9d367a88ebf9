namespace Obtato.Drive.OLRenkei.Interface.DotNet35
{
    public static class DataKind
    {
    }
}
