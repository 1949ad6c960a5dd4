/*
 * Keeps the list of remaining beers and turns a screen-space arrow toward the beer nearest the
 * player.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class BeerUI : MonoBehaviour
{
    [SerializeField] private Text beerLeftText;
    [SerializeField] private Transform arrow;
    [SerializeField] private Camera camera;
    [SerializeField] private Transform playerTransform;

    [SerializeField] private List<Transform> beersList = new List<Transform>();

    public void OnPlayerDrinkBeerInt(int beersLeft)
    {
        beerLeftText.text = beersLeft.ToString();
        // A count below the list size means one beer was drunk, so the nearest one is removed. The
        // initial broadcast, when the count is at or above the list size, removes nothing.
        if (beersLeft < beersList.Count) {
            beersList.Remove(beersList.OrderBy(item => Vector3.Distance(playerTransform.position, item.position)).ToList()[0]);
        }
    }

    public void OnUpdateGameStarted()
    {
        // beersList needs at least one entry, because indexing [0] on an empty sorted list throws.
        Vector3 target = beersList.OrderBy(item => Vector3.Distance(playerTransform.position, item.position)).ToList()[0].position;
        target = camera.WorldToScreenPoint(target) - arrow.position;
        target.z = 0;
        target = target.normalized;

        // The cross product's z sign picks the rotation side from screen-up.
        float angle = Mathf.Rad2Deg * Mathf.Acos(Vector3.Dot(target, Vector3.up));
        // Example: a target straight to the right gives 90° with a cross z of +1, so the arrow's z
        // is set to -90.
        angle =  - Mathf.Sign(Vector3.Cross(target, Vector3.up).z) * angle;

        Vector3 eulerAngles = arrow.localEulerAngles;
        eulerAngles.z = angle;
        arrow.localEulerAngles = eulerAngles;
    }
}
