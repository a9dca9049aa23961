/*
 * Tracks serial USB devices through WMI. StartListening starts one watcher for new and one for
 * removed Win32_USBControllerDevice instances, then lists the devices already present. Devices
 * whose Service is "FTSER2K" are recorded as USBDevice entries that pair the COM port with a
 * serial parsed from the device ID. On removal, the serial is taken from the event's Dependent
 * path and looked up in that list. If it matches ConnectedDevice, which the caller sets,
 * USBDeviceUnpluggedEvent is raised; intermediate steps are reported through USBDebugMessageEvent.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Management; 

using _123Connection;

namespace _cynoza
{
	/// <summary>
	/// Description of USBDetector.
	/// 
	/// http://www.codeproject.com/vb/net/MyUSBClass.asp
	/// http://www.geekpedia.com/KB37_C_Detecting-when-a-USB-device-is-connected-or-disconnected.html
	/// </summary>
	public class USBDetector
	{
		public delegate void USBDeviceUnplugged(Device pDevice);
		public event USBDeviceUnplugged USBDeviceUnpluggedEvent;
		
		public delegate void USBDebugMessage(string pMessage);
		public event USBDebugMessage USBDebugMessageEvent;
		
		private Device mConnectedDevice;		
		private List<USBDevice> mUSBDevices = new List<USBDevice>();
		
		private ManagementScope mScope;
		
		public USBDetector()
		{
			mScope = new ManagementScope("root\\CIMV2"); //Win32_PnPEntity
			mScope.Options.EnablePrivileges = true;
		}
		
		public void StartListening()
		{	
			WqlEventQuery createQuery;
			
			createQuery = new WqlEventQuery();
			// WithinInterval makes WMI poll for new instances every second, so an arrival can be
			// reported up to about a second late.
			createQuery.EventClassName = "__InstanceCreationEvent";
			createQuery.WithinInterval = new TimeSpan(0, 0, 1);
			createQuery.Condition = "TargetInstance ISA 'Win32_USBControllerDevice' ";
			
			mCreateEventWatcher = new ManagementEventWatcher(mScope, createQuery);
			mCreateEventWatcher.EventArrived += new EventArrivedEventHandler(this.OnEventWatcherDeviceCreated);
			mCreateEventWatcher.Start();
			
			WqlEventQuery deleteQuery = new WqlEventQuery();
			deleteQuery.EventClassName = "__InstanceDeletionEvent";
			deleteQuery.WithinInterval = new TimeSpan(0, 0, 1);
			deleteQuery.Condition = "TargetInstance ISA 'Win32_USBControllerDevice' ";

			mDeleteEventWatcher = new ManagementEventWatcher(mScope, deleteQuery);
			mDeleteEventWatcher.EventArrived += new EventArrivedEventHandler(this.OnEventWatcherDeviceDeleted);
			mDeleteEventWatcher.Start();
			
			// Get existing devices			
			ListDevices();
		}
		private ManagementEventWatcher mDeleteEventWatcher;
		private ManagementEventWatcher mCreateEventWatcher;
		
		/// <summary>
		/// Must follow StartListening, since the watchers are created there; the recorded device
		/// list is kept.
		/// </summary>
		public void StopEventListening()
		{			
			mCreateEventWatcher.EventArrived -= new EventArrivedEventHandler(this.OnEventWatcherDeviceCreated);
			mCreateEventWatcher.Stop();	

			mDeleteEventWatcher.EventArrived -= new EventArrivedEventHandler(this.OnEventWatcherDeviceDeleted);
			mDeleteEventWatcher.Stop();	
		}
		
		/// <summary>
		/// Logs every property of each "FTSER2K" PnP entity and records it with its full
		/// PNPDeviceID as the identifier, where ListDevices records the parsed serial instead.
		/// </summary>
		private void ListPnpDevices()
		{
			ManagementScope scope = new ManagementScope("root\\CIMV2");
			mScope.Options.EnablePrivileges = true;
			
			ObjectQuery objQuery = new ObjectQuery("Select * from Win32_PnPEntity");

			ManagementObjectSearcher objectSearcher = new ManagementObjectSearcher(scope, objQuery);

			foreach (ManagementObject obj in objectSearcher.Get()) {

				if (obj.GetPropertyValue("Service") != null  && obj.GetPropertyValue("Service").ToString()== "FTSER2K") {
					string name = obj.GetPropertyValue("Name").ToString();
					string com = GetCOMPortFromName(name);
					
					string dependent = obj.GetPropertyValue("PNPDeviceID").ToString();
					
					mUSBDevices.Add(new USBDevice(com, dependent));
					InvokeDebugMessageEvent("ListPnpDevices Device: " + name + " at COM port " + com);
					foreach (PropertyData prop in obj.Properties)
					{
						if (prop.Name == "HardwareID") 
						{
							InvokeDebugMessageEvent("\tProperty: HardwareID");
							string[] hardwareIds = (string[])prop.Value;
							foreach (string id in hardwareIds) 
								InvokeDebugMessageEvent("\t\t" + id);
						}
						else
							InvokeDebugMessageEvent("\tProperty: " + prop.Name + " value " + prop.Value);
					}
				}
			}
		}
		
		/// <summary>
		/// Walks each USB controller-to-device association, opens the device named by its Dependent
		/// path, and records and logs those whose Service is "FTSER2K".
		/// </summary>
		private void ListDevices()
		{			
			ManagementScope scope = new ManagementScope("root\\CIMV2");
			mScope.Options.Impersonation = ImpersonationLevel.Impersonate;
					
			ObjectQuery objQuery = new ObjectQuery("Select * from Win32_USBControllerDevice");
			
			ManagementObjectSearcher objectSearcher = new ManagementObjectSearcher(scope, objQuery);
			
			foreach (ManagementObject obj in objectSearcher.Get()) {
				
				// Dependent holds a WMI object path that ManagementObject binds to; the using
				// block disposes the object after each association.
				using (ManagementObject device = new ManagementObject(obj["Dependent"].ToString())) 
				{
					if (device.GetPropertyValue("Service") != null && device.GetPropertyValue("Service").ToString()=="FTSER2K") 
					{						
						string lDeviceId = device.GetPropertyValue("DeviceID").ToString();
						string serial = GetSerialFromDeviceID(lDeviceId);
						string com = GetCOMPortFromName(device.GetPropertyValue("Name").ToString());
						
						InvokeDebugMessageEvent("\nUSBDetector: new device with serial " +serial +" and COM port " + com);

						mUSBDevices.Add(new USBDevice(com, serial));
						
						foreach (PropertyData prop in device.Properties) 
						{
							InvokeDebugMessageEvent("USBDetector Event property: " + prop.Name + " - " + prop.Value);
						}
						
					}
				}
			}
		}
		
		private string[] GetUSBDevicePortNames()
		{
			string[] result = new string[mUSBDevices.Count];
			for (int i=0; i < result.Length; i++) {
				result[i] = mUSBDevices[i].COMPort;
			}
			
			return result;
		}
		
		/// <summary>
		/// Takes the text between the first '(' and the following ')', so "USB Serial Port (COM3)"
		/// gives "COM3"; a name without '(' throws.
		/// </summary>
		private string GetCOMPortFromName(string pName)
		{
			string[] split1 = pName.Split('(');
			string[] split2 = split1[1].Split(')');			
			return split2[0];
		}
		
		private string GetSerialFromDeviceID(string pDeviceID)
		{
			// Takes the part after the first backslash, then its last '+' piece. For example,
			// "FTDIBUS\VID_0403+PID_6001+A1B2C3\0000" gives "A1B2C3", because only the second
			// segment is split.
			string[] split1 = pDeviceID.Split('\\');
			string[] split2 = split1[1].Split('+');
			
			string serial = split2[split2.Length -1];

			serial = ConvertSerialHex(serial);
			
			return serial;
		} 
		
		/// <summary>
		/// Returns the serial unchanged when it has no '&amp;'; otherwise it returns the
		/// pair-swapped text of its hex decoding, or an empty string when the decoding yields no
		/// bytes.
		/// </summary>
		private string ConvertSerialHex(string pSerial)
		{
			if (pSerial.Contains("&"))
			{
				// Convert serial number from HEX 
				// See: http://www.ftdichip.com/Support/Documents/TechnicalNotes/TN_124_FT232BM_Variants.pdf
				byte[] bytes = GetHexStringBytes(pSerial);
				if (bytes.Length > 0)
				{
					return ReverseSerialNumber(Encoding.UTF8.GetString(bytes).Trim());
				}
			}
			else
			{
				return pSerial;
			}
			
			return "";
		}
		
		/// <summary>
		/// Keeps the text after the last backslash and strips double quotes, so for A\B\C1" it
		/// returns C1.
		/// </summary>
		private string GetSerialFromDependent(string pDeviceID)
		{
			string[] split1 = pDeviceID.Split('\\');
			
			string s = split1[split1.Length -1];
			
			s = s.Trim('\"');
			
			return s;
			
		}

		private void OnEventWatcherDeviceCreated(object sender, EventArrivedEventArgs pE)
		{
			
			ManagementBaseObject obj = (ManagementBaseObject)pE.NewEvent["TargetInstance"];
			string dependent = obj["Dependent"].ToString();
			// Only Dependent paths containing this identifier are opened; others are ignored
			// without a message.
			if (dependent.Contains("VID_0403+PID_6001"))
			{
				using (ManagementObject device = new ManagementObject(obj["Dependent"].ToString())) 
				{				
					if (device.GetPropertyValue("Service") != null && device.GetPropertyValue("Service").ToString()=="FTSER2K") 
					{
						string com = GetCOMPortFromName(device.GetPropertyValue("Name").ToString());
						string lDeviceId = device.GetPropertyValue("DeviceID").ToString(); 
						string serial = GetSerialFromDeviceID(lDeviceId);
						
						InvokeDebugMessageEvent("USBDetector: device ADDED with serial " + serial + " and COM port " + com);

						// A re-plugged device is appended again, so the list can hold several
						// entries for one serial, and GetDevice returns the first.
						mUSBDevices.Add(new USBDevice(com, serial));
					}
				}
			}
		}
		
		private void OnEventWatcherDeviceDeleted(object sender, EventArrivedEventArgs pE)
		{			
			ManagementBaseObject obj = (ManagementBaseObject)pE.NewEvent["TargetInstance"];
			
			string dependent = obj["Dependent"].ToString();
			
			// Handle the "Dependent" gracefully
			if(dependent.Contains("VID_0403&PID_6001"))
			{
				// The text after the first '=' is passed on, trimmed, to GetSerialFromDependent.
				string[] split1 = dependent.Split('=');
				string serial = GetSerialFromDependent(split1[1].Trim());
				
				USBDevice device = GetDevice(serial);
				InvokeDebugMessageEvent("USBDetector FTDI device removed : serial "+serial+"\n" +  dependent);
				if (device == null)
				{
					InvokeDebugMessageEvent("USBDetector UNKNOWN FTDI Device deleted " + dependent);
					return;
				}
				// The connected device's serial is upper-cased before the substring test, and the
				// event carries ConnectedDevice rather than the removed entry.
				if (mConnectedDevice != null && device.DeviceId.Contains(mConnectedDevice.SerialNumber.ToUpper()))
				{
					InvokeUSBDeviceUnpluggedEvent(mConnectedDevice);
				}
			}
		}
		
		/// <summary>
		/// Returns the first recorded entry whose identifier contains pSerial as a substring, or
		/// null when none does.
		/// </summary>
		private USBDevice GetDevice(string pSerial)
		{
			foreach (USBDevice device in mUSBDevices) 
			{
				if (device.DeviceId.Contains(pSerial)) 
				{
					return device;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Swaps each pair of characters, so "BADC" becomes "ABCD"; with an odd length the last
		/// pair's second index is out of range.
		/// </summary>
		private string ReverseSerialNumber(string serialNumber) 
		{
			serialNumber = serialNumber.Trim();
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < serialNumber.Length; i += 2) 
			{
				stringBuilder.Append(serialNumber[i + 1].ToString() + serialNumber[i].ToString());
			}
			serialNumber = stringBuilder.ToString();
			
			stringBuilder = null;
			return serialNumber;
		}
		
		/// <summary>
		/// Parses pairs of hex digits into bytes after removing spaces and padding an odd length
		/// with a leading '0', so "ABC" gives 0x0A, 0xBC. Any pair that is not hex makes it return
		/// an empty array.
		/// </summary>
		private static byte[] GetHexStringBytes(string hex)
		{
			try
			{
				if (hex.Contains(""))
				{
					hex = hex.Replace(" ", "");
				}
				if ((hex.Length % 2) == 1)
				{
					hex = "0" + hex;
				}
				
				int numberChars = hex.Length / 2;
				byte[] bytes = new byte[numberChars];
				for (int i = 0; i < numberChars; i++)
				{
					bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
				}
				return bytes;
			}
			catch
			{
				return new byte[0];
			}
		}
		
		private void OnEventWatcherDeviceChanged(object sender, EventArrivedEventArgs pE)
		{
		}
		
		
		/// <summary>
		/// Prints the event properties.
		/// </summary>
		private void PrintEventProperties(EventArrivedEventArgs pE)
		{
			// Only properties that are themselves management objects, such as TargetInstance, are
			// expanded, and their properties go to the console.
			foreach (PropertyData propertyData in pE.NewEvent.Properties)
			{
				ManagementBaseObject managementBaseObject; 
		        
			    if(( managementBaseObject 
					= propertyData.Value as ManagementBaseObject) != null)
			    {
					foreach (PropertyData systemProperty in managementBaseObject.Properties)
			        {
						Console.WriteLine("Event property: {0} - {1}", 
			                                       systemProperty.Name, systemProperty.Value) ;
			        }
			    }                
			}
		}

        /// <summary>
        /// Pairs a COM port with an identifier string: the parsed serial for entries from
        /// ListDevices and arrivals, and the full PNPDeviceID for entries from ListPnpDevices.
        /// </summary>
        private class USBDevice
        {
            private string mCOMPort;
            private string mDeviceId;

            public USBDevice(string pCOMPort, string pDeviceId)
            {
                mCOMPort = pCOMPort;
                mDeviceId = pDeviceId;
            }

            public string DeviceId
            {
                get { return mDeviceId; }
            }

            public string COMPort
            {
                get { return mCOMPort; }
            }
        }

        /// <summary>
        /// Must be set by the caller for unplug events to be raised; it is only read in
        /// OnEventWatcherDeviceDeleted.
        /// </summary>
        public Device ConnectedDevice
		{		
			get 
			{ 
				return mConnectedDevice; 
			}
			set 
			{ 
				mConnectedDevice = value; 
			}
		}

        /// <summary>
        /// Copying the delegate before the null test keeps a handler removed in between from
        /// causing a null invocation.
        /// </summary>
        private void InvokeUSBDeviceUnpluggedEvent(Device pDevice)
		{
            USBDeviceUnplugged handler = USBDeviceUnpluggedEvent;
            if (handler != null)
            {
                handler(pDevice);
            }
		}

		private void InvokeDebugMessageEvent(string pMessage)
		{
		    USBDebugMessage handler = USBDebugMessageEvent;
            if (handler != null)
            {
                handler(pMessage);
            }
		}		
	}
}
