// Stands for Steamworks.NET and its SteamManager sample: the Steam sign-in service (achievements, stats).
// No Steam client runs here, so SteamManager.Initialized stays false and the calls do nothing.

public static class SteamManager {
	public static bool Initialized { get { return false; } }
}

namespace Steamworks {
	public static class SteamUserStats {
		public static bool SetAchievement(string pchName) { return SteamManager.Initialized; }
		public static bool StoreStats() { return SteamManager.Initialized; }
	}

	public static class SteamAPI {
		public static void RunCallbacks() { }
	}
}
