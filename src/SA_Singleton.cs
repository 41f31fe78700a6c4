/*
 * Base class that gives each MonoBehaviour subclass one instance, found or created on first
 * access. A static flag, set on quit, stops Instance from creating new objects during
 * shutdown.
 */
using System;
using UnityEngine;

public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour {

    static bool applicationIsQuitting = false;

	private static T _instance;

    [Obsolete("instance is deprectaed, plase use Instance instaed")]
	public static T instance
	{
		get
		{
			return Instance;
		}
	}

	public static T Instance
	{
        get
        {

            // Once the application is quitting, this returns null instead of creating a fresh
            // object.
            if (applicationIsQuitting) {
                return null;
            }

			if(_instance == null)
			{
				// Reuses a component of type T already in the scene before creating a new
				// GameObject named after the type.
				_instance = FindObjectOfType(typeof(T)) as T;
				if (_instance == null) 
				{
					_instance = new GameObject().AddComponent<T>();
					_instance.gameObject.name = _instance.GetType().Name;
				}
			}

			return _instance;
        }

	}

    public static bool HasInstance
    {
        get
        {
            return !IsDestroyed;
        }
    }

    public static bool IsDestroyed
    {
        get
        {
            if(_instance == null) {
                return true;
            } else {
                return false;
            }
            
        }
    }


    protected virtual void OnDestroy() {
        if (_instance == this) {
            _instance = null;
        }
    }

    protected virtual void OnApplicationQuit() {
        _instance = null;
        applicationIsQuitting = true;


    }





}
