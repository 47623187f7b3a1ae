/*
 * Fills static PropertyChangedEventArgs arrays on the binding variable types, and wraps
 * BindingVariable.SetValue as F# functions of double.
 */
namespace Tortaria.Adapters
{
    using Tortaria.ViewModels;
    using Microsoft.FSharp.Core;
    using System;
    using System.ComponentModel;
    using System.Diagnostics;

    internal static class BindingDefaults
    {
        /// <summary>
        /// Runs once, when the runtime first initializes BindingDefaults. Each array pairs an empty
        /// first slot with change arguments that name one property. Each initStage write comes
        /// right after its array, so BindingVariable's stage moves from 10 to 11.
        /// </summary>
        static BindingDefaults()
        {
            BindingVariable.valueArgs = new object[] { null, new PropertyChangedEventArgs("Value") };
            BindingVariable.initStage = 10;
            BindingVariable.normValueArgs = new object[] { null, new PropertyChangedEventArgs("NormValue") };
            BindingVariable.initStage = 11;
            ToggleVariable.args = new object[] { null, new PropertyChangedEventArgs("IsChecked") };
            ToggleVariable.initStage = 3;
            StateNameVariable.args = new object[] { null, new PropertyChangedEventArgs("StateName") };
            StateNameVariable.initStage = 2;
        }

        [Serializable]
        internal class BindingValueSetter : FSharpFunc<double, Unit>
        {
            public BindingVariable binding;

            internal BindingValueSetter(BindingVariable binding)
            {
                this.binding = binding;
            }

            public override Unit Invoke(double value)
            {
                this.binding.SetValue(value);
                return null;
            }
        }

        [Serializable]
        internal class BindingValueSetterCopy : FSharpFunc<double, Unit>
        {
            public BindingVariable binding;

            internal BindingValueSetterCopy(BindingVariable binding)
            {
                this.binding = binding;
            }

            public override Unit Invoke(double value)
            {
                this.binding.SetValue(value);
                return null;
            }
        }
    }
}
