namespace m039.Common
{
    /// <summary>
    /// Imported statically by RaysController, which uses none of its members yet.
    /// </summary>
    public static class MathUtils
    {
    }
}
