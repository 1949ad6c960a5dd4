/*
 * Event channels: Invoke calls each OnEventRaised listener in subscription order, passing the int
 * where one is given; with no listener, nothing happens.
 */
using System;
using UnityEngine;

namespace BralaNia.Scripts.FSEvents.SO;

public class FSVoidEventSO : ScriptableObject
{
    public event Action OnEventRaised;
    public void Invoke() => OnEventRaised?.Invoke();
}

public class FSIntEventSO : ScriptableObject
{
    public event Action<int> OnEventRaised;
    public void Invoke(int value) => OnEventRaised?.Invoke(value);
}
