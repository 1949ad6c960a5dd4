/*
 * Once OnClickedStartButton sets started, each Update raises onUpdateGameStarted. OnWin clears the
 * flag, which stops those raises, and then raises onWin.
 */
using BralaNia.Scripts.FSEvents.SO;
using BralaNia.Scripts.FSSingleton;
using UnityEngine;

public class GameLogic : Singleton<GameLogic>
{
    [SerializeField] private FSVoidEventSO onUpdateGameStarted;
    [SerializeField] private FSVoidEventSO onWin;
    private bool started;

    public void OnClickedStartButton()
    {
        started = true;
    }

    private void Update()
    {
        if (started) {
            onUpdateGameStarted.Invoke();
        }
    }

    public void OnWin()
    {
        started = false;
        onWin.Invoke();
    }
}
