namespace Obtato.Drive.OLRenkei.Interface
{
    public static class CommentLookUpCondition
    {
    }
}
