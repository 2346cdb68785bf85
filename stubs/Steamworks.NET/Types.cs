// Replaces the Steamworks.NET value types the editor uses: AppId_t, CSteamID, HAuthTicket, GetAuthSessionTicketResponse_t, EResult.
namespace Steamworks
{
    public struct AppId_t
    {
        public uint m_AppId;

        public AppId_t(uint value) { m_AppId = value; }

        public static explicit operator AppId_t(uint value) => new AppId_t(value);
    }

    public struct CSteamID
    {
        public static readonly CSteamID Nil = new CSteamID();

        public ulong m_SteamID;

        public override string ToString() => m_SteamID.ToString();
    }

    public struct HAuthTicket
    {
        public static readonly HAuthTicket Invalid = new HAuthTicket();

        public uint m_HAuthTicket;
    }

    public struct GetAuthSessionTicketResponse_t
    {
        public HAuthTicket m_hAuthTicket;
        public EResult m_eResult;
    }

    public enum EResult
    {
        k_EResultOK = 1,
    }
}
