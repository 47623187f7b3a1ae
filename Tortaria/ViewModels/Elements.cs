/*
 * Holds values that views bind to; each class raises PropertyChanged through the inherited
 * propChanged event, passing a static argument array that names the changed property.
 * BindingVariable keeps a double together with a norm range that maps it linearly to 0..1, with
 * optional rounding and clamping, and fires an F# event when the value changes.
 * BindingInputVariable adds a user event that fires only when its own setters move the stored
 * value, while BindingOutputVariable exposes the value read-only. A source of type
 * IObservable<double> can feed a variable, and each AttachSource disposes the previous
 * subscription first. ToggleVariable and StateNameVariable hold a bool and a string and notify
 * only on a real change.
 */
using System;
using System.ComponentModel;

using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Linq;
using Tortaria.Adapters;
using Tortaria.Common;
using Tortaria.Solvers;

namespace Tortaria.ViewModels
{
    //------------------------------------------------------------------

    public class NotifyProperty<T> : NotifyBase
    {
        /// <summary>
        /// Writing this field directly skips the notification that Value raises.
        /// </summary>
        internal T value;
        

        public T Value {
            get { return value; }
            // This setter notifies on every assignment, even when the new value equals the old
            // one.
            set { 
                this.value = value; 
                propChanged.Trigger(args);
            }
        }
        /// <summary>
        /// One array is shared by every instance and reused on each notification; its second
        /// element names the Value property.
        /// </summary>
        static object[] args = {null, new PropertyChangedEventArgs("Value")};
    }

    //------------------------------------------------------------------

    public abstract class BindingVariable : NotifyBase
    {
        /// <summary>
        /// The norm range maps normMinValue to 0 and normMaxValue to 1.
        /// </summary>
        internal double normMinValue;
        internal double normMaxValue;

        internal double value;
        internal FSharpEvent<double> valueChanged;
        /// <summary>
        /// Number of decimals that SetUserValueInternal rounds to; a negative count means no
        /// rounding.
        /// </summary>
        internal int digits;
        internal bool strictNorm;
        internal bool allowNegativeNorm;
        internal IDisposable? srcD;

        internal static object[] valueArgs = { null, new PropertyChangedEventArgs("Value") };
        internal static object[] normValueArgs = { null, new PropertyChangedEventArgs("NormValue") };
        internal static int initStage;

        /// <summary>
        /// Starts without rounding (digits -1) and with strict norm clamping, which callers switch
        /// off where a value may leave its norm range.
        /// </summary>
        protected BindingVariable(double value, double normMinValue, double normMaxValue)
        {
            this.value = value;
            this.normMinValue = normMinValue;
            this.normMaxValue = normMaxValue;
            valueChanged = new FSharpEvent<double>();
            digits = -1;
            strictNorm = true;
        }

        //---

        public double GetValue() { return value; }
        /// <summary>
        /// Any exact difference is stored, but listeners hear of it only when doubleAreClose sees a
        /// real change, so a tiny drift updates the value silently.
        /// </summary>
        public void SetValue(double v)
        {
            if (v != value)
            {
                double oldV = value;
                value = v;
                if (!Utils.doubleAreClose(oldV, v))   // use a bit more lenient comparison - the value could have been changed by provider
                    TriggerChange();
            }
        }

        /// <summary>
        /// The closeness test runs on the unrounded input and rounding follows it; for example,
        /// with digits 2, value 1.0 and v 1.234, the stored value becomes 1.23 and a change is
        /// triggered.
        /// </summary>
        internal void SetUserValueInternal(double v)
        {
            if (!Utils.doubleAreClose(value, v))
            {
                value = digits < 0 ? v : Math.Round(v, digits);
                TriggerChange();
            }
        }

        /// <summary>
        /// valueChanged gets the new value first, then Value is notified, and then NormValue,
        /// because NormValue is derived from value.
        /// </summary>
        internal void TriggerChange()
        {
            valueChanged.Trigger(value);
            propChanged.Trigger(valueArgs);
            propChanged.Trigger(normValueArgs);
        }

        //--- Norm min/max

        public bool StrictNorm
        {
            get { return strictNorm; }
            set { strictNorm = value; }
        }

        public bool AllowNegativeNorm
        {
            get { return allowNegativeNorm; }
            set { allowNegativeNorm = value; }
        }

        //---- Norm 0..1 value 

        internal double GetNormValueInternal<T>(T nv)
        {
            // Example with range 0..10: value 15 gives 1.5, and value -5 gives -0.5.
            double normV = (value - normMinValue) / (normMaxValue - normMinValue);
            
            // With strict clamping, results above 1 become 1 and results below 0 become 0; with
            // allowNegativeNorm they are kept down to -1, so value -20 gives -1.0 while -5 stays
            // -0.5.
            if(strictNorm)
            {
                if (normV < 0.0)
                {
                    if (allowNegativeNorm && normV < -1.0)
                        return -1.0;
                    else
                        return allowNegativeNorm ? normV : 0.0;
                }
                else
                {
                    if (normV > 1.0)
                        return 1.0;
                    else
                        return normV;
                }
            }
            else
                return normV;
        }

        internal void SetNormValueInternal(double nv)
        {
            // This is the inverse of the norm mapping, with no clamping of nv: nv 0.25 over 0..10
            // gives 2.5, which then passes the closeness test and rounding.
            SetUserValueInternal(nv*(normMaxValue-normMinValue) + normMinValue);
        }

