/*
 * Drives a NavMesh bear that chases and attacks the player. OnClickedStartButton must run first,
 * because it caches the Animator that Attack uses and starts two self-restarting coroutines: one
 * re-aims the agent at the player every 0.2 s, and one may halt it every 3 s. The attacked and
 * randomStop flags are shared across these paths, so the agent stops chasing during an attack or a
 * stop.
 */
using System.Collections;
using System.Collections.Generic;
using BralaNia.Scripts.FSEvents.SO;
using UnityEngine;
using UnityEngine.AI;

public class AI : MonoBehaviour
{
    [SerializeField] private Transform playerTransform;
    [SerializeField] private NavMeshAgent agent;
    [SerializeField] private FSVoidEventSO onPlayerHitByBear;
    [SerializeField] private AudioSource step;
    [SerializeField] private AudioSource growl;

    private Animator animator;
    private bool attacked = false;

    private bool randomStop;

    public void OnUpdateGameStarted()
    {
        if (!attacked) {
            Attack();
        }
    }

    public void OnClickedStartButton()
    {
        StartCoroutine(UpdateNavMeshDestination());
        StartCoroutine(RandomStop());

        animator = GetComponent<Animator>();
        animator.SetBool("Walking", true);

        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }
    private IEnumerator UpdateNavMeshDestination()
    {
        yield return new WaitForSeconds(0.2f);

        if (!attacked && !randomStop)
        {
            agent.SetDestination(playerTransform.position);
        }
        // Each run schedules the next one, so the destination refresh repeats every 0.2 s for as
        // long as coroutines keep running.
        StartCoroutine(UpdateNavMeshDestination());
    }

    private void Attack()
    {
        // Within 2.5 units and not already attacking, the attack fires once, and the flag blocks
        // any repeat until AttackedCoroutine clears it.
        if ((Vector3.Distance(playerTransform.position, agent.transform.position) < 2.5f) && !attacked) {
            animator.SetBool("Walking", false);
            animator.SetTrigger("Attak 0");
            attacked = true;
            StartCoroutine(AttackedCoroutine());
        }
        else if (!randomStop)
        {
            animator.SetBool("Walking", true);
        }
    }

    private IEnumerator AttackedCoroutine()
    {
        yield return new WaitForSeconds(0.5f);

        onPlayerHitByBear.Invoke();

        yield return new WaitForSeconds(1);

        // An attack can therefore recur at most every 1.5 s: 0.5 s until the hit event, then a 1 s
        // cooldown.
        attacked = false;
    }

    private IEnumerator RandomStop()
    {
        yield return new WaitForSeconds(3f);

        // The int overload excludes 5, so each 3 s tick has a 1-in-5 chance to stop with speed 0;
        // otherwise the speed is set back to 3.
        if (Random.Range(0, 5) == 0) {
            print("STOP");
            animator.SetBool("Walking", false);
            animator.SetBool("Smelling", true);

            randomStop = true;
            agent.speed = 0;
        }
        else
        {
            animator.SetBool("Walking", true);
            animator.SetBool("Smelling", false);

            randomStop = false;
            agent.speed = 3;
        }
        StartCoroutine(RandomStop());
    }

    private void Growl()
    {
        growl.Play();
    }

    private void Step()
    {
        step.Play();
    }
}
