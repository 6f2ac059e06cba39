using System.Collections.Generic;
using UnityEngine;

namespace PlayfabTelvano
{
    /// <summary>
    /// The devices (by SystemInfo.deviceUniqueIdentifier) that are shown test ads.
    /// </summary>
    public class TestingDevicesDataModel : ScriptableObject
    {
        public List<string> DeviceIds = new List<string>();

        public bool IsTestingDevice(string deviceId)
        {
            return DeviceIds.Contains(deviceId);
        }
    }
}
