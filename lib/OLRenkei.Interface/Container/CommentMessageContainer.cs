namespace Obtato.Drive.OLRenkei.Interface.Container
{
    public class CommentMessageContainer
    {
    }
}
