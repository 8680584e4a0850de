/*
 * Holds the raw P/Invoke declarations that the public methods of Win32 call. Those wrappers check
 * each return value and throw Win32ApiException on failure. SetLastError = true on each import
 * preserves the native error code, so Marshal.GetLastWin32Error in the wrappers and in the
 * exception constructor reads that code rather than one left by a later call.
 */
using System;
using System.Runtime.InteropServices;

namespace RaldeNia
{
	public partial class Win32
	{
		/// <summary>
		/// Win32 API Imports
		/// </summary>
		internal class _Win32
		{
			#region DEVICE WIN32 API METHODS

			/// <summary>
			/// Returns zero on failure, which the CloseHandle wrapper turns into a
			/// Win32ApiException.
			/// </summary>
			[DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto, EntryPoint = "CloseHandle")]
			internal extern static
				int CloseHandle(IntPtr hObject);

			/// <summary>
			/// CharSet.Auto marshals fileName as Unicode on NT-based Windows. On failure this
			/// returns INVALID_HANDLE_VALUE, which the wrapper detects by comparing with new
			/// IntPtr(-1).
			/// </summary>
			[DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto, EntryPoint = "CreateFile")]
			internal extern static
				IntPtr CreateFile(
					string				fileName,
					DesiredAccess		dwDesiredAccess,
					ShareMode			dwShareMode,
					IntPtr				lpSecurityAttributes,
					CreationDisposition	dwCreationDisposition,
					FlagsAndAttributes	dwFlagsAndAttributes,
					IntPtr				hTemplateFile);

