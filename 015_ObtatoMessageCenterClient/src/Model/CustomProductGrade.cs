namespace Obtato.MessageCenter.Client.Model
{
    /// <summary>
    /// 製品のグレード（YmStartupProxy の ProductGrade と同じ値）
    /// </summary>
    public enum CustomProductGrade
    {
        Std = 1,
        Pro = 2,
        Pro2U = 3,
        Pro5U = 4,
        NW = 5,
        AE = 6,
        ErrorGrade = -1,
    }
}
