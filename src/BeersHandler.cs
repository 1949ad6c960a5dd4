/*
 * Counts the beers left and broadcasts the count at Start and after each drink. It calls OnWin on
 * the GameLogic singleton once the count reaches zero.
 */
using BralaNia.Scripts.FSEvents.SO;
using BralaNia.Scripts.FSSingleton;
using BralaNia.Scripts.FSUtils;
using UnityEngine;

public class BeersHandler : MonoBehaviour
{
    [SerializeField] private int beerNumber;
    [SerializeField] private FSIntEventSO onPlayerDrinkBeerInt;

    private void Start()
    {
        onPlayerDrinkBeerInt.Invoke(beerNumber);
    }

    public void OnPlayerDrinkBeer()
    {
        beerNumber--;
        onPlayerDrinkBeerInt.Invoke(beerNumber);

        if (beerNumber <= 0)
        {
            Singleton<GameLogic>.Instance.OnWin();
        }
    }
}
