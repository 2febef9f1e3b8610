using UnityEngine;

/// <summary>
/// Fight-scene background: child layer i follows the camera by (i + 1) * factor.
/// </summary>
public class BackGroundManager : MonoBehaviour
{
    public static BackGroundManager Instance;

    public float factor = 0.2f;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        Instance = null;
    }

    public void LayerScaleAndMove(Vector3 cameraPosition)
    {
        float f = 0;
        foreach (Transform layer in transform)
        {
            f += factor;
            layer.position = new Vector3(cameraPosition.x * f, cameraPosition.y * f, layer.position.z);
        }
    }
}
