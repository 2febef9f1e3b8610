/*
 * Singleton camera controller with two modes. MoveWithPlayer eases the camera toward a target that
 * is clamped to a configured box. Shake jitters the camera around the position it had when the
 * shake began until a timer runs out, then switches back to following. In either mode, each frame
 * passes the camera position to the background manager. SetCameraMode must be given a target for
 * MoveWithPlayer before Update runs in that mode.
 */
using UnityEngine;
using System;

public class CameraMove : MonoBehaviour {
    public static CameraMove Instance;
    private Transform targetTransform;
    private Transform assistantTransform;
    private Transform opponentTransform;
    private Action moveToPlayerDelegate;
    private Camera mainCamera;
    private float cameraPositionZ;
    private float orthSize;
    private CameraModel cameraMode;
    private Vector3 zoomTarget;
    private bool zoom = false;
    private float orthFractor;
	[Header("MoveWithPlayer Config")]
    public CameraMoveWithPlayerConfig moveWithPlayerConfig;
    [Header("CameraShake Config")]
    public CameraShakeConfig cameraShakeConfig;
    private Vector3 shakeStartPosition;
    private float shakeTime = 0;
    private Vector3 shakeShift;

    // Use this for initialization
    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        Instance = null;
    }

    void Start () {
        mainCamera = GetComponent<Camera>();
        mainCamera.orthographicSize = 8;
        cameraPositionZ = transform.localPosition.z;
        transform.localPosition = new Vector3(0, 2f, cameraPositionZ);

        orthFractor = (float)Screen.height / (float)Screen.width * .5f;
    }
	
	// Update is called once per frame
	void Update ()
	{
	    switch (cameraMode)
	    {
	        case CameraModel.MoveWithPlayer:
	            float x, y;
                // Clamping holds the camera inside the configured bounds, e.g. a target at x = 25
                // with xMax = 20 gives x = 20.
                x = Mathf.Clamp(targetTransform.position.x, moveWithPlayerConfig.xMin, moveWithPlayerConfig.xMax);
	            y = Mathf.Clamp(targetTransform.position.y, moveWithPlayerConfig.yMin, moveWithPlayerConfig.yMax);
	            // Each frame the camera covers a fixed fraction of the remaining gap, e.g.
	            // speedLerp 0.1 covers 10% of it, so the camera slows as it nears the target.
	            transform.position = Vector3.Lerp(transform.localPosition, new Vector3(x, y, cameraPositionZ), moveWithPlayerConfig.speedLerp);
	            BackGroundManager.Instance.LayerScaleAndMove(transform.position);
                break;

	        case CameraModel.Shake:

                if (shakeTime>0)
                {
                    // Each frame's offset is taken from the position where the shake started, so
                    // the offsets do not add up.
                    shakeShift = UnityEngine.Random.insideUnitSphere * cameraShakeConfig.shakeAmount;
                    transform.position = shakeStartPosition + shakeShift;
                    // With shakeTime 0.5 and decreaseFactor 1, the shake lasts about half a second
                    // of game time; a larger factor ends it sooner.
                    shakeTime -= Time.deltaTime * cameraShakeConfig.decreaseFactor;
                }
                else
                {
                    // When the timer ends the camera follows its target again.
                    shakeTime = 0;
                    shakeShift = Vector3.zero;
                    // The mode is set directly rather than through SetCameraMode, so
                    // targetTransform and orthSize keep their earlier values.
                    cameraMode = CameraModel.MoveWithPlayer;
                }
                BackGroundManager.Instance.LayerScaleAndMove(transform.position);
                break;
        }
	    
	}

    public void StartZoom(Vector3 target)
    {
        zoom = true;
        zoomTarget = target;
        // EndZoom is called by name after two seconds, so renaming it breaks this call; EndZoom
        // also resets Time.timeScale to 1.
        Invoke("EndZoom", 2f);
    }
    public void EndZoom()
    {
        zoom = false;
        Time.timeScale = 1.0f;
    }

    public void CameraShake()
    {
        Instance.SetCameraMode(CameraModel.Shake);
    }

    public void SetCameraMode(CameraModel mode, Transform target=null)
    {
        cameraMode = mode;
        switch (mode)
        {
            case CameraModel.MoveWithPlayer:
	            orthSize = moveWithPlayerConfig.orthogMax;
                targetTransform = target;
                break;
            case CameraModel.Shake:
                // The current position becomes the fixed centre of every shake offset, and each
                // call restarts the timer at the configured length.
                shakeStartPosition = transform.position;
                shakeTime = cameraShakeConfig.shakeTime;
                break;
        }
    }

    public void SetOrthSize(float size)
    {
    }
}
