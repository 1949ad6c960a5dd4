/*
 * Awake stores each new T as the static Instance, replacing any earlier one.
 */
using UnityEngine;

namespace BralaNia.Scripts.FSSingleton;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T Instance { get; private set; }

    protected virtual void Awake()
    {
        Instance = this as T;
    }
}
