// Stand-in for the mobile ad service (UnityEngine.Advertisements): there is no network and never an
// ad ready; only a test's own call to MakeReady gives one.
namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		static bool ready;

		public static bool isInitialized { get; private set; }

		public static void Initialize (string gameId) { isInitialized = true; }

		public static bool IsReady () { return ready; }

		/// <summary>Shows the ready ad (recorded in the log); it is used up.</summary>
		public static void Show ()
		{
			if (!ready) return;
			ready = false;
			Debug.Log ("[Ad] shown");
		}

		/// <summary>For a test only: makes one ad ready.</summary>
		public static void MakeReady () { ready = true; }
	}
}
