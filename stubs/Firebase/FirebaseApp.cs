// Stand-in for the Firebase core (Firebase.FirebaseApp): every dependency is present, so the app is available at once.
using System.Threading.Tasks;

namespace Firebase
{
	public enum DependencyStatus
	{
		Available,
	}

	public enum LogLevel
	{
		Debug,
	}

	public sealed class FirebaseApp
	{
		private static FirebaseApp s_defaultInstance;

		public static LogLevel LogLevel { get; set; }

		public static FirebaseApp DefaultInstance
		{
			get
			{
				if (s_defaultInstance == null)
					s_defaultInstance = new FirebaseApp();
				return s_defaultInstance;
			}
		}

		public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
		{
			return Task.FromResult(DependencyStatus.Available);
		}
	}
}
