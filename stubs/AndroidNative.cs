// Stand-in for the Android native plug-in: local notifications, Facebook and Twitter, each logging what it is asked.
using System.Collections.Generic;
using UnityEngine;

public class SA_Singleton<T> where T : new()
{
	public static T instance { get; } = new T();
	public static T Instance => instance;
}

public class AndroidNotificationManager
{
	public readonly List<(string title, string message, int seconds)> scheduled = new List<(string, string, int)>();

	public void CancelAllLocalNotifications()
	{
		scheduled.Clear();
		Debug.Log("Notifications cancelled");
	}

	public void ScheduleLocalNotification(string title, string message, int seconds)
	{
		scheduled.Add((title, message, seconds));
		Debug.Log("Notification \"" + title + ": " + message + "\" in " + seconds + " s");
	}
}

public class SPFacebook
{
	public void AppRequest(string message) { Debug.Log("Facebook app request: " + message); }
}

public class AndroidTwitterManager
{
	public void Post(string status, Texture2D texture) { Debug.Log("Twitter post: " + status + " with " + texture?.name); }
}
