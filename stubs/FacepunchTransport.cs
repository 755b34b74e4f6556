// Stand-in for the Facepunch (Steam) transport of Netcode, not available here: it only holds the
// Steam ID of the host a client connects to; nothing crosses a network.
using UnityEngine;

namespace Netcode.Transports.Facepunch
{
    public class FacepunchTransport : MonoBehaviour
    {
        public ulong targetSteamId;
    }
}
