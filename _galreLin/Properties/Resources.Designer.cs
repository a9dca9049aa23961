//------------------------------------------------------------------------------
// The images of the program, in the form the resource designer writes.
//------------------------------------------------------------------------------

namespace _galreLin.Properties {
    using System;
    
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("_galreLin.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static System.Drawing.Bitmap buttoncurve_1_off {
            get {
                object obj = ResourceManager.GetObject("buttoncurve_1_off", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap buttoncurve_1_on {
            get {
                object obj = ResourceManager.GetObject("buttoncurve_1_on", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap buttoncurve_1_on_hl {
            get {
                object obj = ResourceManager.GetObject("buttoncurve_1_on_hl", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap buttoncurve_2_off {
            get {
                object obj = ResourceManager.GetObject("buttoncurve_2_off", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap buttoncurve_2_on {
            get {
                object obj = ResourceManager.GetObject("buttoncurve_2_on", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap buttoncurve_2_on_hl {
            get {
                object obj = ResourceManager.GetObject("buttoncurve_2_on_hl", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap buttonstore {
            get {
                object obj = ResourceManager.GetObject("buttonstore", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap buttonstore_off {
            get {
                object obj = ResourceManager.GetObject("buttonstore_off", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap buttonstore_on_mo {
            get {
                object obj = ResourceManager.GetObject("buttonstore_on_mo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap lpglogo {
            get {
                object obj = ResourceManager.GetObject("lpglogo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap tab_curves {
            get {
                object obj = ResourceManager.GetObject("tab_curves", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap tab_dashboard {
            get {
                object obj = ResourceManager.GetObject("tab_dashboard", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap curve_1 {
            get {
                object obj = ResourceManager.GetObject("curve_1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap curve_2 {
            get {
                object obj = ResourceManager.GetObject("curve_2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap curve_1_tune_0 {
            get {
                object obj = ResourceManager.GetObject("curve_1_tune_0", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap curve_1_tune_1 {
            get {
                object obj = ResourceManager.GetObject("curve_1_tune_1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap curve_1_tune_2 {
            get {
                object obj = ResourceManager.GetObject("curve_1_tune_2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap curve_1_tune_3 {
            get {
                object obj = ResourceManager.GetObject("curve_1_tune_3", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap curve_1_tune_4 {
            get {
                object obj = ResourceManager.GetObject("curve_1_tune_4", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap curve_1_tune_5 {
            get {
                object obj = ResourceManager.GetObject("curve_1_tune_5", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap curve_1_tune_6 {
            get {
                object obj = ResourceManager.GetObject("curve_1_tune_6", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap curve_2_tune_0 {
            get {
                object obj = ResourceManager.GetObject("curve_2_tune_0", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap curve_2_tune_1 {
            get {
                object obj = ResourceManager.GetObject("curve_2_tune_1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap curve_2_tune_2 {
            get {
                object obj = ResourceManager.GetObject("curve_2_tune_2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap curve_2_tune_3 {
            get {
                object obj = ResourceManager.GetObject("curve_2_tune_3", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap curve_2_tune_4 {
            get {
                object obj = ResourceManager.GetObject("curve_2_tune_4", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap curve_2_tune_5 {
            get {
                object obj = ResourceManager.GetObject("curve_2_tune_5", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap curve_2_tune_6 {
            get {
                object obj = ResourceManager.GetObject("curve_2_tune_6", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap dash_advance {
            get {
                object obj = ResourceManager.GetObject("dash_advance", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap dash_coilcurrent {
            get {
                object obj = ResourceManager.GetObject("dash_coilcurrent", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap dash_needle {
            get {
                object obj = ResourceManager.GetObject("dash_needle", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap dash_rpm {
            get {
                object obj = ResourceManager.GetObject("dash_rpm", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap dash_temperature {
            get {
                object obj = ResourceManager.GetObject("dash_temperature", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap dash_temperature_imperial {
            get {
                object obj = ResourceManager.GetObject("dash_temperature_imperial", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap dash_vacuum {
            get {
                object obj = ResourceManager.GetObject("dash_vacuum", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap dash_vacuum_imperial {
            get {
                object obj = ResourceManager.GetObject("dash_vacuum_imperial", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap digit_0 {
            get {
                object obj = ResourceManager.GetObject("digit_0", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap digit_1 {
            get {
                object obj = ResourceManager.GetObject("digit_1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap digit_2 {
            get {
                object obj = ResourceManager.GetObject("digit_2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap digit_3 {
            get {
                object obj = ResourceManager.GetObject("digit_3", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap digit_4 {
            get {
                object obj = ResourceManager.GetObject("digit_4", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap digit_5 {
            get {
                object obj = ResourceManager.GetObject("digit_5", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap digit_6 {
            get {
                object obj = ResourceManager.GetObject("digit_6", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap digit_7 {
            get {
                object obj = ResourceManager.GetObject("digit_7", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap digit_8 {
            get {
                object obj = ResourceManager.GetObject("digit_8", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap digit_9 {
            get {
                object obj = ResourceManager.GetObject("digit_9", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap digit_dot {
            get {
                object obj = ResourceManager.GetObject("digit_dot", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap shiftlight_off {
            get {
                object obj = ResourceManager.GetObject("shiftlight_off", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap shiftlight_on {
            get {
                object obj = ResourceManager.GetObject("shiftlight_on", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
