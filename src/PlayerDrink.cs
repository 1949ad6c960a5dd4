/*
 * Each drink dims the light and widens a side-to-side roll sway of the player transform.
 */
using UnityEngine;
using DG.Tweening;

public class PlayerDrink : MonoBehaviour
{
    [SerializeField] private Transform playerTransform;
    [SerializeField] private Light light;
    private int drinkLevel = 0;
    private bool rightSideCamera = false;
    [SerializeField] private AudioSource drinkSound;

    public void OnPlayerDrinkBeer()
    {
        drinkLevel++;
        // Integer division means levels 0 to 1 give an intensity of 3, levels 2 to 3 give 2, and
        // level 4 and up give 1.
        light.intensity = Mathf.Clamp(3 - drinkLevel / 2, 1, 3);
        drinkSound.Play();
    }

    private void RotateCamera()
    {
        // Each tween's onComplete starts the next one, so the roll alternates direction by
        // drinkLevel degrees every 1.5 s.
        playerTransform.DOLocalRotate(Vector3.forward * drinkLevel * (rightSideCamera ? 1 : -1), 1.5f).SetRelative().SetEase(Ease.Linear).onComplete += RotateCamera;
        rightSideCamera = !rightSideCamera;
    }

    private void Start()
    {
        light.intensity = 3;
        RotateCamera();
    }
}
