// Stand-in for UnityEngine.SystemInfo: what the machine running the program reports (no graphics device is used).
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public static class SystemInfo
    {
        /// <summary>Stable for this machine and user, as Unity's is for a device.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }

        public static GraphicsDeviceType graphicsDeviceType
        {
            get { return GraphicsDeviceType.Null; }
        }

        /// <summary>MB of video memory: none, as nothing is drawn.</summary>
        public static int graphicsMemorySize
        {
            get { return 0; }
        }

        public static int processorCount
        {
            get { return Environment.ProcessorCount; }
        }

        /// <summary>MHz, from /proc/cpuinfo where there is one; 0 when unknown, as Unity reports.</summary>
        public static int processorFrequency
        {
            get
            {
                const string cpuInfo = "/proc/cpuinfo";
                if (File.Exists(cpuInfo))
                {
                    foreach (string line in File.ReadLines(cpuInfo))
                    {
                        if (line.StartsWith("cpu MHz", StringComparison.Ordinal))
                        {
                            double mhz;
                            string value = line.Substring(line.IndexOf(':') + 1).Trim();
                            if (double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out mhz))
                            {
                                return (int)mhz;
                            }
                        }
                    }
                }
                return 0;
            }
        }

        /// <summary>MB of memory the process may use.</summary>
        public static int systemMemorySize
        {
            get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
        }
    }
}
