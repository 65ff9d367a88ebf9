namespace Obtato.MessageCenter.Client.Model
{
    /// <summary>
    /// 製品のグレード
    /// </summary>
    public enum CustomProductGrade
    {
        Std,
        Pro,
        Pro2U,
        Pro5U,
        NW,
        AE,
        ErrorGrade,
    }
}
