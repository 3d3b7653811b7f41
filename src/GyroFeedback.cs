/*
 * Turns on the gyroscope and, every frame, writes its attitude as Euler angles and its gravity
 * vector into the attached Text.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class GyroFeedback : MonoBehaviour
{
    /// <summary>
    /// Arguments 0–2 are the attitude angles and 3–5 the gravity components, each shown to two
    /// decimals.
    /// </summary>
    [SerializeField] private string _format = "[ATT {0:0.00} {1:0.00} {2:0.00} | GRA {3:0.00} {4:0.00} {5:0.00}]";

    private void Start()
    {
        //Ennable gyro
        Input.gyro.enabled = true;
    }

    private void Update()
    {
        //Grab values
        Vector3 angles = Input.gyro.attitude.eulerAngles;
        Vector3 gravity = Input.gyro.gravity;

        //Display values
        GetComponent<Text>().text = string.Format(_format, angles.x, angles.y, angles.z, gravity.x, gravity.y, gravity.z);
    }
}
