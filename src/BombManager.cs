/*
 * Counts down a timer in Update while counting is on, and invokes the registered callbacks once
 * the timer reaches zero. ResetCountdowning draws a new random length before a round.
 */
using UnityEngine;
using System;

public class BombManager : MonoBehaviour
{
    [SerializeField]
    float timeToBoom = 20f;
    [SerializeField]
    float boomCounter = 20f;

    bool countdowning = false;

    Action BoomAction;

    int players = 2;//by def

    void Update()
    {
        if (countdowning)
        {
            boomCounter -= Time.deltaTime;

            if (boomCounter <= 0f) // BOOM
            {
                // Fires on every frame until StopCountdowning is called, because the counter is
                // not reset here.
                BoomAction();
            }
        }
    }

    public void RegisterBoomCb(Action action)
    {
        BoomAction += action;
    }

    public void StartCountdowning()
    {
        countdowning = true;
    }

    public void StopCountdowning()
    {
        countdowning = false;
    }

    public void ResetCountdowning(int playerCount = 0)
    {
        if (players > 2)
        {
            players = playerCount;
        }

        // With players at 2 and playerCount 4, this gives between about 20.9 and 49.4 seconds.
        timeToBoom = players * (UnityEngine.Random.Range(16f, 17.5f) - playerCount * .26f) * UnityEngine.Random.Range(.7f, 1.5f);

        boomCounter = timeToBoom;
    }

}
