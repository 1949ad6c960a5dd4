/*
 * One float in a ScriptableObject, so components given the same object share its value.
 */
using UnityEngine;

namespace BralaNia.Scripts.FSUtils.FSGlobalVariables;

public class FSGlobalFloatSO : ScriptableObject
{
    public float value;
}