        //---

        public int PrecisionDigits
        {
            get { return digits; }
            set { digits = value; }
        }

        public IEvent<FSharpHandler<double>, double> ValueChanged
        {
            get { return valueChanged.Publish; }
        }

        public void DetachSource()
        {
            // Disposes the subscription made by the last AttachSource, if there was one.
            srcD?.Dispose();
        }
        public void AttachSource(IObservable<double> source)
        {
            // Ensures that at most one source feeds this variable.
            DetachSource();
            srcD = CommonExtensions.SubscribeToObservable<double>(source, new BindingDefaults.BindingValueSetter(this));
        }
        public void AttachSource(IObservable<double> source, double initValue)
        {
            DetachSource();
            // The initial value goes through SetValue, so listeners hear it only if it differs
            // noticeably from the current value.
            SetValue(initValue);
            srcD = CommonExtensions.SubscribeToObservable<double>(source, new BindingDefaults.BindingValueSetterCopy(this));
        }

        //---

        public double NormMinValueWithoutTrigger
        {
            // Changes the bound without any notification, so a bound NormValue keeps its old value
            // until some later change triggers.
            get { return normMinValue; }
            set { normMinValue = value; }
        }

        public double NormMinValue
        {
            get { return NormMinValueWithoutTrigger; }
            set
            {
                // TriggerChange runs although value is unchanged, because NormValue depends on the
                // bounds.
                normMinValue = value;
                TriggerChange();
                Notify("NormMinValue");
            }
        }
     
        public double NormMaxValueWithoutTrigger
        {
            get { return normMaxValue; }
            set { normMaxValue = value; }
        }
        public double NormMaxValue
        {
            get { return NormMaxValueWithoutTrigger; }
            set 
            { 
                NormMaxValueWithoutTrigger = value; 
                TriggerChange();
                Notify("NormMaxValue");
            }
        }

    }

    //------------------------------------------------------------------

    public class BindingInputVariable : BindingVariable
    {
        /// <summary>
        /// Fires only from the Value and NormValue setters below, never from SetValue or from an
        /// attached source.
        /// </summary>
        internal FSharpEvent<double> userValueChanged;

        public BindingInputVariable(double value, double normMinValue, double normMaxValue)
            : base(value, normMinValue, normMaxValue)
        {
            userValueChanged = new FSharpEvent<double>();
        }

        public double Value
        {
            get { return GetValue(); }
            set 
            {
                double oldV = GetValue();
                // An exact comparison is used; the user event fires with the stored value after
                // rounding, which may differ from the value passed in, and only if that moved.
                if (value != oldV) // fast, this is supposed to be used by mouseevents
                {
                    SetUserValueInternal(value);
                    if (GetValue() != oldV) userValueChanged.Trigger(GetValue());
                }
            }
        }

        public double NormValue
        {
            get { return GetNormValueInternal<Unit>(null); }
            set 
            {
                // The user event receives the rounded stored value; for example, with digits 1 and
                // range 0..10, nv 0.123 maps to 1.23 and is stored as 1.2.
                double oldV = GetValue();
                SetNormValueInternal(value);
                double newV = GetValue();
                if(newV != oldV) // fast, this is supposed to be used by mouseevents
                    userValueChanged.Trigger(newV);
            }
        }

        public IEvent<FSharpHandler<double>, double> UserValueChanged
        {
            get { return userValueChanged.Publish; }
        }

    }

    //------------------------------------------------------------------

    public class BindingOutputVariable : BindingVariable
    {
        public BindingOutputVariable(double value, double normMinValue, double normMaxValue)
            : base(value, normMinValue, normMaxValue)
        {
        }

        /// <summary>
        /// Read-only for views; the value changes only through SetValue or an attached source.
        /// </summary>
        public double Value
        {
            get { return GetValue(); }
        }

        public double NormValue
        {
            get { return GetNormValueInternal<Unit>(null); }
        }
    }

    public class ToggleVariable : NotifyBase
    {
        internal bool value;
        internal FSharpEvent<bool> userValueChanged;

        internal static object[] args = { null, new PropertyChangedEventArgs("IsChecked") };
        internal static int initStage;

        public ToggleVariable(bool isChecked)
        {
            value = isChecked;
            userValueChanged = new FSharpEvent<bool>();
        }

        public bool IsChecked
        {
            get { return value; }
            set 
            {
                // The user event fires before the property notification, and neither fires for an
                // unchanged value; PlayController.setRunning writes this setter while its
                // myRunToggleChange flag is raised.
                if(value != this.value)
                {
                    this.value = value;
                    userValueChanged.Trigger(value);
                    propChanged.Trigger(args);
                }
            }
        }

        public IEvent<FSharpHandler<bool>, bool> UserValueChanged
        {
            get { return userValueChanged.Publish; }
        }

        internal string name = default!;
        public string Name 
        {
            get { return name; }
            set { name = value; }
        }
    }

    public class StateNameVariable : NotifyBase
    {
        internal string stateName = default!;

        internal static object[] args = { null, new PropertyChangedEventArgs("StateName") };
        internal static int initStage;

        public string StateName
        {
            get { return stateName; }
            set 
            {
                // The static string.Equals treats two nulls as equal and null as different from an
                // empty string.
                if (!string.Equals(value, stateName))
                {
                    stateName = value;
                    propChanged.Trigger(args);
                }
            }
        }
    }
}
