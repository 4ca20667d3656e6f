/*
 * Contract for storing a device id and sending it to the server.
 */
namespace Inspector.Core.Interfaces
{
    public interface IPushService
    {
        void KeepDeviceId (string deviceId);
        void SendDeviceIdToServerIfNeededSafe ();
    }
}
