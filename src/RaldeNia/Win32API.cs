using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace RaldeNia
{
	/// <summary>
	/// Exception class for Win32 API exceptions
	/// </summary>
	public class Win32ApiException: Exception
	{
		/// <summary>
		/// Field values are fixed at construction; nothing later updates them.
		/// </summary>
		string	_functionName;
		int		_lastError;

		/// <summary>
		/// Reads the last error code at once, so build this exception straight after the failing
		/// call. Any other call with SetLastError in between overwrites the code. The code only
		/// means something for imports declared with SetLastError = true.
		/// </summary>
		public Win32ApiException(string functionName)
		{
			this._functionName	= functionName;
			this._lastError		= Marshal.GetLastWin32Error();
		}

		public string FunctionName{get{return _functionName;}}
		public int LastError{get{return _lastError;}}
		/// <summary>
		/// Replaces the base message entirely; only the function name and the error code are
		/// reported.
		/// </summary>
		public override string Message {get{return string.Format("Problem occured on call to {0}. Error code: {1}",_functionName,_lastError);}}
	}

	public partial class Win32
	{
		#region CONSTANTS AND STRUCTS

		/// <summary>
		/// nCmdShow value for ShowWindow, e.g. to bring back a window that IsIconic reports as
		/// minimized.
		/// </summary>
		public const uint			SW_RESTORE					= 9;

		/// <summary>
		/// The DBT message types below arrive as wParam of this message.
		/// </summary>
		public const int			WM_DEVICECHANGE				= 0x0219; //537

		// DBT msg type
		public const int			DBT_DEVICEARRIVAL			= 0x8000;  // system detected a new device
		public const int			DBT_DEVICEQUERYREMOVE		= 0x8001;  // wants to remove, may fail
		public const int			DBT_DEVICEQUERYREMOVEFAILED	= 0x8002;  // removal aborted
		public const int			DBT_DEVICEREMOVEPENDING		= 0x8003;  // about to remove, still avail.
		public const int			DBT_DEVICEREMOVECOMPLETE	= 0x8004;  // device is gone
		public const int			DBT_DEVICETYPESPECIFIC		= 0x8005;  // type specific event

		// DBT device type
		public const int			DBT_DEVTYP_DEVICEINTERFACE	= 0x00000005; // device interface class
		/// <summary>
		/// These match the device-type field at the start of every DEV_BROADCAST_* header; check it
		/// before reading lParam as a specific struct.
		/// </summary>
		public const int			DBT_DEVTYP_DEVNODE			= 0x00000001; // devnode number
		public const int			DBT_DEVTYP_HANDLE			= 0x00000006; // file system handle
		public const int			DBT_DEVTYP_NET				= 0x00000004; // network resource
		public const int			DBT_DEVTYP_OEM				= 0x00000000; // oem-defined device type
		public const int			DBT_DEVTYP_PORT				= 0x00000003; // serial, parallel
		public const int			DBT_DEVTYP_VOLUME			= 0x00000002; // logical volume

		/// <summary>
		/// Tells RegisterDeviceNotification whether hRecipient is a window handle or a service
		/// status handle.
		/// </summary>
		public const uint			DEVICE_NOTIFY_SERVICE_HANDLE = 0x00000001;
		public const uint			DEVICE_NOTIFY_WINDOW_HANDLE	= 0x00000000;

		/// <summary>
		/// Passed to DeviceIoControl; the in and out buffers must have the layout of the matching
		/// struct below.
		/// </summary>
		public const uint			IOCTL_STORAGE_QUERY_PROPERTY= 0x2D1400;
		public const uint			IOCTL_USB_GET_NODE_CONNECTION_DRIVERKEY_NAME = 0x220420;
		public const uint			IOCTL_USB_GET_NODE_CONNECTION_INFORMATION   = 0x22040C;
		public const uint			IOCTL_USB_GET_NODE_CONNECTION_NAME			= 0x220414;
		public const uint			IOCTL_USB_GET_NODE_INFORMATION				= 0x220408;
		public const uint			IOCTL_USB_GET_ROOT_HUB_NAME					= 0x220408;
		public const uint			IOCTL_GET_HCD_DRIVERKEY_NAME				= 0x220424;

		/// <summary>
		/// The enumeration wrappers treat 259 as the normal end of the list and return false. 122
		/// is how SetupDiGetDeviceInterfaceDetail asks for a bigger buffer.
		/// </summary>
		public const int			ERROR_NO_MORE_ITEMS			= 259;
		public const int			ERROR_INSUFFICIENT_BUFFER	= 122;
		/// <summary>
		/// GetFileSize and SetFilePointer signal failure with all bits set, which reads as -1 in an
		/// int.
		/// </summary>
		public const int			INVALID_FILE_SIZE			= -1;

		/// <summary>
		/// CreateFile and SetupDiGetClassDevs compare against new IntPtr(-1) rather than this int,
		/// so the check holds for both 4-byte and 8-byte handles.
		/// </summary>
		public const int			INVALID_HANDLE_VALUE		= -1;
		public const int			INVALID_SET_FILE_POINTER	= -1;

		// RegisterDeviceNotification
		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
			public class DEV_BROADCAST_DEVICEINTERFACE 
		{
			/// <summary>
			/// dbccSize must hold Marshal.SizeOf of this class before it is copied out for
			/// RegisterDeviceNotification. With CharSet.Auto on NT, dbccName is 256 UTF-16
			/// characters inline.
			/// </summary>
			public int		dbccSize;
			public int		dbccDeviceType;
			public int		dbccReserved;
			public Guid		dbccClassGuid;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=256)] 
			public String	dbccName; 
		}

		[StructLayout(LayoutKind.Sequential)] 
			public class DEV_BROADCAST_VOLUME
		{ 
			public int		dbvhSize; 
			public int		dbcvDeviceType; 
			public int		dbcvReserved;
			/// <summary>
			/// Bit n stands for drive letter 'A' + n: 0x4 is C:, and 0x14 is C: and E:.
			/// </summary>
			public uint		dbcvUnitMask;
			public ushort	dbcvFlags;
		} 

		// SetupDiGetDeviceRegistryProperty property codes
		// (Codes marked as read-only (R) may only be used for
		// SetupDiGetDeviceRegistryProperty)
		//
		// These values should cover the same set of registry properties
		// as defined by the CM_DRP codes in cfgmgr32.h.
		//
		// Note that SPDRP codes are zero based while CM_DRP codes are one based!

		public enum DeviceRegistryProperty: int
		{
			SPDRP_DEVICEDESC                  = (0x00000000), // DeviceDesc (R/W)
			SPDRP_HARDWAREID                  = (0x00000001), // HardwareID (R/W)
			SPDRP_COMPATIBLEIDS               = (0x00000002), // CompatibleIDs (R/W)
			SPDRP_UNUSED0                     = (0x00000003), // unused
			SPDRP_SERVICE                     = (0x00000004), // Service (R/W)
			SPDRP_UNUSED1                     = (0x00000005), // unused
			SPDRP_UNUSED2                     = (0x00000006), // unused
			SPDRP_CLASS                       = (0x00000007), // Class (R--tied to ClassGUID)
			SPDRP_CLASSGUID                   = (0x00000008), // ClassGUID (R/W)
			SPDRP_DRIVER                      = (0x00000009), // Driver (R/W)
			SPDRP_CONFIGFLAGS                 = (0x0000000A), // ConfigFlags (R/W)
			SPDRP_MFG                         = (0x0000000B), // Mfg (R/W)
			SPDRP_FRIENDLYNAME                = (0x0000000C), // FriendlyName (R/W)
			SPDRP_LOCATION_INFORMATION        = (0x0000000D), // LocationInformation (R/W)
			SPDRP_PHYSICAL_DEVICE_OBJECT_NAME = (0x0000000E), // PhysicalDeviceObjectName (R)
			SPDRP_CAPABILITIES                = (0x0000000F), // Capabilities (R)
			SPDRP_UI_NUMBER                   = (0x00000010), // UiNumber (R)
			SPDRP_UPPERFILTERS                = (0x00000011), // UpperFilters (R/W)
			SPDRP_LOWERFILTERS                = (0x00000012), // LowerFilters (R/W)
			SPDRP_BUSTYPEGUID                 = (0x00000013), // BusTypeGUID (R)
			SPDRP_LEGACYBUSTYPE               = (0x00000014), // LegacyBusType (R)
			SPDRP_BUSNUMBER                   = (0x00000015), // BusNumber (R)
			SPDRP_ENUMERATOR_NAME             = (0x00000016), // Enumerator Name (R)
			SPDRP_SECURITY                    = (0x00000017), // Security (R/W, binary form)
			SPDRP_SECURITY_SDS                = (0x00000018), // Security (W, SDS form)
			SPDRP_DEVTYPE                     = (0x00000019), // Device Type (R/W)
			SPDRP_EXCLUSIVE                   = (0x0000001A), // Device is exclusive-access (R/W)
			SPDRP_CHARACTERISTICS             = (0x0000001B), // Device Characteristics (R/W)
			SPDRP_ADDRESS                     = (0x0000001C), // Device Address (R)
			SPDRP_UI_NUMBER_DESC_FORMAT       = (0X0000001D), // UiNumberDescFormat (R/W)

			SPDRP_DEVICE_POWER_DATA            = (0x0000001E), // Device PowerData (R)
			SPDRP_REMOVAL_POLICY               = (0x0000001F), // Removal Policy (R)
			SPDRP_REMOVAL_POLICY_HW_DEFAULT    = (0x00000020), // Hardware Removal Policy (R)
			SPDRP_REMOVAL_POLICY_OVERRIDE      = (0x00000021), // Removal Policy Override (RW)
			SPDRP_INSTALL_STATE                = (0x00000022), // Device Install State (R)
			SPDRP_LOCATION_PATHS               = (0x00000023), // Device Location Paths (R)	
		}

		const string SETUPAPI_DLL = "setupapi.dll"; 

		// READ THIS FIRST!
		// Class uses for interrop structure built by SP_DEVINFO_DATA because .NET does not support pointers, 
		// and SetupDiEnumDeviceInfo must have IntPtr to SP_DEVINFO_DATA as parameter.
		// Based on pinvoke.net signatures.
		[StructLayout(LayoutKind.Sequential)] 
			public class SP_DEVINFO_DATA
		{ 
			/// <summary>
			/// cbSize must be Marshal.SizeOf(typeof(SP_DEVINFO_DATA)) before any SetupDi call uses
			/// the instance. Because of the IntPtr it is 28 in a 32-bit process and 32 in a 64-bit
			/// one. All fields are blittable, so the instance is pinned and the callee's writes
			/// show up in it. A non-blittable field would stop them coming back.
			/// </summary>
			public int		cbSize; 
			public Guid		classGuid;
			public uint		devInst; 
			public IntPtr	reserved; 
		}

		// GUID for device interface
		// Found in dbt.h
		// These are the GUIDs that the USBView SDK sample uses.

		public static string GUID_DEVINTERFACE_USB_DEVICE			= "A5DCBF10-6530-11D2-901F-00C04FB951ED";
		/// <summary>
		/// These are strings; parse them with new Guid(...) to get the ref Guid the SetupDi
		/// wrappers take.
		/// </summary>
		public static string GUID_DEVINTERFACE_USB_HOST_CONTROLLER	= "3ABF6F2D-71C4-462a-8A92-1E6861E6AF27";
		public static string GUID_DEVINTERFACE_USB_HUB				= "f18a0e88-c30c-11d0-8815-00a0c906bed8";

		// GUIDs for accessing USB WMI information
		// Found in 98DDK\src\USB\usbview\wmi.h

		public static string GUID_USB_WMI_STD_DATA					= "4E623B20-CB14-11D1-B331-00A0C959BBD2";
		public static string GUID_USB_WMI_STD_NOTIFICATION			= "4E623B20-CB14-11D1-B331-00A0C959BBD2";

		// Flags controlling what is included in the device information set built
		// by SetupDiGetClassDevs.
		[Flags]
		public enum ClassDevsFlags: int
		{
			DIGCF_DEFAULT         = 0x00000001,  // return only device that is associated with system default device interface, if available.
			DIGCF_PRESENT         = 0x00000002,  // return only devices that are currently present in a system.
			DIGCF_ALLCLASSES      = 0x00000004,  // return a list of installed devices for all device setup classes or all device interface classes.
			DIGCF_PROFILE         = 0x00000008,  // return only devices that are a part of the current hardware profile.
			/// <summary>
			/// Must be set when classGuid is a device interface GUID such as the
			/// GUID_DEVINTERFACE_* values; otherwise the GUID is taken as a setup class.
			/// </summary>
			DIGCF_DEVICEINTERFACE = 0x00000010   // return devices that support device interfaces for the specified device interface classes.    
		}

		// ACCESS FLAGS

		[Flags]
		public enum DesiredAccess: uint
		{
			GENERIC_READ	= 0x80000000,
			GENERIC_WRITE	= 0x40000000
		}

		[Flags]
		public enum ShareMode: uint
		{
			FILE_DO_NOT_SHARE   = 0x0,
			FILE_SHARE_READ		= 0x1,			
			FILE_SHARE_WRITE	= 0x2
		}

		public enum CreationDisposition: uint
		{
			CREATE_ALWAYS		= 2,
			OPEN_EXISTING		= 3
		}

		[Flags]
		public enum FlagsAndAttributes: uint
		{
			FILE_ATTRIBUTE_NONE		= 0x0,	
			FILE_ATTRIBUTE_NORMAL	= 0x80,	
			FILE_FLAG_WRITE_THROUGH	= 0x80000000,		
			/// <summary>
			/// With NO_BUFFERING, file offsets, transfer lengths and buffer addresses must be
			/// multiples of the sector size. GetDiskFreeSpace reports bytes per sector.
			/// </summary>
			FILE_FLAG_NO_BUFFERING	= 0x20000000
		}

		public enum MoveMethod: uint
		{
			FILE_BEGIN		= 0,
			FILE_CURRENT	= 1,
			FILE_END		= 2
		}

		// SetupDiGetDeviceInterfaceDetail needs SP_DEVICE_INTERFACE_DATA filled 
		// with previous SetupDiEnumDeviceInterfaces (use on SP_DEVINFO_DATA as parameter).

		[StructLayout(LayoutKind.Sequential)] 
			public class SP_DEVICE_INTERFACE_DATA    
		{
			/// <summary>
			/// Same rule as SP_DEVINFO_DATA: set cbSize first. It is 28 on 32-bit and 32 on 64-bit.
			/// </summary>
			public int		cbSize; 
			public Guid		interfaceClassGuid;
			public uint		flags; 
			public IntPtr	reserved; 
		}

		// SetupDiGetDeviceInterfaceDetail return structure containing the device path 
		// to be used by CreateFile to read/write to the device. Only the cbsize parameter 
		// is filled by the call.
		// Directly from pinvoke.net signatures.
		[StructLayout(LayoutKind.Sequential)] 
			public class SP_DEVICE_INTERFACE_DETAIL_DATA	 
		{
			/// <summary>
			/// In the unmanaged buffer, cbSize holds the size of the fixed header only, not the
			/// size of the whole buffer.
			/// </summary>
			public int		cbSize;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=128)] 
			public string	devicePath; 
		}

		// IOCTL_USB_GET_NODE_INFORMATION
		// Uses USB_NODE_INFORMATION to describe node on device tree.
		// Use IOCTL_USB_GET_NODE_INFORMATION.

		[StructLayout(LayoutKind.Sequential, Pack=1)] 
			public class	USB_NODE_INFORMATION
		{
			/// <summary>
			/// Pack=1 keeps wHubCharacteristics at offset 7; natural alignment would move it to 8
			/// and shift every later field. The marshaled size is 76 bytes.
			/// </summary>
			public uint		nodeType;
			public byte		bDescriptorLength;
			public byte		bDescriptorType;
			public byte		bNumberOfPorts;
			public ushort	wHubCharacteristics;
			public byte		bPowerOnToPowerGood;
			public byte		bHubControlCurrent;
			[MarshalAs(UnmanagedType.ByValArray,SizeConst=64,ArraySubType=UnmanagedType.U1)] 
			public Byte[]	bRemoveAndPowerMask;
			public byte		hubIsBusPowered;
		}

		// IOCTL_USB_GET_NODE_CONNECTION_INFORMATION
		// Uses USB_NODE_CONNECTION_INFORMATION to pass information about device connection.
		// Pipelist assumes 15 pipes for device.
		[StructLayout(LayoutKind.Sequential, Pack=1)] 
			public class USB_NODE_CONNECTION_INFORMATION
		{
			/// <summary>
			/// Pack=1 keeps deviceAddress at offset 25 instead of 26. Offsets 4 to 21 (bLength
			/// through bNumConfigurations) hold the 18-byte USB device descriptor. With the
			/// 352-byte pipeList the whole struct is 387 bytes.
			/// </summary>
			public int		connectionIndex;
			public byte		bLength;
			public byte		bDescriptorType;
			public ushort	bcdUSB;
			public byte		bDeviceClass;
			public byte		bDeviceSubClass;
			public byte		bDeviceProtocol;
			public byte		bMaxPacketSize0;
			public ushort	idVendor;
			public ushort	idProduct;
			public ushort	bcdDevice;
			public byte		iManufacturer;
			public byte		iProduct;
			public byte		iSerialNumber;
			public byte		bNumConfigurations;
			public byte		currentConfigurationValue;
			public byte		lowSpeed;
			public byte		deviceIsHub;
			public ushort	deviceAddress;
			public uint		numberOfOpenPipes;
			public uint		connectionStatus;
			[MarshalAs(UnmanagedType.ByValArray,SizeConst=352,ArraySubType=UnmanagedType.U1)]
			public byte[]	pipeList;
		}

		// IOCTL_USB_GET_NODE_CONNECTION_NAME
		// Use USB_NODE_CONNECTION_NAME to pass Hub name and port.
		// Must alloc enough room for UnicodeString

		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)] 
			public class USB_NODE_CONNECTION_NAME
		{
			public int connectionIndex;
			public int actualLength;

			/// <summary>
			/// SizeConst counts the terminator, so at most 127 characters come back. actualLength
			/// reports the bytes the driver needed.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=128)] 
			public string nodeName;
		}

		// IOCTL_USB_GET_ROOT_HUB_NAME
		// Use USB_ROOT_HUB_NAME to store the root hub name.

		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)] 
			public class USB_ROOT_HUB_NAME
		{
			public int actualLength;

			/// <summary>
			/// Same 128-character limit, terminator included.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=128)] 
			public string rootHubName;
		}

		// IOCTL_USB_GET_HCD_DRIVERKEY_NAME
		// Use USB_HCD_DRIVERKEY_NAME to store driver keyname of host controller.
		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)] 
			public class USB_HCD_DRIVERKEY_NAME
		{
			public int		actualLength;

			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=128)] 
				public string driverKeyName;
		}

		// IOCTL_USB_GET_NODE_CONNECTION_DRIVERKEY_NAME
		// Use USB_NODE_CONNECTION_DRIVERKEY_NAME to store hub index and driver keyname 
		// for every hub node connection.

		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode, Pack=1)] 
			public class USB_NODE_CONNECTION_DRIVERKEY_NAME
		{
			/// <summary>
			/// Unicode is explicit, so the buffer is 256 bytes on every platform. connectionIndex
			/// selects the hub port to query.
			/// </summary>
			public int		connectionIndex;
			public int		actualLength;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=128)]
				public string driverKeyName;
		}
 

		[StructLayout(LayoutKind.Sequential)] 
		public class DeviceProperty
		{
			/// <summary>
			/// At most 255 characters fit; a longer property is cut off.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=256)] 
			public String	property; 
		}

		// IOCTL_STORAGE_QUERY_PROPERTY
		// INPUT:
		//			Use STORAGE_PROPERTY_QUERY asking for StorageDeviceProperty (0)
		//			and PropertyStandardQuery (0).
		// OUTPUT:
		//			STORAGE_DEVICE_DESCRIPTOR describing the storage device.

		public enum STORAGE_PROPERTY_ID: int
		{
			StorageDeviceProperty	= 0,
			StorageAdapterProperty	= 1,
			StorageDeviceIdProperty	= 2
		}

		public enum STORAGE_QUERY_TYPE: int
		{
			PropertyStandardQuery	= 0,
			PropertyExistsQuery		= 1,
			PropertyMaskQuery		= 2,
			PropertyQueryMaxDefined	= 3
		}

		public enum STORAGE_BUS_TYPE: int
		{
			BusTypeUnknown		= 0x00,
			BusTypeScsi			= 0x01,
			BusTypeAtapi		= 0x02,
			BusTypeAta			= 0x03,
			BusType1394			= 0x04,
			BusTypeSsa			= 0x05,
			BusTypeFibre		= 0x06,
			BusTypeUsb			= 0x07,
			BusTypeRAID			= 0x08,
			BusTypeMaxReserved	= 0x7F
		}

		[StructLayout(LayoutKind.Sequential)] 
			public class STORAGE_PROPERTY_QUERY
		{
			/// <summary>
			/// Marshals to 12 bytes: two 4-byte enums and one byte, padded to 4-byte alignment.
			/// Zero and zero ask for a STORAGE_DEVICE_DESCRIPTOR.
			/// </summary>
			public STORAGE_PROPERTY_ID	PropertyId;
			public STORAGE_QUERY_TYPE	QueryType;
			[MarshalAs(UnmanagedType.ByValArray,SizeConst=1,ArraySubType=UnmanagedType.U1)]
			public byte[]				AdditionalParameters = new byte[1];
		}

		[StructLayout(LayoutKind.Sequential)] 
			public class STORAGE_DEVICE_DESCRIPTOR
		{
			/// <summary>
			/// The fixed part ends at byte 36. Each *Offset counts from the start of the
			/// descriptor, so offset 40 is RawDeviceProperties[4]. An offset of zero means the
			/// string was not reported.
			/// </summary>
			public uint				Version;
			public int				Size;
			public byte				DeviceType;
			public byte				DeviceTypeModifier;
			public byte				RemovableMedia;
			public byte				CommandQueueing;
			public uint				VendorIdOffset;
			public uint				ProductIdOffset;
			public uint				ProductRevisionOffset;
			public uint				SerialNumberOffset;
			public STORAGE_BUS_TYPE	BusType;
			public uint				RawPropertiesLength;
			[MarshalAs(UnmanagedType.ByValArray,SizeConst=512,ArraySubType=UnmanagedType.U1)]
			public byte[]			RawDeviceProperties = new byte[512];
		}

		public struct RECT
		{
			/// <summary>
			/// Same four-int layout as the Win32 RECT; right and bottom are exclusive edges.
			/// </summary>
			public int left;
			public int top;
			public int right;
			public int bottom;

			public RECT(Rectangle rect)
			{
				left	= rect.Left;
				top		= rect.Top;
				right	= rect.Right;
				bottom	= rect.Bottom;
			}

			public RECT(Point pos,Size size)
			{
				left	= pos.X;
				top		= pos.Y;
				// Example: Point(10,20) and Size(30,40) give 10,20,40,60, and ToRectangle turns
				// that back into width 30, height 40.
				right	= pos.X + size.Width;
				bottom	= pos.Y + size.Height;
			}

			public Rectangle ToRectangle()
			{
				return new Rectangle(left,top,right-left,bottom-top);
			}
		}

		public enum ScrollBar: int
		{
			SB_HORZ		= 0,
			SB_VERT		= 1,
			SB_CTL		= 2,
			SB_BOTH		= 3
		}

		[Flags]
		public enum ScrollWindowExFlags: int
		{
			SW_ERASE			= 0x0004,
			SW_INVALIDATE		= 0x0002,
			SW_SCROLLCHILDREN	= 0x0001
		}
		
		public enum EnableScrollBarFlags: int
		{
			ESB_ENABLE_BOTH		= 0x0000,
			ESB_DISABLE_LTUP	= 0x0001,
			ESB_DISABLE_RTDN	= 0x0002,
			ESB_DISABLE_BOTH	= 0x0003
		}

		// Flags returned by SetErrorMode and submitted to SetErrorMode.
		public enum ErrorMode: int
		{
			SEM_FAILCRITICALERRORS      = 0x0001,
			SEM_NOALIGNMENTFAULTEXCEPT  = 0x0004,
			SEM_NOGPFAULTERRORBOX       = 0x0002,
			SEM_NOOPENFILEERRORBOX      = 0x8000,
			SEM_SYSTEMDEFAULT           = 0x0000
		}
		
		// Windows' GetSystemMetrics flags.
		public enum SystemMetricsIndex: int
		{
			SM_CXSCREEN				=  0, //GetSystemMetrics Codes
			SM_CYSCREEN				=  1,
			SM_CXVSCROLL			=  2,
			SM_CYHSCROLL			=  3,
			SM_CYCAPTION			=  4,
			SM_CXBORDER				=  5,
			SM_CYBORDER				=  6,
			SM_CXDLGFRAME			=  7,
			SM_CYDLGFRAME			=  8,
			SM_CYVTHUMB				=  9,
			SM_CXHTHUMB				= 10,
			SM_CXICON				= 11,
			SM_CYICON				= 12,
			SM_CXCURSOR				= 13,
			SM_CYCURSOR				= 14,
			SM_CYMENU				= 15,
			SM_CXFULLSCREEN			= 16,
			SM_CYFULLSCREEN			= 17,
			SM_CYKANJIWINDOW		= 18,
			SM_MOUSEPRESENT			= 19,
			SM_CYVSCROLL			= 20,
			SM_CXHSCROLL			= 21,
			SM_DEBUG				= 22,
			SM_SWAPBUTTON			= 23,
			SM_RESERVED1			= 24,
			SM_RESERVED2			= 25,
			SM_RESERVED3			= 26,
			SM_RESERVED4			= 27,
			SM_CXMIN				= 28,
			SM_CYMIN				= 29,
			SM_CXSIZE				= 30,
			SM_CYSIZE				= 31,
			SM_CXFRAME				= 32,
			SM_CYFRAME				= 33,
			SM_CXMINTRACK			= 34,
			SM_CYMINTRACK			= 35,
			SM_CXDOUBLECLK			= 36,
			SM_CYDOUBLECLK			= 37,
			SM_CXICONSPACING		= 38,
			SM_CYICONSPACING		= 39,
			SM_MENUDROPALIGNMENT	= 40,
			SM_PENWINDOWS			= 41,
			SM_DBCSENABLED			= 42,
			SM_CMOUSEBUTTONS		= 43,
		}

		#endregion

		#region WIN32 API METHODS

		/// <summary>
		/// The user32 imports have no SetLastError and no wrapper, so failure shows only in their
		/// return value.
		/// </summary>
		[DllImport("user32.dll", EntryPoint="EnableScrollBar")]
		public static extern int EnableScrollBar(IntPtr hWnd,ScrollBar wSBFlags,EnableScrollBarFlags wArrows);

		[DllImport("user32.dll", EntryPoint="GetSystemMetrics")]
		public static extern int GetSystemMetrics(SystemMetricsIndex index);

		[DllImport("user32.dll", EntryPoint="IsIconic")]
		public static extern int IsIconic(IntPtr hWnd);

		[DllImport("user32.dll", EntryPoint="MessageBeep")]
		public static extern int MessageBeep(int uType);

		[DllImport("user32.dll", EntryPoint="ScrollWindow")]
		private static extern int ScrollWindowNative(IntPtr hWnd,int xAmount,int yAmount,IntPtr lpRect,ref RECT rect);

		public static int ScrollWindow(IntPtr hWnd,int xAmount,int yAmount,IntPtr lpRect,ref System.Drawing.Rectangle rect)
		{
			RECT clip = new RECT(rect);
			return ScrollWindowNative(hWnd,xAmount,yAmount,lpRect,ref clip);
		}

		/// <summary>
		/// prcUpdate receives the area the scroll invalidated.
		/// </summary>
		[DllImport("user32.dll", EntryPoint="ScrollWindowEx")]
		public static extern int ScrollWindowEx(IntPtr hWnd,int dx,int dy,ref RECT prcScroll,ref RECT prcClip,IntPtr hrgnUpdate,out RECT prcUpdate,ScrollWindowExFlags flags);

		[DllImport("user32.dll", EntryPoint="SetForegroundWindow")]
		public static extern int SetForegroundWindow(IntPtr hWnd);

		[DllImport("user32.dll", EntryPoint="ShowScrollBar")]
		public static extern int ShowScrollBar(IntPtr hWnd,int wBar,int bShow);

		[DllImport("user32.dll", EntryPoint="ShowWindow")]
		public static extern int ShowWindow(IntPtr hWnd,uint nCmdShow);

		[DllImport("user32.dll", EntryPoint="UpdateWindow")]
		public static extern int UpdateWindow(IntPtr hWnd);

		#endregion

		#region WIN32 API DEVICE METHODS

		/// <summary>
		/// Throws on failure; close each handle exactly once.
		/// </summary>
		public static void CloseHandle(IntPtr hObject)
		{
			if(_Win32.CloseHandle(hObject) == 0)
			{
				throw new Win32ApiException("CloseHandle");
			}
		}

		public static IntPtr CreateFile(
			string				fileName,
			DesiredAccess		dwDesiredAccess,
			ShareMode			dwShareMode,
			IntPtr				lpSecurityAttributes,
			CreationDisposition	dwCreationDisposition,
			FlagsAndAttributes	dwFlagsAndAttributes,
			IntPtr				hTemplateFile)
		{
			IntPtr	file	= _Win32.CreateFile(
								fileName,
								dwDesiredAccess,
								dwShareMode,
								lpSecurityAttributes,
								dwCreationDisposition,
								dwFlagsAndAttributes,
								hTemplateFile);

			// CreateFile reports failure with INVALID_HANDLE_VALUE, not zero.
			if(file == new IntPtr(-1))
			{
				throw new Win32ApiException("CreateFile");
			}

			return file;
		}

		/// <summary>
		/// lpBytesReturned tells how much of lpOutBuffer is valid. The buffers are unmanaged memory
		/// that the caller owns and must keep alive for the whole call.
		/// </summary>
		public static void DeviceIoControl(
			IntPtr		hDevice,
			uint		dwIoControlCode,
			IntPtr		lpInBuffer,
			int			nInBufferSize,
			IntPtr		lpOutBuffer,
			int			nOutBufferSize,
			out int		lpBytesReturned,
			IntPtr		lpOverlapped)
		{
			if(_Win32.DeviceIoControl(
				hDevice,
				dwIoControlCode,
				lpInBuffer,
				nInBufferSize,
				lpOutBuffer,
				nOutBufferSize,
				out lpBytesReturned,
				lpOverlapped)==0)
			{
				throw new Win32ApiException("DeviceIoControl");
			}
		}

		/// <summary>
		/// Multiply in long: 8 sectors of 512 bytes is 4096 bytes per cluster, and 1,000,000
		/// clusters is 4,096,000,000 bytes, which is more than int.MaxValue.
		/// </summary>
		public static void GetDiskFreeSpace(
			string	lpRootPathName,
			out int lpSectorsPerCluster,
			out int lpBytesPerSector,
			out int lpNumberOfFreeClusters,
			out int lpTotalNumberOfClusters)
		{
			if(_Win32.GetDiskFreeSpace(
				lpRootPathName,
				out lpSectorsPerCluster,
				out lpBytesPerSector,
				out lpNumberOfFreeClusters,
				out lpTotalNumberOfClusters) == 0)
			{
				throw new Win32ApiException("GetDiskFreeSpace");
			}
		}

		/// <summary>
		/// Returns the low 32 bits. The high part goes through lpFileSizeHigh when it points to an
		/// int.
		/// </summary>
		public static int GetFileSize(
			IntPtr	hFile,
			IntPtr	lpFileSizeHigh)
		{
			int	ret	= _Win32.GetFileSize(hFile, lpFileSizeHigh);
			if(ret == INVALID_FILE_SIZE)
			{
				throw new Win32ApiException("GetFileSize");
			}
			return ret;
		}

		/// <summary>
		/// Milliseconds since boot in an int. It turns negative after 2^31 ms, about 24.8 days, so
		/// measure intervals by subtracting two counts.
		/// </summary>
		public static int GetTickCount()
		{
			return _Win32.GetTickCount();
		}

		public static void ReadFile(
			IntPtr	hFile,
			IntPtr	lpBuffer,
			int		nNumberOfBytesToRead,
			out int	lpNumberOfBytesRead,
			IntPtr	lpOverlapped)
		{
			if(_Win32.ReadFile(
				hFile,
				lpBuffer,
				nNumberOfBytesToRead,
				out lpNumberOfBytesRead,
				lpOverlapped)==0)
			{
				throw new Win32ApiException("ReadFile");
			}
		}

		/// <summary>
		/// notificationFilter points to an unmanaged copy of a DEV_BROADCAST_* struct. Keep the
		/// returned handle for UnregisterDeviceNotification.
		/// </summary>
		public static IntPtr RegisterDeviceNotification(
			IntPtr	hRecipient,
			IntPtr	notificationFilter,
			uint	flags)
		{
			IntPtr h	= _Win32.RegisterDeviceNotification(hRecipient,notificationFilter,flags);

			if(h == IntPtr.Zero)
			{
				throw new Win32ApiException("RegisterDeviceNotification");
			}

			return h;
		}

		/// <summary>
		/// Returns the previous mode; hand it back here afterwards to restore it.
		/// </summary>
		public static ErrorMode SetErrorMode(ErrorMode errorMode)
		{
			return _Win32.SetErrorMode(errorMode);
		}

		/// <summary>
		/// Returns the low 32 bits of the new position.
		/// </summary>
		public static int SetFilePointer(
			IntPtr		hFile,
			int			lDistanceToMove,
			IntPtr		lpDistanceToMoveHigh,
			MoveMethod	dwMoveMethod)
		{
			int ret	= _Win32.SetFilePointer(hFile, lDistanceToMove, lpDistanceToMoveHigh, dwMoveMethod);
			if(ret == INVALID_SET_FILE_POINTER)
			{
				throw new Win32ApiException("SetFilePointer");
			}
			return ret;
		}

		/// <summary>
		/// Frees a set from SetupDiGetClassDevs; SP_DEVINFO_DATA taken from that set are no longer
		/// valid afterwards.
		/// </summary>
		public static void SetupDiDestroyDeviceInfoList(IntPtr deviceInfoSet )
		{
			if(_Win32.SetupDiDestroyDeviceInfoList(deviceInfoSet)==0)
			{
				throw new Win32ApiException("SetupDiDestroyDeviceInfoList");
			}
		}

		/// <summary>
		/// Call with memberIndex 0, 1, 2 and so on until it returns false. Any error other than
		/// ERROR_NO_MORE_ITEMS throws.
		/// </summary>
		public static bool SetupDiEnumDeviceInfo(
			IntPtr					deviceInfoSet,
			int						memberIndex,
			SP_DEVINFO_DATA			deviceInfoData)
		{
			if(_Win32.SetupDiEnumDeviceInfo(deviceInfoSet,memberIndex,deviceInfoData)!=0)
			{
				return true;
			}
			if(Marshal.GetLastWin32Error() != ERROR_NO_MORE_ITEMS)
			{
				throw new Win32ApiException("SetupDiEnumDeviceInfo");
			}
			return false;
		}

		/// <summary>
		/// Passing null for deviceInfoData enumerates the interfaces of every device in the set.
		/// </summary>
		public static bool SetupDiEnumDeviceInterfaces(
			IntPtr					deviceInfoSet,
			SP_DEVINFO_DATA			deviceInfoData,
			ref Guid				interfaceClassGuid,
			int						memberIndex,
			SP_DEVICE_INTERFACE_DATA deviceInterfaceData)
		{
			if(_Win32.SetupDiEnumDeviceInterfaces(
				deviceInfoSet,
				deviceInfoData,
				ref interfaceClassGuid,
				memberIndex,
				deviceInterfaceData)!=0)
			{
				return true;
			}
			if(Marshal.GetLastWin32Error() != ERROR_NO_MORE_ITEMS)
			{
				throw new Win32ApiException("SetupDiEnumDeviceInterfaces");
			}
			return false;
		}

		public static IntPtr SetupDiGetClassDevs(
			ref Guid				classGuid,
			string					enumerator,
			IntPtr					hwndParent,
			ClassDevsFlags			flags)
		{
			IntPtr	res	= _Win32.SetupDiGetClassDevs(ref classGuid,enumerator,hwndParent,flags);

			if(res == new IntPtr(-1))
			{
				throw new Win32ApiException("SetupDiGetClassDevs");
			}

			return res;
		}

		/// <summary>
		/// Returns false only for ERROR_INSUFFICIENT_BUFFER, with requiredSize filled. Call once to
		/// get the size, allocate that much, then call again.
		/// </summary>
		public static bool SetupDiGetDeviceInterfaceDetail(
			IntPtr						deviceInfoSet,
			SP_DEVICE_INTERFACE_DATA	deviceInterfaceData,
			IntPtr						deviceInterfaceDetailData,
			int							deviceInterfaceDetailDataSize,
			out int						requiredSize,
			SP_DEVINFO_DATA				deviceInfoData)
		{
			if(_Win32.SetupDiGetDeviceInterfaceDetail(
				deviceInfoSet,
				deviceInterfaceData,
				deviceInterfaceDetailData,
				deviceInterfaceDetailDataSize,
				out requiredSize,
				deviceInfoData)!=0)
			{
				return true;
			}
			if(Marshal.GetLastWin32Error() != ERROR_INSUFFICIENT_BUFFER)
			{
				throw new Win32ApiException("SetupDiGetDeviceInterfaceDetail");
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Any failure throws, including a buffer that is too small, so requiredSize cannot be
		/// probed through this wrapper.
		/// </summary>
		public static void SetupDiGetDeviceRegistryProperty(
			IntPtr					deviceInfoSet,
			SP_DEVINFO_DATA			deviceInfoData,
			DeviceRegistryProperty	property,
			out uint				propertyRegDataType,
			IntPtr					propertyBuffer,
			int						propertyBufferSize,
			out int					requiredSize)
		{
			if(_Win32.SetupDiGetDeviceRegistryProperty(
				deviceInfoSet,
				deviceInfoData,
				property,
				out propertyRegDataType,
				propertyBuffer,
				propertyBufferSize,
				out requiredSize) == 0)
			{
				throw new Win32ApiException("SetupDiGetDeviceRegistryProperty");
			}
		}

		/// <summary>
		/// Takes the handle returned by RegisterDeviceNotification, not the window handle.
		/// </summary>
		public static void UnregisterDeviceNotification(
			IntPtr	hRecipient)
		{
			if(_Win32.UnregisterDeviceNotification(hRecipient)==0)
			{
				throw new Win32ApiException("UnregisterDeviceNotification");
			}
		}

		public static void WriteFile(
			IntPtr	hFile,
			IntPtr	lpBuffer,
			int		nNumberOfBytesToWrite,
			out int	lpNumberOfBytesWritten,
			IntPtr	lpOverlapped)
		{
			if(_Win32.WriteFile(
				hFile,
				lpBuffer,
				nNumberOfBytesToWrite,
				out lpNumberOfBytesWritten,
				lpOverlapped)==0)
			{
				throw new Win32ApiException("WriteFile");
			}
		}

		#endregion
	}
}
