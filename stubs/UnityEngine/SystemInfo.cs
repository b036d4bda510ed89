// Stand-in for the Unity engine's UnityEngine.SystemInfo: the machine the program runs on, as a desktop without a GPU.
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public class SystemInfo
	{
		public static string deviceModel
		{
			get { return RuntimeInformation.OSArchitecture + " PC"; }
		}

		// Stable for the machine and user, as Unity's is for the device; a test may set another.
		public static string deviceUniqueIdentifier { get; set; } =
			Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant();

		public static string deviceName
		{
			get { return Environment.MachineName; }
		}

		public static DeviceType deviceType
		{
			get { return DeviceType.Desktop; }
		}

		public static string operatingSystem
		{
			get { return RuntimeInformation.OSDescription; }
		}

		public static string processorType
		{
			get { return RuntimeInformation.ProcessArchitecture.ToString(); }
		}

		public static int processorCount
		{
			get { return Environment.ProcessorCount; }
		}

		// Unknown here.
		public static int processorFrequency
		{
			get { return 0; }
		}

		// Megabytes.
		public static int systemMemorySize
		{
			get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
		}

		// No graphics device: Unity's null device values.
		public static string graphicsDeviceName
		{
			get { return "Null Device"; }
		}

		public static int graphicsMemorySize
		{
			get { return 0; }
		}

		public static int graphicsShaderLevel
		{
			get { return 0; }
		}

		public static bool supportsInstancing
		{
			get { return false; }
		}

		public static bool supportsVibration
		{
			get { return false; }
		}

		// No battery: Unity answers -1 and Unknown.
		public static float batteryLevel
		{
			get { return -1f; }
		}

		public static BatteryStatus batteryStatus
		{
			get { return BatteryStatus.Unknown; }
		}
	}
}
