// Stand-in for the AppsFlyer attribution SDK: it keeps the key and makes this install's id once a key is set.
using UnityEngine;

public static class AppsFlyer
{
	static string id = string.Empty;

	public static void setAppsFlyerKey(string key)
	{
		Debug.Log("AppsFlyer key set");
		if (id == string.Empty)
			id = System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + "-" + System.Random.Shared.NextInt64(1000000000000, 9999999999999);
	}

	public static string getAppsFlyerId() => id;
}
