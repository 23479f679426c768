/*
 * Shared send and receive helpers for a Steam networking socket transport; each message carries
 * its channel number as a trailing byte.
 */
using System.Runtime.InteropServices;
using Steamworks;
using UnityEngine;

public abstract class NextCommon
{
    protected const int MAX_MESSAGES = 256;
    protected EResult SendSocket(HSteamNetConnection conn, byte[] data, int channelId)
    {
        // Array.Resize makes a new array for the local reference, so the caller's buffer is left
        // as it was; the channel goes in the added last byte.
        System.Array.Resize(ref data, data.Length + 1);

      
        data[data.Length - 1] = (byte)channelId;

        
        // Pinned so the pointer stays valid during the native send, and freed after the call
        // returns.
        GCHandle pinnedArray = GCHandle.Alloc(data, GCHandleType.Pinned);
        nint pData = pinnedArray.AddrOfPinnedObject();

        // Channel 1 is sent with flag 0, unreliable; every other channel is sent with 8, reliable.
        int nChannel = (channelId == 1) ? 0 : 8;
        var res = SteamNetworkingSockets.SendMessageToConnection(conn, pData, (uint)data.Length, nChannel,
            out var _);

        if (res != EResult.k_EResultOK)
        {
            Debug.LogWarning($"Send issue: {res}");
        }
        pinnedArray.Free();

        return res;
    }
    protected (byte[] msg, int ch) ProcessMessage(nint ptrs)
    {
        var netMessage = Marshal.PtrToStructure<SteamNetworkingMessage_t>(ptrs);
        var msg = new byte[netMessage.m_cbSize];
        Marshal.Copy(netMessage.m_pData, msg, 0, netMessage.m_cbSize);
        NativeMethods.SteamAPI_SteamNetworkingMessage_t_Release(ptrs);

        // The message must hold at least the channel byte added by SendSocket; that byte is read
        // and then cut off.
        var ch = msg[msg.Length - 1];
        System.Array.Resize(ref msg, msg.Length - 1);
        return (msg, ch);
    }

    protected NextCommon() { }
}
