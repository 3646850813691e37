using UnityEngine;

/// <summary>
/// MonoBehaviour singleton base (sslPatcher). I finds the scene instance, or creates one on a new
/// object named after the type; a second instance destroys itself in Awake.
/// </summary>
public class unitSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance = null;

	public static T I
	{
		get
		{
			if (null == instance)
			{
				instance = FindObjectOfType(typeof(T)) as T;
			}
			if (null == instance)
			{
				GameObject obj = new GameObject(typeof(T).Name);
				instance = obj.AddComponent<T>();
			}
			return instance;
		}
	}

	protected virtual void Awake()
	{
		if (null == instance)
		{
			instance = this as T;
		}
		else if (instance != this)
		{
			Destroy(gameObject);
		}
	}

	protected virtual void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}
}
