using UnityEngine;

public class Rotator : MonoBehaviour
{
    [SerializeField] Vector3 _rotateVector = Vector3.up;
    [SerializeField] float _speed = 40;
    // Update is called once per frame
    void Update()
    {
        transform.Rotate(_rotateVector, _speed * Time.deltaTime);
    }
}
