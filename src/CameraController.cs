/*
 * Makes the camera follow the player smoothly. On each fixed step it finds a tagged object with a
 * PlayerController if it has none yet, and while that player is alive it eases toward a point one
 * unit above them. When the player's health reaches 0 the camera leaves the player's hierarchy and
 * stops moving, so it stays where the player died.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    private Camera cam;
    public GameObject CameraObject;
    public GameObject target;
    void Start()
    {
        cam = GetComponent<Camera>();
        CameraObject = gameObject;
    }

    private void FixedUpdate()
    {
        if (!target)
        {
            GameObject[] gos = GameObject.FindGameObjectsWithTag("Player");

            foreach (GameObject go in gos)
            {
                PlayerController player = go.GetComponent<PlayerController>();
                if (player != null)
                {
                    target = go;
                    break; // Exit the loop if we found a valid target
                }
            }
        }

        // Now check if target is not null
        if (target && target.GetComponent<PlayerController>())
        {
            var playerScript = target.GetComponent<PlayerController>();
            
            if (playerScript.m_iHealth > 0)
            {
                changeCamPos(target);
            }
            else
            {
                // Unparenting stops the camera from being carried along by the dead player's
                // transform.
                transform.SetParent(null);
            }
        }
    }
        
    

    public void changeCamPos(GameObject target)
    {
        Transform cameraTransform = CameraObject.transform;
        Vector3 targetPosition = target.transform.position + new Vector3(0, 1, 0);
        // Inside FixedUpdate, deltaTime is the fixed step, so with a step of 0.02 the camera
        // covers 10 percent of the remaining gap on each step.
        cameraTransform.position = Vector3.Lerp(cameraTransform.position, targetPosition, Time.deltaTime * 5);
        // Z is pinned at -10 so the camera stays in front of the 2D scene.
        cameraTransform.position = new Vector3
        (
            cameraTransform.position.x,
            cameraTransform.position.y,
            -10
        );
    }
}
