/*
 * A version tag stored as two 32-bit halves, high and low.
 */
namespace beldatec
{
  public struct SVersionTag
  {
    public uint dwTagH;
    public uint dwTagL;
  }
}
