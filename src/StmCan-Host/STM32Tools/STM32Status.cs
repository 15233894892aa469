/*
 * Declares the board link states, the download message callback and the packet parse states.
 */
namespace TALRENOR
{
    enum STM32Status { Lost, Connecting, Idel, Erase, Flash, Error }

    public delegate void OnDownloadMessage(string action);

    /// Packet parse state
    public enum PS { PS_START, PS_HEAD, PS_PAYLOAD }
}
