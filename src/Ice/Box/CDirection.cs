/*
 * Four int-backed directions, valued zero to three in declaration order.
 */
namespace Ice.Box
{
    public enum CDirection : int { Left, Top, Right, Down }

}
