// Stand-in for the device's power management: there is no device here to keep awake, so the
// call does nothing. Not the real device code.
namespace Close.Classes
{
    public static class PowerSaving
    {
        public static void DisableDeviceSleep()
        {
        }
    }
}
