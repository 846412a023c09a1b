// Stand-in for the engine's SystemInfo: a device id derived from this machine, stable across runs.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class SystemInfo
    {
        private static string deviceId;

        public static string deviceUniqueIdentifier
        {
            get
            {
                if (deviceId == null)
                {
                    byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                    deviceId = Convert.ToHexString(hash).ToLowerInvariant();
                }
                return deviceId;
            }
        }
    }
}
