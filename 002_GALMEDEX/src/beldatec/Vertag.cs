namespace beldatec
{
  /// <summary>
  /// Packs and unpacks the words of an SVersionTag: major (8 bits), minor (8 bits) and build
  /// (16 bits) in dwTagH, the sub-build in dwTagL.
  /// </summary>
  public static class Vertag
  {
    public static uint MAKE_VERSION_TAG_H(uint major, uint minor, uint build)
    {
      return ((major & 0xff) << 24) | ((minor & 0xff) << 16) | (build & 0xffff);
    }

    public static uint MAKE_VERSION_TAG_L(uint subBuild)
    {
      return subBuild;
    }

    public static uint GET_VERSION_MAJOR(uint tagH)
    {
      return (tagH >> 24) & 0xff;
    }

    public static uint GET_VERSION_MINOR(uint tagH)
    {
      return (tagH >> 16) & 0xff;
    }

    public static uint GET_VERSION_BUILD(uint tagH)
    {
      return tagH & 0xffff;
    }

    public static uint GET_VERSION_SUBBUILD(uint tagL)
    {
      return tagL;
    }
  }
}
