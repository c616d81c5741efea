// Stands in for Unity's Input: no finger is on the screen and no mouse is present; the location
// service reports the place given by the environment setting UNITY_LOCATION="lat,lon[,alt]", is
// disabled by the user when that setting is absent and fails to start when it names no place.
using System;
using System.Globalization;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4,
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum LocationServiceStatus
	{
		Stopped = 0,
		Initializing = 1,
		Running = 2,
		Failed = 3,
	}

	public struct LocationInfo
	{
		float m_Latitude;
		float m_Longitude;
		float m_Altitude;
		double m_Timestamp;

		internal LocationInfo(float latitude, float longitude, float altitude, double timestamp)
		{
			m_Latitude = latitude;
			m_Longitude = longitude;
			m_Altitude = altitude;
			m_Timestamp = timestamp;
		}

		public float latitude { get { return m_Latitude; } }
		public float longitude { get { return m_Longitude; } }
		public float altitude { get { return m_Altitude; } }
		// The setting gives an exact place, so no accuracy radius is known: 0.
		public float horizontalAccuracy { get { return 0f; } }
		public float verticalAccuracy { get { return 0f; } }
		// Seconds since 1970 when the reading was taken.
		public double timestamp { get { return m_Timestamp; } }
	}

	public class LocationService
	{
		LocationServiceStatus m_Status = LocationServiceStatus.Stopped;
		LocationInfo m_LastData;

		static string Setting { get { return Environment.GetEnvironmentVariable("UNITY_LOCATION"); } }

		public bool isEnabledByUser { get { return !string.IsNullOrEmpty(Setting); } }

		public LocationServiceStatus status { get { return m_Status; } }

		public LocationInfo lastData { get { return m_LastData; } }

		public void Start()
		{
			if (!isEnabledByUser)
			{
				m_Status = LocationServiceStatus.Failed;
				return;
			}
			string[] parts = Setting.Split(',');
			float latitude, longitude, altitude = 0f;
			if (parts.Length < 2 || !float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out latitude)
				|| !float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out longitude)
				|| (parts.Length > 2 && !float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out altitude)))
			{
				m_Status = LocationServiceStatus.Failed;
				return;
			}
			m_LastData = new LocationInfo(latitude, longitude, altitude, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000.0);
			m_Status = LocationServiceStatus.Running;
		}

		public void Stop()
		{
			m_Status = LocationServiceStatus.Stopped;
		}
	}

	public static class Input
	{
		static readonly LocationService s_Location = new LocationService();

		public static LocationService location { get { return s_Location; } }

		public static int touchCount { get { return 0; } }

		public static Touch GetTouch(int index)
		{
			throw new ArgumentException("Index out of bounds.");
		}

		public static Vector3 mousePosition { get { return Vector3.zero; } }

		public static bool multiTouchEnabled { get; set; } = true;
	}
}
