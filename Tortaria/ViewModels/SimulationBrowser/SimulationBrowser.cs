/*
 * Data for two tree nodes: one with a path string, a last-part string and a sequence of child
 * nodes, and one pairing a keyword with an InputValue from the solvers.
 */
namespace Tortaria.ViewModels.SimulationBrowser
{
  using System;
  using System.Collections.Generic;
  using Microsoft.FSharp.Core;
  using Tortaria.Solvers;

  [Serializable]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public class SimNameSpaceViewModel : SimValueTreeNode
  {
    internal string path;
    internal string lastPart;
    internal IEnumerable<SimValueTreeNode> children;
  }

  [Serializable]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public class SimInputValueViewModel : SimValueViewModel
  {
    internal string keyword;
    internal InputValue inputValue;
  }
}
