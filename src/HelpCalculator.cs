using UnityEngine;
using UnityEngine.UI;

// This script should calculate needed orbital speeds for planet in certain orbit around specific star

public class HelpCalculator : MonoBehaviour
{
    [SerializeField] GameObject helpScreen;
    [SerializeField] GameObject calculatorScreen;

    [SerializeField] Text massText;
    [SerializeField] Text massPowerText;
    [SerializeField] Text distanceText;
    [SerializeField] Text answerText;

    double answer;

    // Gravitational constant int m3 / kg/ s2
    double gravitationalConstant = 6.674080038626684e-11;


    void Update()
    {
        // If the game is running again, then disable the help screens.
        if (Time.timeScale != 0)
        {
            helpScreen.SetActive(false);
            calculatorScreen.SetActive(false);
        }

        // Calculate cirular orbital speed if all fields have text in them
        if (massText.text != "" && distanceText.text != "")
        {
            // Input values
            double distance = double.Parse(distanceText.text);
            double mass = double.Parse(massText.text);
            double massPower = 0;
            if (massPowerText.text != "")
            {
                massPower = double.Parse(massPowerText.text);
            }

            // Zero mass or distance shows 0 instead of dividing by zero.
            if (mass == 0 || distance == 0)
            {
                answer = 0.0f;
                answerText.text = "=   " + answer.ToString() + "  m/s";
                return;
            }

            // Calculations
            mass = mass * System.Math.Pow(10.0f, massPower);
            // Circular orbit speed v = sqrt(GM/r); 1.989e30 kg at 1.496e11 m gives about 29,785
            // m/s.
            double leftPart = (gravitationalConstant * mass) / distance;
            answer = System.Math.Sqrt(leftPart);
            answerText.text = "=   " + System.Math.Floor(answer).ToString() + "  m/s";
        }

        else
        {
            answer = 0.0f;
            answerText.text = "=   " + answer.ToString() + "  m/s";
        }
    }


    public void helpButtonPressed()
    {
        // Toggles both screens together; if only one is open, both get closed.
        if (helpScreen.activeSelf || calculatorScreen.activeSelf)
        {
            helpScreen.SetActive(false);
            calculatorScreen.SetActive(false);
        }
        else
        {
            helpScreen.SetActive(true);
            calculatorScreen.SetActive(true);
        }
    }

    public void CloseHelpScreen()
    {
        helpScreen.SetActive(false);
    }

    public void CloseHelpCalculator()
    {
        calculatorScreen.SetActive(false);
    }
}
