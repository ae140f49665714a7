/*
 * Keeps a player-count slider and a text field in step, with the slider holding the value that
 * GetPlayers reports.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class InputManager : MonoBehaviour
{
    [SerializeField]
    Slider slider;
    [SerializeField]
    InputField inputField;

    void Start()
    {
        inputField.inputType = InputField.InputType.Standard;

        slider.value = 4;
        inputField.text = 4.ToString();
    }

    public void SlideChange()
    {
        inputField.text = slider.value.ToString();
    }

    public void InputChange()
    {
        // Saved so that unparsable text can be replaced with the last valid count.
        int prev = (int)slider.value;

        try
        {
            int players = int.Parse(inputField.text);

            // Numbers out of range are clamped to the slider's limits and written back to the
            // field.
            if(players > slider.maxValue)
            {
                slider.value = slider.maxValue;
                inputField.text = slider.maxValue.ToString();
            }else if(players < slider.minValue)
            {
                slider.value = slider.minValue;
                inputField.text = slider.minValue.ToString();
            }
            else
            {
                slider.value = players;
            }

        }
        catch (Exception)
        {
            // Empty, non-numeric or overflowing text makes int.Parse throw, and the previous count
            // is restored here.
            slider.value = prev;
            inputField.text = prev.ToString();
        }
    }

    public int GetPlayers()
    {
        return (int)slider.value;
    }
}
