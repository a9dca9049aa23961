/*
 * Defines a tune device's live engine values as five float parameters and republishes each
 * parameter's updates as a typed event. The constructor registers every parameter with
 * OnValueUpdateEvent, which switches on the key the parameter reports and calls the matching
 * Invoke method. The properties read each parameter's current value from the same dictionary.
 * IsValidDevice accepts a device only when its description matches one of three exact strings.
 */
using System.Collections.Generic;

namespace _pelmeRio.Tune
{
    public class TuneEngine : Engine
    {
        //rpm
        public delegate void RPMUpdate(float pNewValue);
        public event RPMUpdate RPMUpdateEvent;

        //degrees
        public delegate void AdvanceUpdate(float pNewValue);
        public event AdvanceUpdate AdvanceUpdateEvent;

        public delegate void VacuumUpdate(float pNewValue);
        public event VacuumUpdate VacuumUpdateEvent;

        //Celsius
        public delegate void TemperatureUpdate(float pNewValue);
        public event TemperatureUpdate TemperatureUpdateEvent;

        //A
        public delegate void CoilCurrentUpdate(float pNewValue);
        public event CoilCurrentUpdate CoilCurrentUpdateEvent;

        public IgnitionTiming IgnitionTiming { get; set; }

        public TuneEngine()
            : base(new TuneSettings())
        {
            // Each parameter takes key, name, value range, default, input range and minimum
            // difference; the input range maps onto the value range, e.g. RPM input 0..160 covers
            // 0..8000.
            this.Parameters = new Dictionary<int, EngineParameter>();
            //rpm
            this.Parameters.Add(CurrentEngineParameters.RPM, CreateFloatParameter(CurrentEngineParameters.RPM, "RPM", 0f, 8000f, 0f, 0, 160, 50));

            //degrees
            this.Parameters.Add(CurrentEngineParameters.ADVANCE, CreateFloatParameter(CurrentEngineParameters.ADVANCE, "Advance", 0f, 100f, 0f, 0, 250, 0.1f));

            this.Parameters.Add(CurrentEngineParameters.VACUUM, CreateFloatParameter(CurrentEngineParameters.VACUUM, "Vacuum", -1f, 1f, 0f, 0, 200, 0.01f));
            
            //Celsius
            this.Parameters.Add(CurrentEngineParameters.TEMP, CreateFloatParameter(CurrentEngineParameters.TEMP, "Temp", -20f, 100f, 0f, 0, 130, 0.1f));

            //A
            this.Parameters.Add(CurrentEngineParameters.COIL_CURRENT, CreateFloatParameter(CurrentEngineParameters.BATTERY_VOLTAGE, "CoilCurrent", 0f, 1f, 0f, 0, 51, 0.01f));
        }

        protected override bool IsValidDevice(string pDescription)
        {
            // The comparison is exact and case-sensitive; the third string contains a literal
            // backslash.
            return (pDescription == "GALRELIN" || pDescription == "torvolio TUNE" || pDescription == "torvolio\\TUNE");
        }

        private FloatEngineParameter CreateFloatParameter(int pKey, string pName, float pMinValue, float pMaxValue, float pDefaultValue, float pMinInputValue, float pMaxInputValue, float pMinDifference)
        {
            FloatEngineParameter lFloatEngineParameter = new FloatEngineParameter(pKey, pName, pMinValue, pMaxValue, pDefaultValue, pMinInputValue, pMaxInputValue, pMinDifference);
            // Every parameter shares this one handler, which tells them apart by key.
            lFloatEngineParameter.ValueUpdateEvent += OnValueUpdateEvent;
            return lFloatEngineParameter;
        }

        private void OnValueUpdateEvent(int pKey, float pNewValue)
        {
            // Keys without a case here, such as COIL_CURRENT, raise no event.
            switch (pKey)
            {
                case CurrentEngineParameters.RPM:
                    InvokeRPMUpdateEvent(pNewValue);
                    break;
                case CurrentEngineParameters.ADVANCE:
                    InvokeAdvanceUpdateEvent(pNewValue);
                    break;
                case CurrentEngineParameters.VACUUM:
                    InvokeVacuumUpdateEvent(pNewValue);
                    break;
                case CurrentEngineParameters.TEMP:
                    InvokeTemperatureUpdateEvent(pNewValue);
                    break;
                case CurrentEngineParameters.BATTERY_VOLTAGE:
                    InvokeCoilCurrentUpdateEvent(pNewValue);
                    break;
            }
        }
        #region Parameters
        //rpm
        public int RPM
        {
            // The cast truncates toward zero, so 1234.9 reads as 1234.
            get { return (int)Parameters[CurrentEngineParameters.RPM].CurrentValue; }
        }

        //degrees
        public float Advance
        {
            get { return Parameters[CurrentEngineParameters.ADVANCE].CurrentValue; }
        }

        public float Vacuum
        {
            get { return Parameters[CurrentEngineParameters.VACUUM].CurrentValue; }
        }

        //Celsius
        public float Temperature
        {
            get { return Parameters[CurrentEngineParameters.TEMP].CurrentValue; }
        }

        //A
        public float CoilCurrent
        {
            get { return Parameters[CurrentEngineParameters.COIL_CURRENT].CurrentValue; }
        }
        #endregion

        #region Event Handlers
        protected void InvokeRPMUpdateEvent(float pNewValue)
        {
            // With no subscribers the update is dropped; the other Invoke methods follow the same
            // pattern.
            if (this.RPMUpdateEvent != null)
            {
                this.RPMUpdateEvent(pNewValue);
            }
        }

        protected void InvokeAdvanceUpdateEvent(float pNewValue)
        {
            if (this.AdvanceUpdateEvent != null)
            {
                this.AdvanceUpdateEvent(pNewValue);
            }
        }

        protected void InvokeVacuumUpdateEvent(float pNewValue)
        {
            if (this.VacuumUpdateEvent != null)
            {
                this.VacuumUpdateEvent(pNewValue);
            }
        }

        protected void InvokeTemperatureUpdateEvent(float pNewValue)
        {
            if (this.TemperatureUpdateEvent != null)
            {
                this.TemperatureUpdateEvent(pNewValue);
            }
        }

        protected void InvokeCoilCurrentUpdateEvent(float pNewValue)
        {
            if (this.CoilCurrentUpdateEvent != null)
            {
                this.CoilCurrentUpdateEvent(pNewValue);
            }
        }
        #endregion
    }
}
