/*
 * Chooses between two backend kinds: Subiekt is 0 and Nexo is 1.
 */
namespace MINODOR.Common.Models
{
    public enum ProxyTypeEnum
    {
        Subiekt,
        Nexo
    }
}
