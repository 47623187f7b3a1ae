using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Tortaria.Solvers {
  internal static class BandJacobianMethods {
    // Inner classes below
    [Serializable()]
    internal class BandJacobianFailure : FSharpFunc<string, Unit> {
      public Tortaria.Solvers.SolverFailType slvFailType;
      internal BandJacobianFailure(Tortaria.Solvers.SolverFailType slvFailType) {
        this.slvFailType = slvFailType;
      }
      public override Unit Invoke(string msg_1) {
        throw new Tortaria.Solvers.SolverFailure(msg_1, slvFailType, "IDABand.diff_quot_jac");
      }
    }  // End of class BandJacobianFailure

  }    // End of class
}      // End of namespace