			/// <summary>
			/// The buffers are raw IntPtr, so the caller allocates unmanaged memory big enough for
			/// the IOCTL structures, such as USB_NODE_CONNECTION_INFORMATION, and marshals the
			/// result back itself.
			/// </summary>
			[DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto, EntryPoint = "DeviceIoControl")]
			internal extern static
				int DeviceIoControl(
					IntPtr		hDevice,
					uint		dwIoControlCode,
					IntPtr		lpInBuffer,
					int			nInBufferSize,
					IntPtr		lpOutBuffer,
					int			nOutBufferSize,
					out int		lpBytesReturned,
					IntPtr		lpOverlapped);
 
			[DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto, EntryPoint = "GetDiskFreeSpace")]
			internal extern static
				int GetDiskFreeSpace(
					string	lpRootPathName,
					out int	lpSectorsPerCluster,
					out int	lpBytesPerSector,
					out int	lpNumberOfFreeClusters,
					out int	lpTotalNumberOfClusters);

			/// <summary>
			/// Returns only the low 32 bits of the size. A result of -1 is treated by the wrapper
			/// as failure.
			/// </summary>
			[DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto, EntryPoint = "GetFileSize")]
			internal extern static
				int GetFileSize(
					IntPtr	hFile,
					IntPtr	lpFileSizeHigh);

			/// <summary>
			/// The count is a signed int of milliseconds, so it turns negative after 2^31 ms, about
			/// 24.8 days of uptime.
			/// </summary>
			[DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto, EntryPoint = "GetTickCount")]
			internal extern static
				int GetTickCount();

			[DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto, EntryPoint = "ReadFile")]
			internal extern static
				int ReadFile(
					IntPtr	hFile,
					IntPtr	lpBuffer,
					int		nNumberOfBytesToRead,
					out int	lpNumberOfBytesRead,
					IntPtr	lpOverlapped);

			/// <summary>
			/// Returns the previous mode, which the wrapper passes back so the caller can restore
			/// it afterwards.
			/// </summary>
			[DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto, EntryPoint = "SetErrorMode")]
			internal extern static
				ErrorMode SetErrorMode(
					ErrorMode errorMode);
 
			/// <summary>
			/// Returns the low 32 bits of the new position. The wrapper treats -1 as failure even
			/// though that can be a valid low part when lpDistanceToMoveHigh is used.
			/// </summary>
			[DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto, EntryPoint = "SetFilePointer")]
			internal extern static
				int SetFilePointer(
					IntPtr		hFile,
					int			lDistanceToMove,
					IntPtr		lpDistanceToMoveHigh,
					MoveMethod	dwMoveMethod);

			[DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Auto, EntryPoint = "WriteFile")]
			internal extern static
				int WriteFile(
					IntPtr	hFile,
					IntPtr	lpBuffer,
					int		nNumberOfBytesToWrite,
					out int	lpNumberOfBytesWritten,
					IntPtr	lpOverlapped);

			/// <summary>
			/// A zero handle signals failure.
			/// </summary>
			[DllImport("user32.dll", SetLastError = true, CharSet=CharSet.Auto, EntryPoint = "RegisterDeviceNotification")]
			internal extern static
				IntPtr RegisterDeviceNotification(
					IntPtr	hRecipient,
					IntPtr	notificationFilter,
					uint	flags);

			[DllImport(SETUPAPI_DLL, SetLastError = true, CharSet=CharSet.Auto, EntryPoint = "SetupDiDestroyDeviceInfoList")]
			internal extern static
				int SetupDiDestroyDeviceInfoList(
					IntPtr deviceInfoSet );

			/// <summary>
			/// SP_DEVINFO_DATA is a class, so it is marshalled by reference and filled in place.
			/// Its cbSize must be set first. The wrapper maps ERROR_NO_MORE_ITEMS to false to end
			/// an index loop starting at 0.
			/// </summary>
			[DllImport(SETUPAPI_DLL, SetLastError=true, CharSet=CharSet.Auto, EntryPoint = "SetupDiEnumDeviceInfo")]
			internal extern static
				int SetupDiEnumDeviceInfo(
					IntPtr					deviceInfoSet,
					int						memberIndex,
					SP_DEVINFO_DATA			deviceInfoData);
 
			[DllImport(SETUPAPI_DLL, SetLastError=true, CharSet=CharSet.Auto, EntryPoint = "SetupDiEnumDeviceInterfaces")]
			internal extern static
				int SetupDiEnumDeviceInterfaces(
					IntPtr					deviceInfoSet,
					SP_DEVINFO_DATA			deviceInfoData,
					ref Guid				interfaceClassGuid,
					int						memberIndex,
					SP_DEVICE_INTERFACE_DATA deviceInterfaceData);

			/// <summary>
			/// Returns INVALID_HANDLE_VALUE (-1) on failure.
			/// </summary>
			[DllImport(SETUPAPI_DLL, SetLastError=true, CharSet=CharSet.Auto, EntryPoint = "SetupDiGetClassDevs")]
			internal extern static
				IntPtr SetupDiGetClassDevs(
					ref Guid				classGuid,
					string					enumerator,
					IntPtr					hwndParent,
					ClassDevsFlags			flags);
			
			/// <summary>
			/// The wrapper returns false on ERROR_INSUFFICIENT_BUFFER. A first call with a small or
			/// zero buffer therefore yields requiredSize, and a second call with a buffer of that
			/// size gets the device path.
			/// </summary>
			[DllImport(SETUPAPI_DLL, SetLastError=true, CharSet=CharSet.Auto, EntryPoint = "SetupDiGetDeviceInterfaceDetail")]
			internal extern static
				int SetupDiGetDeviceInterfaceDetail(
					IntPtr						deviceInfoSet,
					SP_DEVICE_INTERFACE_DATA	deviceInterfaceData,
					IntPtr						deviceInterfaceDetailData,
					int							deviceInterfaceDetailDataSize,
					out int						requiredSize,
					SP_DEVINFO_DATA				deviceInfoData);

			[DllImport(SETUPAPI_DLL, SetLastError=true, CharSet=CharSet.Auto, EntryPoint = "SetupDiGetDeviceRegistryProperty")]
			internal extern static
				int SetupDiGetDeviceRegistryProperty(
					IntPtr					deviceInfoSet,
					SP_DEVINFO_DATA			deviceInfoData,
					DeviceRegistryProperty	property,
					out uint				propertyRegDataType,
					IntPtr					propertyBuffer,
					int						propertyBufferSize,
					out int					requiredSize);

			[DllImport("user32.dll", SetLastError = true, CharSet=CharSet.Auto, EntryPoint = "UnregisterDeviceNotification")]
			internal extern static
				int UnregisterDeviceNotification(
					IntPtr	hRecipient);

			#endregion
		}
	}
}
