// Replaces SteamAPI, Packsize, DllCheck, SteamUser, SteamFriends and Callback<T> of Steamworks.NET.
// Stand-in for a machine where no Steam client runs: Init fails, no user is signed in, no callback ever arrives.
using System;

namespace Steamworks
{
    public static class SteamAPI
    {
        // No Steam client is running: the caller takes its no-Steam path.
        public static bool Init() => false;

        public static void Shutdown() { }

        // Without a client no result is ever queued, so there is nothing to hand to the registered callbacks.
        public static void RunCallbacks() { }

        // Only a running Steam client can start the app again through Steam.
        public static bool RestartAppIfNecessary(AppId_t unOwnAppID) => false;
    }

    // The stand-in has no native Steam binaries whose packing or version could differ.
    public static class Packsize
    {
        public static bool Test() => true;
    }

    public static class DllCheck
    {
        public static bool Test() => true;
    }

    public static class SteamUser
    {
        public static CSteamID GetSteamID() => CSteamID.Nil;

        // No signed-in user: no ticket is written.
        public static HAuthTicket GetAuthSessionTicket(byte[] pTicket, int cbMaxTicket, out uint pcbTicket)
        {
            pcbTicket = 0;
            return HAuthTicket.Invalid;
        }
    }

    public static class SteamFriends
    {
        public static string GetPersonaName() => "";
    }

    public sealed class Callback<T> where T : struct
    {
        private readonly Action<T> func;

        private Callback(Action<T> func) { this.func = func; }

        public static Callback<T> Create(Action<T> func) => new Callback<T>(func);
    }
}
