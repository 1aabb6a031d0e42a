/*
 * Each frame after movement, eases the main camera toward a point 1.5 units above the target,
 * keeping z at -10.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public Transform target;

    private void LateUpdate()
    {
        Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, new Vector3(target.position.x, target.position.y + 1.5f, -10f), Time.deltaTime * 6f);
    }
}
