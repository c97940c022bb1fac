/// <summary>
/// Exposes the server base address as a public, writable static string.
/// </summary>
public class ServerSettings
{
	public static string DOMAIN = "http://203.0.113.10/gameserver/";
}
