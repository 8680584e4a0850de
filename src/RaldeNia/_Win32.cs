/*
 * Declares raw Win32 entry points from kernel32, user32 and setupapi for file and device I/O, disk
 * geometry, device enumeration and device-change notification, using enum and structure types from
 * the Win32 class. Each function returns the native result unchanged, so callers must check for a
 * zero or invalid-handle result themselves and, where SetLastError is set, read the cause with
 * Marshal.GetLastWin32Error.
 */
using System;
using System.Runtime.InteropServices;

namespace RaldeNia
{
	internal class _Win32
	{
		[DllImport("kernel32.dll", SetLastError = true)]
		internal static extern int CloseHandle(IntPtr hObject);

		/// <summary>
		/// CharSet.Auto binds to CreateFileW on NT-based Windows; failure returns
		/// INVALID_HANDLE_VALUE (-1), not zero, and a valid handle must be released with
		/// CloseHandle.
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		internal static extern IntPtr CreateFile(
			string fileName,
			Win32.DesiredAccess dwDesiredAccess,
			Win32.ShareMode dwShareMode,
			IntPtr lpSecurityAttributes,
			Win32.CreationDisposition dwCreationDisposition,
			Win32.FlagsAndAttributes dwFlagsAndAttributes,
			IntPtr hTemplateFile);

		[DllImport("kernel32.dll", SetLastError = true)]
		internal static extern int DeviceIoControl(
			IntPtr hDevice,
			UInt32 dwIoControlCode,
			IntPtr lpInBuffer,
			Int32 nInBufferSize,
			IntPtr lpOutBuffer,
			Int32 nOutBufferSize,
			out Int32 lpBytesReturned,
			IntPtr lpOverlapped);

		[DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		internal static extern int GetDiskFreeSpace(
			string lpRootPathName, 
			out Int32 lpSectorsPerCluster, 
			out Int32 lpBytesPerSector,
			out Int32 lpNumberOfFreeClusters,
			out Int32 lpTotalNumberOfClusters);

		/// <summary>
		/// With IntPtr.Zero for the high word only the low 32 bits come back; failure returns
		/// 0xFFFFFFFF, which reads as -1 in Int32.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError = true)]
		internal static extern Int32 GetFileSize(IntPtr hFile, IntPtr lpFileSizeHigh);

		/// <summary>
		/// Milliseconds since boot as an Int32, which turns negative after about 24.8 days and
		/// wraps after about 49.7.
		/// </summary>
		[DllImport("kernel32.dll")]
		internal static extern Int32 GetTickCount();

		/// <summary>
		/// lpBuffer points to unmanaged memory the caller owns, at least nNumberOfBytesToRead bytes
		/// long; IntPtr.Zero for lpOverlapped makes the read synchronous.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError = true)]
		internal static extern int ReadFile(
			IntPtr hFile,
			IntPtr lpBuffer,
			Int32 nNumberOfBytesToRead,
			out Int32 lpNumberOfBytesRead, 
			IntPtr lpOverlapped);

		[DllImport("user32.dll", SetLastError = true)]
		internal static extern IntPtr RegisterDeviceNotification(
			IntPtr hRecipient,
			IntPtr notificationFilter,
			UInt32 flags);

		/// <summary>
		/// Returns the previous mode, so a caller can restore it afterwards.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError = true)]
		internal static extern Win32.ErrorMode SetErrorMode(Win32.ErrorMode errorMode);

		/// <summary>
		/// Returns the low 32 bits of the new position, or -1 on failure.
		/// </summary>
		[DllImport("kernel32.dll", SetLastError = true)]
		internal static extern Int32 SetFilePointer(
			IntPtr hFile,
			Int32 lDistanceToMove,
			IntPtr lpDistanceToMoveHigh,
			Win32.MoveMethod dwMoveMethod);

		[DllImport("setupapi.dll", SetLastError = true)]
		internal static extern int SetupDiDestroyDeviceInfoList(IntPtr deviceInfoSet);

		/// <summary>
		/// Returns zero once memberIndex passes the last device, which ends a loop counting up from
		/// zero.
		/// </summary>
		[DllImport("setupapi.dll", SetLastError = true)]
		internal static extern int SetupDiEnumDeviceInfo(
			IntPtr deviceInfoSet, 
			int memberIndex, 
			Win32.SP_DEVINFO_DATA deviceInfoData);

		[DllImport("setupapi.dll", SetLastError = true)]
		internal static extern int SetupDiEnumDeviceInterfaces(
			IntPtr deviceInfoSet, 
			Win32.SP_DEVINFO_DATA deviceInfoData, 
			ref Guid interfaceClassGuid, 
			int memberIndex, 
			Win32.SP_DEVICE_INTERFACE_DATA deviceInterfaceData);

		/// <summary>
		/// The returned set stays allocated until it is passed to SetupDiDestroyDeviceInfoList.
		/// </summary>
		[DllImport("setupapi.dll", SetLastError = true)]
		internal static extern IntPtr SetupDiGetClassDevs(
			ref Guid classGuid, 
			string enumerator, 
			IntPtr hwndParent, 
			Win32.ClassDevsFlags flags);

		/// <summary>
		/// Usually called first with a null buffer and zero size to learn requiredSize, then again
		/// with a buffer of that size.
		/// </summary>
		[DllImport("setupapi.dll", SetLastError = true)]
		internal static extern int SetupDiGetDeviceInterfaceDetail(
			IntPtr deviceInfoSet, 
			Win32.SP_DEVICE_INTERFACE_DATA deviceInterfaceData,
			IntPtr deviceInterfaceDetailData,
			int deviceInterfaceDetailDataSize,
			out int requiredSize,
			Win32.SP_DEVINFO_DATA deviceInfoData);

		[DllImport("setupapi.dll", SetLastError = true)]
		internal static extern int SetupDiGetDeviceRegistryProperty(
			IntPtr deviceInfoSet, 
			Win32.SP_DEVINFO_DATA deviceInfoData, 
			Win32.DeviceRegistryProperty property, 
			out uint propertyRegDataType, 
			IntPtr propertyBuffer, 
			int propertyBufferSize, 
			out int requiredSize);

		/// <summary>
		/// Takes the handle returned by RegisterDeviceNotification.
		/// </summary>
		[DllImport("user32.dll", SetLastError = true)]
		internal static extern int UnregisterDeviceNotification(IntPtr hRecipient);

		[DllImport("kernel32.dll", SetLastError = true)]
		internal static extern int WriteFile(
			IntPtr hFile,
			IntPtr lpBuffer,
			Int32 nNumberOfBytesToWrite,
			out Int32 lpNumberOfBytesWritten,
			IntPtr lpOverlapped);
	}
}
