// Stand-in for Steamworks.NET and the Steam client, which can't run here: a plain stand-in.
// Lobbies live in this process, and each socket connection is a loopback: what is sent on it
// is queued on it to be received.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Steamworks
{
    public enum EResult
    {
        k_EResultOK = 1,
        k_EResultInvalidParam = 8,
    }

    public enum ELobbyType
    {
        k_ELobbyTypeFriendsOnly = 1,
    }

    public record struct CSteamID(ulong m_SteamID)
    {
        public static explicit operator ulong(CSteamID steamID) => steamID.m_SteamID;
        public static explicit operator CSteamID(ulong value) => new CSteamID(value);
    }

    public record struct HSteamNetConnection(uint m_HSteamNetConnection);

    [StructLayout(LayoutKind.Sequential)]
    public struct SteamNetworkingMessage_t
    {
        public IntPtr m_pData;
        public int m_cbSize;
        public int m_nFlags;
    }

    public struct LobbyCreated_t
    {
        public EResult m_eResult;
        public ulong m_ulSteamIDLobby;
    }

    public class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        private static readonly List<DispatchDelegate> handlers = new List<DispatchDelegate>();

        public static Callback<T> Create(DispatchDelegate func)
        {
            handlers.Add(func);
            return new Callback<T>();
        }

        internal static void Dispatch(T param)
        {
            foreach (DispatchDelegate handler in handlers.ToArray())
            {
                handler(param);
            }
        }
    }

    public static class SteamMatchmaking
    {
        // The local Steam user: a setting of this stand-in, which the start sets.
        public static CSteamID LocalSteamID;

        private static readonly Dictionary<CSteamID, List<CSteamID>> lobbies = new Dictionary<CSteamID, List<CSteamID>>();

        public static void CreateLobby(ELobbyType eLobbyType, int cMaxMembers)
        {
            CSteamID lobby = new CSteamID((ulong)lobbies.Count + 1);
            lobbies[lobby] = new List<CSteamID> { LocalSteamID };
            // Unlike Steam, which reports creation later through SteamAPI.RunCallbacks, this stub
            // dispatches the callback inside CreateLobby, always with success, and ignores the
            // lobby type and member limit.
            Callback<LobbyCreated_t>.Dispatch(new LobbyCreated_t { m_eResult = EResult.k_EResultOK, m_ulSteamIDLobby = (ulong)lobby });
        }

        // What a friend's own Steam client does when the friend joins the lobby.
        public static void FriendJoinsLobby(CSteamID steamIDLobby, CSteamID steamIDFriend)
        {
            lobbies[steamIDLobby].Add(steamIDFriend);
        }

        public static CSteamID GetLobbyMemberByIndex(CSteamID steamIDLobby, int iMember)
        {
            return lobbies.TryGetValue(steamIDLobby, out List<CSteamID> members) && iMember < members.Count ? members[iMember] : new CSteamID(0);
        }
    }

    public static class SteamNetworkingSockets
    {
        private static readonly Dictionary<HSteamNetConnection, Queue<IntPtr>> queues = new Dictionary<HSteamNetConnection, Queue<IntPtr>>();
        private static long messageNumber;

        public static EResult SendMessageToConnection(HSteamNetConnection hConn, IntPtr pData, uint cbData, int nSendFlags, out long pOutMessageNumber)
        {
            pOutMessageNumber = 0;
            // Only handle 0 is refused here, whereas Steam also refuses any handle that names no
            // open connection.
            if (hConn.m_HSteamNetConnection == 0)
            {
                return EResult.k_EResultInvalidParam;
            }
            byte[] data = new byte[cbData];
            Marshal.Copy(pData, data, 0, data.Length);
            SteamNetworkingMessage_t message = new SteamNetworkingMessage_t { m_pData = Marshal.AllocHGlobal(data.Length), m_cbSize = data.Length, m_nFlags = nSendFlags };
            Marshal.Copy(data, 0, message.m_pData, data.Length);
            IntPtr pMessage = Marshal.AllocHGlobal(Marshal.SizeOf<SteamNetworkingMessage_t>());
            Marshal.StructureToPtr(message, pMessage, false);
            if (!queues.TryGetValue(hConn, out Queue<IntPtr> queue))
            {
                queues[hConn] = queue = new Queue<IntPtr>();
            }
            queue.Enqueue(pMessage);
            pOutMessageNumber = ++messageNumber;
            return EResult.k_EResultOK;
        }

        public static int ReceiveMessagesOnConnection(HSteamNetConnection hConn, IntPtr[] ppOutMessages, int nMaxMessages)
        {
            int count = 0;
            // An unknown handle gives 0 here, where Steam returns -1.
            if (queues.TryGetValue(hConn, out Queue<IntPtr> queue))
            {
                while (count < nMaxMessages && queue.Count > 0)
                {
                    ppOutMessages[count++] = queue.Dequeue();
                }
            }
            return count;
        }
    }

    public static class NativeMethods
    {
        public static void SteamAPI_SteamNetworkingMessage_t_Release(IntPtr pMessage)
        {
            Marshal.FreeHGlobal(Marshal.PtrToStructure<SteamNetworkingMessage_t>(pMessage).m_pData);
            Marshal.FreeHGlobal(pMessage);
        }
    }
}
