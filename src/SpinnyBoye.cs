using UnityEngine;

public class SpinnyBoye : MonoBehaviour
{
    [SerializeField]
    Vector3 rotationDirection = Vector3.up;

    [SerializeField]
    float spinSpeed;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {   
        transform.localRotation *= Quaternion.AngleAxis(spinSpeed * Time.deltaTime, rotationDirection);
    }
}
