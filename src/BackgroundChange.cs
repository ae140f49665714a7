/*
 * Drifts a UI Image's color through a fixed palette. Awake picks a random start color and target.
 * A coroutine then steps the color toward the target and picks a new target once it is close
 * enough.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class BackgroundChange : MonoBehaviour
{
    Color backgroundColor
    {
        get
        {
            return image.color;
        }
        set
        {
            image.color = value;
        }
    }

    Image image;

    [SerializeField]
    Color toColor;
    [SerializeField]
    float toWait = 2f;
    [SerializeField]
    float lerpPower = 0.1f;

    [SerializeField]
    Color[] possibleColors = {
        new Color(0.957f, 0.263f, 0.212f),
        new Color(0.718f, 0.11f, 0.11f),
        new Color(0.835f, 0f, 0f),
        new Color(0.914f, 0.118f, 0.388f),
        new Color(0.533f, 0.055f, 0.31f),
        new Color(1f, 0.596f, 0f),
        new Color(1f, 0.757f, 0.027f),
        new Color(1f, 0.922f, 0.231f),
        new Color(1f, 1f, 0f),
        new Color(0.804f, 0.863f, 0.224f),
        new Color(0.486f, 0.702f, 0.259f),
        new Color(0f, 0.902f, 0.463f),
        new Color(0.22f, 0.557f, 0.235f)
        };

    void Awake()
    {
        image = GetComponent<Image>();

        backgroundColor = getRandomColor();
        toColor = getRandomColor();

        // The coroutine is started by method name, so this string must match changeColor.
        StartCoroutine("changeColor");
    }

    IEnumerator changeColor()
    {
        while (true)
        {
            // Each step closes lerpPower of the remaining gap. At 0.1, a channel going from 1 to 0
            // needs about 22 steps to fall under 0.1.
            backgroundColor = Color.Lerp(backgroundColor, toColor, lerpPower);

            if (compareColors(toColor, backgroundColor))
            {
                toColor = getRandomColor();
            }

            // Waits 1/toWait seconds, so toWait 2 gives one step every 0.5 s.
            yield return new WaitForSeconds(1 / toWait);
        }
    }

    Color getRandomColor()
    {
        return possibleColors[Random.Range(0, possibleColors.Length)];
    }

    bool compareColors(Color a, Color b)
    {
        // Channels are truncated to thousandths, so two colors match when every channel differs by
        // less than about 0.1.
        bool r = Mathf.Abs((int)(a.r * 1000) - (int)(b.r * 1000)) < 100;
        bool g = Mathf.Abs((int)(a.g * 1000) - (int)(b.g * 1000)) < 100;
        bool bb = Mathf.Abs((int)(a.b * 1000) - (int)(b.b * 1000)) < 100;

        return r && g && bb;

    }
}
