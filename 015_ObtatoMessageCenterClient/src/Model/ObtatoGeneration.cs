/*
 * Generations 15 to 25 carry their own number as their value, so casting the int 17 gives
 * Obtato17; None is 0 and the default.
 */
namespace Obtato.MessageCenter.Client.Model
{
    /// <summary>
    /// 製品の世代
    /// </summary>
    public enum ObtatoGeneration
    {
        None = 0,
        ST3 = 1,
        Online = 2,
        Obtato15 = 15,
        Obtato16 = 16,
        Obtato17 = 17,
        Obtato18 = 18,
        Obtato19 = 19,
        Obtato20 = 20,
        Obtato21 = 21,
        Obtato22 = 22,
        Obtato23 = 23,
        Obtato24 = 24,
        Obtato25 = 25,
    }
}
