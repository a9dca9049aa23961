using System.Configuration;

namespace _galreLin.Properties {
    
    internal sealed partial class Settings {
        
        /// <summary>
        /// Mono writes a setting that still holds its default as an empty value, so a string
        /// setting such as versionUrl or logFilename would come back empty after the first save.
        /// Each value is set again first, which has it written as it is.
        /// </summary>
        public override void Save() {
            foreach (SettingsProperty lProperty in this.Properties) {
                this[lProperty.Name] = this[lProperty.Name];
            }
            base.Save();
        }
    }
}
