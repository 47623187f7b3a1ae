using Microsoft.FSharp.Core;

namespace Tortaria.Common
{
    [AllowNullLiteral, CompilationMapping(SourceConstructFlags.ObjectType)]
    public interface IName
    {
        string Name { get; }
    }
}
