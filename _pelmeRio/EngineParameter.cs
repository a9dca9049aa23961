/*
 * A base for one engine value that is identified by an integer Key. The virtual hooks do nothing
 * here: DataUpdate takes raw text, ProcessDataUpdate a numeric input, SetInputValue an input to
 * apply, and ResetToDefault restores the default. Subclasses fill them in and report new display
 * values to listeners by calling OnValueUpdateEvent.
 */
namespace _pelmeRio
{
    public class EngineParameter
    {
        public EngineParameter(int pKey, string pName, float pDefaultValue)
        {
            Key = pKey;
            Name = pName;
            DefaultValue = pDefaultValue;
        }


        public virtual void DataUpdate(string pData)
        {
        }

        public virtual void ProcessDataUpdate(float pValue)
        {
        }

        public virtual void SetInputValue(float pValue)
        {
        }

        public virtual void ResetToDefault()
        {
        }

        public int Key { get; set; }
        public string Name { get; set; }

        public float DefaultValue { get; set; }
        public float CurrentValue { get; set; }
        public float CurrentInputValue { get; set; }
        public float LastValue { get; set; }
        public bool IsAnimating { get; set; }

        public delegate void ValueUpdate(int pKey, float pNewValue);

        public event ValueUpdate ValueUpdateEvent;

        protected void OnValueUpdateEvent(int pKey, float pNewValue)
        {
            // The handler is copied first so that a listener removing itself between the null test
            // and the call cannot cause a null call.
            var handler = ValueUpdateEvent;
            if (handler != null) handler(pKey, pNewValue);
        }
    }
}
