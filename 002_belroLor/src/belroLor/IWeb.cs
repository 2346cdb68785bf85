namespace belroLor
{
    /// <summary>
    /// 网络 (JS host type)
    /// </summary>
    public class IWeb
    {
    }
}
