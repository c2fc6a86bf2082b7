using UnityEngine;

/// <summary>
/// Base of the scene's one-of-a-kind managers. Instance finds the one live object of T in the
/// scene on first use and keeps it until that object is destroyed.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<T>();
			}

			return instance;
		}
	}
}
