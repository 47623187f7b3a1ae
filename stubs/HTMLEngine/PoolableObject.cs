// Stands in for the HTML renderer library (HTMLEngine): the type its object pool delegate names; the renderer is not rebuilt.
namespace HTMLEngine
{
    internal class PoolableObject { }
}
