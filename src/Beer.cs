/*
 * A pickup that raises the drink event and destroys itself when an object on layer 8 enters its
 * trigger.
 */
using BralaNia.Scripts.FSEvents.SO;
using UnityEngine;

public class Beer : MonoBehaviour
{
    [SerializeField] private FSVoidEventSO onPlayerDrinkBeer;
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer != 8)
        {
            return;
        }

        onPlayerDrinkBeer.Invoke();
        Destroy(gameObject);
    }
}
