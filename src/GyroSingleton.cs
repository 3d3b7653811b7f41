/*
 * Holds three rotation input fields and exposes the most recently awakened instance through a
 * static field.
 */
using UnityEngine;
using UnityEngine.UI;
public class GyroSingleton : MonoBehaviour
{

    public static GyroSingleton Instance;

    public InputField xRotation;
    public InputField yRotation;
    public InputField zRotation;

    private void Awake()
    {
        Instance = this;
    }
}
