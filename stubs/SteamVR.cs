// Stand-in for the SteamVR plugin: tracked controllers and their input devices, whose buttons and
// motion the host sets.
using System.Collections.Generic;

using UnityEngine;

public class SteamVR_TrackedObject : MonoBehaviour
{
    public enum EIndex { Hmd, Device1, Device2 }

    public EIndex index;
}

public static class SteamVR_Controller
{
    static readonly Dictionary<int, Device> devices = new Dictionary<int, Device>();

    public static Device Input(int deviceIndex)
    {
        if (!devices.TryGetValue(deviceIndex, out Device device)) devices[deviceIndex] = device = new Device();
        return device;
    }

    public static class ButtonMask
    {
        public const ulong Trigger = 1;
    }

    public class Device
    {
        public ulong pressed;
        public Vector3 velocity, angularVelocity;

        public bool GetPress(ulong buttonMask) => (pressed & buttonMask) != 0;
    }
}

namespace Valve.VR { }
