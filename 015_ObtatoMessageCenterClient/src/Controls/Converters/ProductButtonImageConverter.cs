namespace Obtato.MessageCenter.Client.Controls.Converters
{
    /// <summary>
    /// 製品ボタンの画像（製品コードから画像のパスを返す）
    /// </summary>
    public class ProductButtonImageConverter : ProductCodeToImagePathStrConverter
    {
    }
}
