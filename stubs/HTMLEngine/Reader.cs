// Stands in for the HTML renderer library (HTMLEngine): the type its reader delegate names; the renderer is not rebuilt.
namespace HTMLEngine.Core
{
    internal class Reader { }
}
