namespace Tortaria.Solvers
{
    public abstract partial class InputValue
    {
        /// <summary>
        /// The current value; setting it goes through SetValue.
        /// </summary>
        public double Value
        {
            get { return ReadValue(); }
            set { SetValue(value); }
        }

        /// <summary>
        /// The value as the implementation holds it now (a state input changes as time runs).
        /// </summary>
        internal virtual double ReadValue()
        {
            return value;
        }
    }
}
