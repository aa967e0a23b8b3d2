// Stand-in for the push notification service: registers a local device token and records the
// settings the game gives it (on/off); it sends nothing.
using System;

namespace Push
{
	public static class PushService
	{
		public static string Token { get; private set; }
		public static bool Enabled { get; private set; }
		public static int EnabledChanges { get; private set; }

		// done(token): the device's push token, made once per run.
		public static void Register(Action<string> done)
		{
			if (Token == null) Token = "local-push-" + Guid.NewGuid().ToString("N");
			if (done != null) done(Token);
		}

		public static void SetEnabled(bool on)
		{
			Enabled = on;
			EnabledChanges++;
		}
	}
}
